/*
 * Tests of the A* search on small TileGraph grids: ResolvePath to a tile and to a GoalIdentifier,
 * a Reachability that refuses a tile or a single step, and AStarResolution, which still leaves a
 * partial path when the goal is walled off.
 */
using JalnoRix.AStar;
using JalnoRix.Test;
using Xunit;

public class AStarTests
{
    class GoalColumn : GoalIdentifier<TestTile>
    {
        /// <summary>
        /// Any tile with x == 2 is a goal, so a search from column 0 needs at least two steps.
        /// </summary>
        public bool IsGoal(TestTile position) => position.TilePosition.x == 2;
    }

    // Refuses the tile `refused` as a goal, and the steps from `from` to `to`.
    class Refusing : Reachability<TestTile>
    {
        public TilePosition? refused, from, to;

        public bool IsReachable(TestTile position) => !position.TilePosition.Equals(refused);
        public bool IsReachable(TestTile start, TestTile end) => !(start.TilePosition.Equals(from) && end.TilePosition.Equals(to));
        /// <summary>
        /// These two allow every destination and return weight 0, so only the IsReachable checks
        /// above can refuse anything.
        /// </summary>
        public bool IsDestinationReachable(TestTile start, TestTile destination) => true;
        public float GetWeight(TestTile start, TestTile destination) => 0;
    }

    /// <summary>
    /// One heuristic instance from GetInstance serves every test.
    /// </summary>
    static readonly TileHeuristicCostCalculator calculator = TileHeuristicCostCalculator.GetInstance();

    // A grid that leads a search that follows only the heuristic into a longer path:
    // y3 . . . . G
    // y2 . B B . .
    // y1 . . B B .
    // y0 S . B . .
    static TileGraph Trap() => new TileGraph(5, 4, (2, 0), (2, 1), (3, 1), (1, 2), (2, 2));

    /// <summary>
    /// The start tile is not listed: Walk yields the six tiles after (0, 0), ending at the goal (4,
    /// 3), crossing the walls at (2, 3).
    /// </summary>
    const string TRAP_PATH = "(0, 1) (0, 2) (1, 3) (2, 3) (3, 3) (4, 3)";

    [Fact]
    public void ResolvePathFindsTheShortestPathAroundUnreachableTiles()
    {
        var graph = Trap();
        var path = new AStarPath<TestTile>();
        graph.Star.ResolvePath(path, graph[0, 0], graph[4, 3], calculator);

        Assert.True(path.Reachable);
        Assert.Equal(TRAP_PATH, TileGraph.Walk(path));
    }

    [Fact]
    public void ResolvePathToAGoalIdentifierFindsTheNearestGoal()
    {
        var graph = new TileGraph(3, 3);
        var path = new AStarPath<TestTile>();
        // Every tile of column 2 is two steps from (0, 0) with diagonal moves; the expected path
        // is the one along row 0.
        graph.Star.ResolvePath(path, graph[0, 0], new GoalColumn(), calculator);

        Assert.True(path.Reachable);
        Assert.Equal("(1, 0) (2, 0)", TileGraph.Walk(path));
    }

    [Fact]
    public void ResolvePathHonoursTheReachability()
    {
        var graph = new TileGraph(3, 3);
        var path = new AStarPath<TestTile>();

        // Refusing the goal tile itself leaves the path unreachable and empty.
        graph.Star.ResolvePath(path, graph[0, 0], graph[2, 2], calculator, new Refusing { refused = new TilePosition(2, 2) });
        Assert.False(path.Reachable);
        Assert.Equal(0, path.PathCount);

        // The same AStarPath is reused, so this second call must replace the first result;
        // refusing only the step (0, 0) to (1, 1) still leaves three steps, e.g. (1, 0), (2, 1),
        // (2, 2).
        graph.Star.ResolvePath(path, graph[0, 0], graph[2, 2], calculator, new Refusing { from = new TilePosition(0, 0), to = new TilePosition(1, 1) });
        Assert.True(path.Reachable);
        Assert.Equal(3, path.PathCount);
        Assert.DoesNotContain("(1, 1)", TileGraph.Walk(path));
    }

    [Fact]
    public void ResolutionExecuteFindsThePathOrTheClosestTile()
    {
        var trap = Trap();
        var resolution = new AStarResolution<TestTile>();

        // The same resolution is initialised twice; the second Init must replace the first
        // search's path.
        resolution.Init(trap[0, 0], trap[4, 3], calculator);
        resolution.Execute();
        Assert.True(resolution.IsDone);
        Assert.True(resolution.Path.Reachable);
        Assert.Equal(TRAP_PATH, TileGraph.Walk(resolution.Path));

        // Column 3 is walled top to bottom, so (4, 1) cannot be reached; the path still runs from
        // (0, 1) to (2, 1), the last tile before the wall.
        var graph = new TileGraph(5, 3, (3, 0), (3, 1), (3, 2));
        resolution.Init(graph[0, 1], graph[4, 1], calculator);
        resolution.Execute();
        Assert.False(resolution.Path.Reachable);
        Assert.Equal("(1, 1) (2, 1)", TileGraph.Walk(resolution.Path));
    }
}
