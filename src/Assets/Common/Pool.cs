using System.Collections.Generic;

namespace Common
{
    /// <summary>
    /// Hands back a recycled instance, or a new one when none is left.
    /// This class is NOT thread-safe.
    /// </summary>
    public class Pool<T> where T : new()
    {
        private readonly Stack<T> inactiveStack = new Stack<T>();

        public T Request()
        {
            return inactiveStack.Count > 0 ? inactiveStack.Pop() : new T();
        }

        public void Recycle(T instance)
        {
            inactiveStack.Push(instance);
        }

        public int Count => inactiveStack.Count;
    }
}
