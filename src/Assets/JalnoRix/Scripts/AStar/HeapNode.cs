/*
 * Pairs a graph node with a mutable F score. Unlike AStarNode, it keeps no parent or cost
 * breakdown.
 */
using JalnoRix.Graph;

namespace JalnoRix.AStar
{
    public struct HeapNode<T, Link>
    {
        public readonly GraphNode<T, Link> graphNode;

        public float F;

        public HeapNode(GraphNode<T, Link> graphNode, float F)
        {
            this.graphNode = graphNode;
            this.F = F;
        }
    }
}
