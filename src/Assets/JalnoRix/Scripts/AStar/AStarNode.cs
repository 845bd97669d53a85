/*
 * Immutable record for one A* search step. It holds its index in the resolution's node list, its
 * graph node, its parent index, the cost so far G, the heuristic H and their sum F. The comparator
 * orders records by F for the open-set heap and treats two records with the same graph node as the
 * same instance.
 */
using JalnoRix.Graph;
using JalnoRix.Utils;

namespace JalnoRix.AStar
{
    public readonly struct AStarNode<T>
    {
        public readonly int index;
        public readonly GraphNode<T, Link> graphNode;
        /// <summary>
        /// A value below 0 marks the start node; otherwise this is the index of the parent record.
        /// </summary>
        public readonly int parent;
        public readonly float G;
        public readonly float H;
        public readonly float F;

        public AStarNode(int index, GraphNode<T, Link> graphNode, int parent, float g, float h)
        {
            this.index = index;
            this.graphNode = graphNode;
            this.parent = parent;
            this.G = g;
            this.H = h;
            // Example: g 3 and h 4 give F 7.
            this.F = g + h;
        }

        public bool IsStartNode()
        {
            return parent < 0;
        }

        public T Position => graphNode.Value;
    }

    internal class AStarNodeComparator<T> : BinaryHeapComparator<AStarNode<T>>
    {
        private static readonly AStarNodeComparator<T> ONLY_INSTANCE = new AStarNodeComparator<T>();

        private AStarNodeComparator()
        {
        }

        public bool LesserThan(AStarNode<T> a, AStarNode<T> b)
        {
            return a.F < b.F;
        }

        public bool IsSameInstance(AStarNode<T> a, AStarNode<T> b)
        {
            return a.graphNode == b.graphNode;
        }

        public static AStarNodeComparator<T> GetInstance()
        {
            return ONLY_INSTANCE;
        }
    }
}
