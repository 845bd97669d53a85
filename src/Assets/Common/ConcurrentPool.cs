using System.Collections.Concurrent;

namespace Common
{
    /// <summary>
    /// Hands back a recycled instance, or a new one when none is left.
    /// This class is thread-safe.
    /// </summary>
    public class ConcurrentPool<T> where T : new()
    {
        private readonly ConcurrentStack<T> inactiveStack = new ConcurrentStack<T>();

        public T Request()
        {
            T instance;
            return inactiveStack.TryPop(out instance) ? instance : new T();
        }

        public void Recycle(T instance)
        {
            inactiveStack.Push(instance);
        }
    }
}
