/*
 * Keeps a graph's nodes in a list; Add wraps each value in a new node, stores it and returns it
 * for linking.
 */
using Common;

namespace JalnoRix.Graph {

	public class Graph<NodeType, ArcType> {

		readonly SimpleList<GraphNode<NodeType, ArcType>> nodeList;

		public Graph() {
			nodeList = new SimpleList<GraphNode<NodeType, ArcType>>();
		}

		/// <summary>
		/// Equal values still give separate nodes.
		/// </summary>
		public GraphNode<NodeType, ArcType> Add(NodeType nodeValue) {
			var newNode = new GraphNode<NodeType, ArcType>(nodeValue);
			nodeList.Add(newNode);
			return newNode;
		}
	}
}
