/*
 * An array-backed list that grows by at least doubling, checks each index with Assertion, and
 * clears every slot it gives up, so the array keeps no reference to a removed item.
 */
using System;
using System.Collections.Generic;

namespace Common
{
    /// <summary>
    /// A growing array list that hands out its items by index.
    /// This class is NOT thread-safe.
    /// </summary>
    public class SimpleList<T>
    {
        private T[] items;
        private int count;

        public SimpleList() : this(4)
        {
        }

        public SimpleList(int capacity)
        {
            // Math.Max keeps the array at one slot or more, so a capacity of zero or below does
            // not fail here.
            items = new T[Math.Max(capacity, 1)];
            count = 0;
        }

        public void Add(T item)
        {
            EnsureCapacity(count + 1);
            items[count] = item;
            count++;
        }

        public int Count => count;

        public T this[int index]
        {
            get
            {
                Assertion.Assert(index >= 0 && index < count);
                return items[index];
            }
        }

        public void RemoveAt(int index)
        {
            Assertion.Assert(index >= 0 && index < count);
            // count drops first, so count - index is the number of items after index: with count 5
            // and index 1, count becomes 4, items 2..4 shift into 1..3, then slot 4 is cleared.
            count--;
            Array.Copy(items, index + 1, items, index, count - index);
            items[count] = default(T);
        }

        public void Clear()
        {
            // Only the used slots are cleared; the array keeps its size for reuse.
            Array.Clear(items, 0, count);
            count = 0;
        }

        public void EnsureCapacity(int capacity)
        {
            if (capacity <= items.Length)
            {
                return;
            }

            // Growth at least doubles: a length-4 array asked for 5 becomes 8, but asked for 20
            // becomes 20.
            Array.Resize(ref items, Math.Max(capacity, items.Length * 2));
        }

        public bool Contains(T item)
        {
            // The default comparer uses IEquatable<T> or Equals, so null items are compared
            // without throwing.
            var comparer = EqualityComparer<T>.Default;
            for (int i = 0; i < count; i++)
            {
                if (comparer.Equals(items[i], item))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
