/*
 * Tests of BinaryHeap: pushes pop in ascending order, Fix and FixWhere restore order after a
 * stored element's key changes, and BreadthFirstTraversal visits the lesser child first and stops
 * when its callback says so.
 */
using System.Collections.Generic;
using System.Linq;
using JalnoRix.Utils;
using Xunit;

public class BinaryHeapTests
{
    class Box
    {
        /// <summary>
        /// The key is mutable, so a test can change an element already inside the heap and then ask
        /// the heap to repair it.
        /// </summary>
        public int key;
    }

    class BoxComparator : BinaryHeapComparator<Box>
    {
        public bool LesserThan(Box a, Box b) => a.key < b.key;
        /// <summary>
        /// Compares references, so two boxes with equal keys stay distinct elements.
        /// </summary>
        public bool IsSameInstance(Box a, Box b) => a == b;
    }

    /// <summary>
    /// Pops until empty and returns the keys in pop order, which must be ascending for the heap to
    /// be correct.
    /// </summary>
    static int[] PopAll<T>(BinaryHeap<T> heap, System.Func<T, int> key)
    {
        var popped = new List<int>();
        while (!heap.IsEmpty())
        {
            popped.Add(key(heap.Pop()));
        }
        return popped.ToArray();
    }

    static (BinaryHeap<Box>, Box[]) BoxHeap(params int[] keys)
    {
        var heap = new BinaryHeap<Box>(new BoxComparator());
        var boxes = keys.Select(key => new Box { key = key }).ToArray();
        foreach (var box in boxes)
        {
            heap.Push(box);
        }
        return (heap, boxes);
    }

    [Fact]
    public void PushesPopInOrder()
    {
        // Includes a duplicate 7, so equal values must both come out.
        var values = new[] { 42, 7, 19, 3, 88, 7, 61, 25, 1, 50, 33, 14, 96, 2, 70, 18, 5 };
        var heap = new BinaryHeap<int>(IntComparator.GetInstance());
        foreach (var value in values)
        {
            heap.Push(value);
        }

        Assert.Equal(values.OrderBy(value => value), PopAll(heap, value => value));
        // An emptied heap prints as ().
        Assert.Equal("()", heap.ToString());
    }

    [Fact]
    public void FixMovesAChangedElementUpAndDown()
    {
        var (heap, boxes) = BoxHeap(5, 10, 15, 20, 25, 30, 35);
        // The last box drops from 35 to 1 and must rise; the first rises from 5 to 40 and must
        // sink; each gets its own Fix.
        boxes[6].key = 1;
        heap.Fix(boxes[6]);
        boxes[0].key = 40;
        heap.Fix(boxes[0]);

        Assert.Equal(new[] { 1, 10, 15, 20, 25, 30, 40 }, PopAll(heap, box => box.key));
    }

    [Fact]
    public void FixWhereMovesEveryChangedElement()
    {
        var (heap, boxes) = BoxHeap(5, 10, 15, 20, 25, 30, 35);
        boxes[0].key = 50;
        boxes[5].key = 2;
        // One FixWhere call picks both changed boxes by their new keys.
        heap.FixWhere(box => box.key == 50 || box.key == 2);

        Assert.Equal(new[] { 2, 10, 15, 20, 25, 35, 50 }, PopAll(heap, box => box.key));
    }

    [Fact]
    public void BreadthFirstTraversalVisitsLesserChildFirstAndStopsWhenTold()
    {
        var heap = new BinaryHeap<int>(IntComparator.GetInstance());
        foreach (var value in new[] { 1, 3, 2, 4, 5, 6, 7 })
        {
            heap.Push(value);
        }

        var visited = new List<int>();
        // The callback returns true at 3, so the walk ends there: root 1, then 2 before 3 though 3
        // was pushed first, and 4 to 7 are never visited.
        heap.BreadthFirstTraversal(value => { visited.Add(value); return value == 3; });
        Assert.Equal(new[] { 1, 2, 3 }, visited);
    }
}
