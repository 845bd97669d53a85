using System.Threading;

namespace Common
{
    /// <summary>
    /// Hands out a new id on each call. This class is thread-safe.
    /// </summary>
    public class IdGenerator
    {
        private int lastId;

        public int Generate()
        {
            return Interlocked.Increment(ref lastId);
        }
    }
}
