/*
 * An arc of a graph: the node it leads to and its weight, both set once by the constructor and
 * only readable after.
 */
namespace JalnoRix.Graph {

	public class GraphArc<NodeType, ArcType> {

		readonly GraphNode<NodeType, ArcType> destination;
		readonly ArcType weight;

		public GraphArc(GraphNode<NodeType, ArcType> destination, ArcType weight) {
			this.destination = destination;
			this.weight = weight;
		}

		public GraphNode<NodeType, ArcType> Destination {
			get {
				return destination;
			}
		}

		public ArcType Weight {
			get {
				return weight;
			}
		}
	}
}
