/*
 * Holds a node value and its outgoing arcs in insertion order; GetArcAt takes indexes from 0 to
 * ArcCount minus 1. Arcs are one-way, so a two-way link needs an arc added on each node.
 */
using Common;

namespace JalnoRix.Graph {

	public class GraphNode<NodeType, ArcType> {

		NodeType nodeValue;
		SimpleList<GraphArc<NodeType, ArcType>> arcList;

		public GraphNode(NodeType nodeValue) {
			this.nodeValue = nodeValue;
			arcList = new SimpleList<GraphArc<NodeType, ArcType>>();
		}

		public void AddArc(GraphNode<NodeType, ArcType> destination, ArcType weight) {
			var newArc = new GraphArc<NodeType, ArcType>(destination, weight);
			arcList.Add(newArc);
		}

		public int ArcCount {
			get {
				return arcList.Count;
			}
		}

		public GraphArc<NodeType, ArcType> GetArcAt(int index) {
			return arcList[index];
		}

		public NodeType Value {
			get {
				return nodeValue;
			}
		}
	}
}
