/*
 * Frontier of the A* search. A binary heap yields the lowest-F record, and a dictionary supports
 * lookup by graph node. Push overwrites the dictionary entry but leaves any older copy in the
 * heap. Popping removes the key, so copies left in the heap have no entry. Get throws for an
 * absent node, so callers check Contains first.
 */
using System.Collections.Generic;
using Common;
using JalnoRix.Graph;
using JalnoRix.Utils;

namespace JalnoRix.AStar
{
    public class OpenSet<T>
    {
        private readonly BinaryHeap<AStarNode<T>> heap;
        private readonly Dictionary<GraphNode<T, Link>, AStarNode<T>> map;

        public OpenSet()
        {
            heap = new BinaryHeap<AStarNode<T>>(AStarNodeComparator<T>.GetInstance());
            map = new Dictionary<GraphNode<T, Link>, AStarNode<T>>();
        }

        public void Push(AStarNode<T> node)
        {
            heap.Push(node);
            map[node.graphNode] = node;
        }

        public void Clear()
        {
            heap.Clear();
            map.Clear();
        }

        public bool IsEmpty()
        {
            return heap.IsEmpty();
        }

        public AStarNode<T> RemoveNodeWithLeastF()
        {
            var node = heap.Pop();
            map.Remove(node.graphNode);
            return node;
        }

        public bool Contains(GraphNode<T, Link> node)
        {
            return map.ContainsKey(node);
        }

        public AStarNode<T> Get(GraphNode<T, Link> graphNode)
        {
            return map[graphNode];
        }
    }
}
