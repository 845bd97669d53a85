/*
 * Runs A* searches over a graph whose nodes wrap values of T and whose arcs carry Link weights.
 * Add registers each distinct value once and returns a handle, and callers such as TileGrid add
 * arcs through those handles. Each ResolvePath call clears the open set, the closed set and the
 * node records, then repeatedly expands the open entry with least F until the goal is popped or no
 * open entries remain. It then marks the path as reachable or not. Search nodes point to their
 * parent by index into allNodes, and ConstructPath walks those indices back.
 */
using System;
using System.Collections.Generic;
using JalnoRix.Graph;
using Common;

namespace JalnoRix.AStar {
	public class AStar<T> {

		readonly Graph<T, Link> graph;

		readonly OpenSet<T> openSet;

		/// <summary>
		/// Graph nodes already expanded in the current search; ProcessNode skips them both as the
		/// node to expand and as neighbors.
		/// </summary>
		readonly HashSet<GraphNode<T, Link>> closeSet;

		readonly Dictionary<T, NodeHandle<T>> handleMap;

		/// <summary>
		/// Every search node created during one search, in creation order; a node's index here is
		/// what its children store as parent.
		/// </summary>
		readonly SimpleList<AStarNode<T>> allNodes = new SimpleList<AStarNode<T>>(10);

		public AStar() {
			graph = new Graph<T, Link>();
			openSet = new OpenSet<T>();
			closeSet = new HashSet<GraphNode<T, Link>>();
			handleMap = new Dictionary<T, NodeHandle<T>>();
		}

		/// <summary>
		/// Returns the existing handle for a position added before, so repeated calls never create
		/// a second graph node for an equal value.
		/// </summary>
		public NodeHandle<T> Add(T position) {
			NodeHandle<T> nodeHandle;

			if (handleMap.TryGetValue(position, out nodeHandle)) {
				return nodeHandle;
			}

			GraphNode<T, Link> graphNode = graph.Add(position);
			nodeHandle = new NodeHandle<T>(graphNode);
			handleMap[position] = nodeHandle;
			return nodeHandle;
		}

		public NodeHandle<T> Get(T position) {
			NodeHandle<T> handle;
			var success = handleMap.TryGetValue(position, out handle);
			Assertion.Assert(success);

			return handle;
		}

		/// <summary>
		/// Ends when goalIdentifier accepts a popped position, so any of several goals can stop it.
		/// No goal position exists, so ProcessNode gets a null goal and every H is 0: entries are
		/// ordered by G alone.
		/// </summary>
		public void ResolvePath(AStarPath<T> path, NodeHandle<T> start, GoalIdentifier<T> goalIdentifier, HeuristicCostCalculator<T> calculator, Reachability<T> reachability = null) {
			path.Clear();

			ClearOpenSet();
			closeSet.Clear();
			allNodes.Clear();

			var startNode = CreateNode(start.RawNode, -1, 0, 0);
			openSet.Push(startNode);

			while (!openSet.IsEmpty()) {
				var currentNode = openSet.RemoveNodeWithLeastF();

				if (goalIdentifier.IsGoal(currentNode.Position)) {
					ConstructPath(currentNode, path);
					path.MarkAsReachable();
					return;
				}

				// ProcessNode returns early for a graph node that is already closed, which
				// discards stale duplicate entries pushed earlier with a worse G.
				ProcessNode(currentNode, null, calculator, reachability);
				closeSet.Add(currentNode.graphNode);
			}

			path.UnmarkAsReachable();
		}

		/// <summary>
		/// Returns without searching when reachability rejects the goal, leaving the path cleared
		/// and unreachable.
		/// </summary>
		public void ResolvePath(AStarPath<T> path, NodeHandle<T> start, NodeHandle<T> goal, HeuristicCostCalculator<T> calculator, Reachability<T> reachability = null) {
			path.Clear();

			if (reachability != null && !reachability.IsReachable(goal.Position)) {
				path.UnmarkAsReachable();
				return;
			}

			ClearOpenSet();
			closeSet.Clear();
			allNodes.Clear();

			// With TileHeuristicCostCalculator, a start two tiles straight from the goal gets G 0
			// and H 20.
			float startToGoalCost = calculator.ComputeCost(start.Position, goal.Position);
			var startNode = CreateNode(start.RawNode, -1, 0, startToGoalCost);
			openSet.Push(startNode);

			while (!openSet.IsEmpty()) {
				var currentNode = openSet.RemoveNodeWithLeastF();

				// The goal is recognized when it is popped, not when it is pushed, so the path
				// comes from the least-F entry for the goal.
				if (currentNode.graphNode == goal.RawNode) {
					ConstructPath(currentNode, path);
					path.MarkAsReachable();
					return;
				}

				ProcessNode(currentNode, goal, calculator, reachability);
				closeSet.Add(currentNode.graphNode);
			}

			path.UnmarkAsReachable();
		}

		/// <summary>
		/// The index is taken before the Add, so it equals the node's slot in allNodes.
		/// </summary>
		AStarNode<T> CreateNode(GraphNode<T, Link> graphNode, int parent, float g, float h) {
			int currentIndex = allNodes.Count;
			AStarNode<T> node = new AStarNode<T>(currentIndex, graphNode, parent, g, h);
			allNodes.Add(node);
			return node;
		}

		void ClearOpenSet() {
			openSet.Clear();
		}

		void ProcessNode(AStarNode<T> current, NodeHandle<T> goal, HeuristicCostCalculator<T> calculator, Reachability<T> reachability) {
			if (closeSet.Contains(current.graphNode)) {
				return;
			}

			int arcCount = current.graphNode.ArcCount;
			for (var arcIndex = 0; arcIndex < arcCount; arcIndex++) {
				GraphArc<T, Link> arc = current.graphNode.GetArcAt(arcIndex);
				GraphNode<T, Link> neighbor = arc.Destination;

				if (!arc.Weight.IsReachable()) {
					continue;
				}

				if (closeSet.Contains(neighbor)) {
					continue;
				}

				if (reachability != null && !reachability.IsReachable(current.graphNode.Value, neighbor.Value)) {
					continue;
				}

				// G through current; for example, current G 24 plus a diagonal link of 14 gives
				// 38.
				float temporaryG = current.G + arc.Weight.GetDistance();
				float heuristicH = goal == null ? 0 : calculator.ComputeCost(neighbor.Value, goal.Position);

				// phần tử bị đánh giá rồi trùng lặp, với chi phí mới tốt hơn, thì thêm phần tử mới vào

				if (openSet.Contains(neighbor)) {
					var existingNode = openSet.Get(neighbor);
					// Only a strictly smaller G pushes a new entry; the older entry stays open and
					// is discarded by the closed check when popped.
					if (temporaryG < existingNode.G) {
						var newNode = CreateNode(neighbor, current.index, temporaryG, heuristicH);
						openSet.Push(newNode);
					}

				} else {
					var newNode = CreateNode(neighbor, current.index, temporaryG, heuristicH);
					openSet.Push(newNode);
				}
			}
		}

		/// <summary>
		/// Follows parent indices from the goal back, adding positions goal-first; the node for
		/// which IsStartNode holds is not added, so the start is left out.
		/// </summary>
		void ConstructPath(AStarNode<T> node, AStarPath<T> path) {
			var currentNode = node;
			while (!currentNode.IsStartNode()) {
				path.Add(currentNode.Position);
				currentNode = allNodes[currentNode.parent];
			}
		}
	}
}
