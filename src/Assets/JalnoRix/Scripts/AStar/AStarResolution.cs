/*
 * Holds one A* search request and its working state, so the object can be pooled and reused. Init
 * stores the start, either a goal node or a goal predicate, the heuristic and optional
 * reachability, and clears the done, cancelled and recycle flags. Search expands nodes from the
 * open set in order of lowest F and records every created node in allNodes. It then rebuilds the
 * path by following parent indices back to the start. The queues read IsDone, IsCancelled and
 * IsForRecycle to decide when the object can return to the pool.
 */
using System.Collections.Generic;
using Common;
using JalnoRix.Graph;

namespace JalnoRix.AStar
{
    public class AStarResolution<T>
    {
        /// <summary>
        /// Because the generator is static, Ids come from one generator shared by all resolutions
        /// of the same T. An object keeps its Id through every Init.
        /// </summary>
        private static readonly IdGenerator ID_GENERATOR = new IdGenerator();
        private readonly OpenSet<T> openSet = new OpenSet<T>();
        private readonly HashSet<GraphNode<T, Link>> closeSet = new HashSet<GraphNode<T, Link>>();
        /// <summary>
        /// Every record created during a search. An AStarNode's index and parent refer to positions
        /// in this list.
        /// </summary>
        private readonly SimpleList<AStarNode<T>> allNodes = new SimpleList<AStarNode<T>>(10);
        private readonly AStarPath<T> internalPath = new AStarPath<T>();

        /// <summary>
        /// The path the current Execute call writes to: either internalPath or one supplied by the
        /// caller.
        /// </summary>
        private AStarPath<T> executionPath;
        private NodeHandle<T> start;
        private NodeHandle<T> goal;
        private HeuristicCostCalculator<T> calculator;
        private Reachability<T> reachability;

        private GoalIdentifier<T> goalIdentifier;

        /// <summary>
        /// Starts true, so a resolution that was never initialized reads as finished.
        /// </summary>
        private bool done = true;
        private bool cancelled;
        private bool forRecycle;

        public AStarResolution()
        {
            this.id = ID_GENERATOR.Generate();
        }

        /// <summary>
        /// Resets only the flags; the overloads below also replace the request data.
        /// </summary>
        public void Init()
        {
            this.done = false;
            this.cancelled = false;
            this.forRecycle = false;
        }

        public void Init(
            NodeHandle<T> start,
            NodeHandle<T> goal,
            HeuristicCostCalculator<T> calculator,
            Reachability<T> reachability = null)
        {
            Init();
            this.start = start;
            this.goal = goal;
            // With the identifier null, IsGoal compares nodes against this goal node.
            this.goalIdentifier = null;
            this.calculator = calculator;
            this.reachability = reachability;
        }

        public void Init(
            NodeHandle<T> start,
            GoalIdentifier<T> goalIdentifier,
            HeuristicCostCalculator<T> calculator,
            Reachability<T> reachability = null)
        {
            Init();
            this.start = start;
            // With goal null, IsGoal falls back to the identifier and every heuristic cost is 0.
            this.goal = null;
            this.goalIdentifier = goalIdentifier;
            this.calculator = calculator;
            this.reachability = reachability;
        }

        private void ClearOpenSet()
        {
            openSet.Clear();
        }

        public virtual void Execute()
        {
            Execute(internalPath);
        }

        /// <summary>
        /// Results go to externalPath, while the Path property still returns internalPath.
        /// </summary>
        public void Execute(AStarPath<T> externalPath)
        {
            executionPath = externalPath;
            try
            {
                Search();
            }
            finally
            {
                // Set even when Search throws, so a queue waiting on IsDone can still reclaim the
                // object.
                done = true;
            }
        }

        public bool IsDone
        {
            get => done;
        }

        public void MarkAsDone()
        {
            done = true;
        }

        public bool IsCancelled => cancelled;

        public AStarPath<T> Path => internalPath;

        protected NodeHandle<T> Start => start;

        protected NodeHandle<T> Goal => goal;

        protected OpenSet<T> OpenSet => openSet;

        protected HashSet<GraphNode<T, Link>> CloseSet => closeSet;

        protected HeuristicCostCalculator<T> Calculator => calculator;

        protected Reachability<T> Reachability => reachability;

        private readonly int id;

        public int Id
        {
            get => id;
        }

        public bool IsForRecycle => forRecycle;

        protected SimpleList<AStarNode<T>> AllNodes => allNodes;

        public void MarkAsCancelled()
        {
            cancelled = true;
        }

        public void MarkForRecycle()
        {
            forRecycle = true;
        }

