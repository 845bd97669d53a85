/*
 * Ordering and identity tests that a BinaryHeap is constructed with.
 */
namespace JalnoRix.Utils
{
    public interface BinaryHeapComparator<T>
    {
        bool LesserThan(T a, T b);
        bool IsSameInstance(T a, T b);
    }
}
