using System.Collections.Generic;
using Common;
using JalnoRix.Graph;

namespace JalnoRix.AStar
{
    public class OpenSet<T>
    {
        private readonly GrowingHeap<AStarNode<T>> heap;
        private readonly Dictionary<GraphNode<T, Link>, AStarNode<T>> map;

        public OpenSet()
        {
            heap = new GrowingHeap<AStarNode<T>>(10);
            map = new Dictionary<GraphNode<T, Link>, AStarNode<T>>();
        }

        public void Push(AStarNode<T> node)
        {
            heap.Push(node, node.F);
            map[node.graphNode] = node;
        }

        public void Clear()
        {
            heap.Clear();
            map.Clear();
        }

        public bool IsEmpty()
        {
            return heap.Count == 0;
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
