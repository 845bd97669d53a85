/*
 * Wraps a graph node for search requests and exposes its position. AddPath adds a one-way arc,
 * carrying the given link, from this node to the destination's node.
 */
using Common;
using JalnoRix.Graph;

namespace JalnoRix.AStar
{
    public class NodeHandle<T>
    {
        public NodeHandle(GraphNode<T, Link> rawNode)
        {
            RawNode = rawNode;
        }

        public GraphNode<T, Link> RawNode { get; }

        public T Position => RawNode.Value;

        public void AddPath(NodeHandle<T> destination, Link link)
        {
            Assertion.AssertNotNull(destination);

            RawNode.AddArc(destination.RawNode, link);
        }
    }
}
