/*
 * Stores a search result as a list of positions, a reachable flag and a cursor for walking the
 * list. Positions are added from the destination backward, so index 0 is the destination.
 * RestartPath and NextPath replay the list from the last index down to 0.
 */
using Common;

namespace JalnoRix.AStar
{
    /// <summary>
    /// This class is NOT thread-safe.
    /// </summary>
    public class AStarPath<T>
    {
        private readonly SimpleList<T> sequence;
        private bool reachable;

        public AStarPath()
        {
            this.sequence = new SimpleList<T>(10);
            this.reachable = false;
        }

        public void Add(T position)
        {
            sequence.Add(position);
        }

        public void EnsureCapacity(int capacity)
        {
            sequence.EnsureCapacity(capacity);
        }

        public void Clear()
        {
            sequence.Clear();
            reachable = false;
        }

        public void MarkAsReachable()
        {
            this.reachable = true;
        }

        public void UnmarkAsReachable()
        {
            this.reachable = false;
        }

        public bool Reachable => reachable;

        private int currentIndex;

        public void RestartPath()
        {
            // Example: with [D, B, A] the cursor becomes 3. NextPath then returns A, B and D, and
            // HasMorePath turns false once the cursor reaches 0.
            currentIndex = sequence.Count;
        }

        public bool HasMorePath()
        {
            if (sequence.Count == 0) return false;

            return (currentIndex - 1) >= 0;
        }

        public T NextPath()
        {
            currentIndex--;
            return sequence[currentIndex];
        }

        public T Start => sequence[sequence.Count - 1];
        public T Destination => sequence[0];

        public int PathCount => sequence.Count;

        public bool Contains(T position)
        {
            return sequence.Contains(position);
        }
    }
}