        protected virtual void Search()
        {
            // Cleared first so that a failed search never leaves the previous result in the path.
            executionPath.Clear();

            // if there is a goal and it is not reachable at all -> cannot find a path
            var isGoalNotReachableFromAnywhere = reachability != null && goal != null && !reachability.IsReachable(goal.Position);
            if (isGoalNotReachableFromAnywhere)
            {
                executionPath.UnmarkAsReachable();
                return;
            }

            ClearOpenSet();

            closeSet.Clear();
            allNodes.Clear();

            float h = goal == null
                ? 0
                : calculator.ComputeCost(start.Position, goal.Position);
            var beginNode = CreateNode(start.RawNode, -1, 0, h);
            openSet.Push(beginNode);

            // Tracks the expanded node with the smallest heuristic, which becomes the fallback
            // target when the goal is never reached.
            float closestH = float.MaxValue;

            Maybe<AStarNode<T>> closestNode = Maybe<AStarNode<T>>.Nothing;

            while (!openSet.IsEmpty())
            {
                var current = openSet.RemoveNodeWithLeastF();

                // The goal test runs when a node is popped, not when it is pushed, so the goal is
                // reached through its lowest-F record.
                if (IsGoal(current))
                {
                    ConstructPath(current, executionPath);
                    executionPath.MarkAsReachable();
                    return;
                }

                // A graph node can sit in the heap more than once after a cheaper copy was pushed.
                // When the older copy pops later, the close-set check in ProcessNode makes it
                // expand nothing.
                ProcessNode(ref current, goal, calculator, reachability);
                closeSet.Add(current.graphNode);

                if (current.H < closestH)
                {
                    closestNode = new Maybe<AStarNode<T>>(current);
                    closestH = current.H;
                }
            }

            // The open set is exhausted, so the path is marked unreachable, though it may still
            // lead partway. For example, a predicate search has H 0 everywhere, so only the start
            // passes the strict less-than test and the built path is empty.
            executionPath.UnmarkAsReachable();

            if (closestNode.HasValue)
            {
                ConstructPath(closestNode.Value, executionPath);
            }
        }

        protected AStarNode<T> CreateNode(GraphNode<T, Link> graphNode, int parent, float g, float h)
        {
            // The index is the record's position in allNodes, and child records store it as their
            // parent.
            int index = allNodes.Count;
            var ret = new AStarNode<T>(index, graphNode, parent, g, h);
            allNodes.Add(ret);
            return ret;
        }

        protected bool IsGoal(AStarNode<T> node)
        {
            if (goal != null)
            {
                return node.graphNode == goal.RawNode;
            }
            else
            {
                // Precondition: an Init overload supplied either a goal or an identifier.
                Assertion.AssertNotNull(goalIdentifier);
                return goalIdentifier.IsGoal(node.Position);
            }
        }

        protected virtual void ProcessNode(
            ref AStarNode<T> current,
            NodeHandle<T> goal,
            HeuristicCostCalculator<T> calculator,
            Reachability<T> reachability)
        {
            // Skips stale heap copies of a node that was already expanded.
            if (closeSet.Contains(current.graphNode))
                return;

            var arcCount = current.graphNode.ArcCount;

            for (int i = 0; i < arcCount; i++)
            {
                var arc = current.graphNode.GetArcAt(i);

                var neighbor = arc.Destination;
                if (!arc.Weight.IsReachable())
                    continue;
                if (closeSet.Contains(neighbor))
                    continue;
                if (reachability != null &&
                    !reachability.IsReachable(current.graphNode.Value, neighbor.Value))
                    continue;

                // Example: current G 2.0 plus an arc distance of 1.5 gives tentativeG 3.5.
                float tentativeG = current.G + arc.Weight.GetDistance();

                float h = goal == null
                    ? 0
                    : calculator.ComputeCost(neighbor.Value, goal.Position);

                if (openSet.Contains(neighbor))
                {
                    var nodeInOpenSet = openSet.Get(neighbor);

                    // Only a strictly cheaper route adds a new copy. Push overwrites the open
                    // set's map entry, while the older copy stays in the heap.
                    if (tentativeG < nodeInOpenSet.G)
                    {
                        // found a shorter path
                        var newNode = CreateNode(neighbor, current.index, tentativeG, h);
                        openSet.Push(newNode);
                    }

                    continue;
                }

                var node = CreateNode(neighbor, current.index, tentativeG, h);
                openSet.Push(node);
            }
        }

        protected virtual void ConstructPath(in AStarNode<T> node, AStarPath<T> path)
        {
            // Follows parent indices from the given node back to the start. The start itself is
            // never added, so the path runs destination-first and leaves out the starting
            // position. If the start is the goal, the path is empty but marked reachable.
            var temp = node;
            while (!temp.IsStartNode())
            {
                path.Add(temp.Position);
                temp = allNodes[temp.parent];
            }
        }
    }
}
