/*
 * Tests of the two A* queues: AStarThreadQueue searches on its own thread between RunThread and
 * StopThread, while AStarJobQueue schedules searches as jobs on Update, reports its queue count to
 * observers and hands a cancelled resolution back for reuse only once its job is over. Results
 * arrive on other threads, so each check polls with a five-second limit.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using JalnoRix.AStar;
using JalnoRix.Test;
using Xunit;

public class QueueTests
{
    class CountObserver : AStarJobQueue<TestTile>.Observer
    {
        public readonly List<int> counts = new List<int>();

        /// <summary>
        /// Records every count it is told, in order, so a test can compare the whole sequence.
        /// </summary>
        public void OnQueueCountChanged(int queueCount) => counts.Add(queueCount);
    }

    // Holds a search on its worker thread until the gate opens.
    class GatedCalculator : HeuristicCostCalculator<TestTile>
    {
        public readonly ManualResetEventSlim gate = new ManualResetEventSlim();
        public volatile bool entered;

        public float ComputeCost(TestTile start, TestTile goal)
        {
            // entered is set before blocking, so the test knows the job has started and can act
            // while it is still running.
            entered = true;
            gate.Wait();
            // Once the gate opens it returns the usual heuristic, so the search result is
            // unchanged.
            return calculator.ComputeCost(start, goal);
        }
    }

    static readonly TileHeuristicCostCalculator calculator = TileHeuristicCostCalculator.GetInstance();

    // Waits, at most five seconds, until the condition holds.
    static void WaitUntil(System.Func<bool> condition)
    {
        var watch = Stopwatch.StartNew();
        // Sleeps a millisecond between polls; on timeout the final Assert fails instead of the
        // loop running forever.
        while (!condition() && watch.ElapsedMilliseconds < 5000)
        {
            Thread.Sleep(1);
        }
        Assert.True(condition());
    }

    [Fact]
    public void ThreadQueueResolvesOnItsThreadUntilStopped()
    {
        var graph = new TileGraph(3, 3);
        var queue = new AStarThreadQueue<TestTile>();
        // RunThread comes before Enqueue here; the next test enqueues first.
        queue.RunThread();
        var resolution = queue.Enqueue(graph[0, 0], graph[2, 2], calculator);

        WaitUntil(() => resolution.IsDone);
        // With diagonal moves, (0, 0) to (2, 2) takes two steps.
        Assert.Equal("(1, 1) (2, 2)", TileGraph.Walk(resolution.Path));

        queue.StopThread();
        // IsAlive is checked right after StopThread returns, with no wait.
        Assert.False(queue.IsAlive);
    }

    [Fact]
    public void ThreadQueueRecyclesACancelledResolutionWithoutSearching()
    {
        var graph = new TileGraph(3, 3);
        var queue = new AStarThreadQueue<TestTile>();
        var resolution = queue.Enqueue(graph[0, 0], graph[2, 2], calculator);
        // Cancelled before the thread starts: a pool count of 1 shows it was recycled, and IsDone
        // false with an empty path shows no search ran.
        resolution.MarkAsCancelled();
        queue.RunThread();

        WaitUntil(() => queue.PooledCount == 1);
        queue.StopThread();
        Assert.False(resolution.IsDone);
        Assert.Equal(0, resolution.Path.PathCount);
    }

    [Fact]
    public void JobQueueResolvesInAJobAndTellsTheQueueCount()
    {
        var graph = new TileGraph(3, 3);
        var queue = new AStarJobQueue<TestTile>();
        var observer = new CountObserver();
        queue.AddObserver(observer);
        var resolution = queue.Enqueue(graph[0, 0], graph[2, 2], calculator);

        queue.Update();
        WaitUntil(() => resolution.IsDone);
        queue.CompleteJobs();

        Assert.Equal("(1, 1) (2, 2)", TileGraph.Walk(resolution.Path));
        // One Enqueue and one Update: the observer hears exactly two counts, 1 and then 0.
        Assert.Equal(new[] { 1, 0 }, observer.counts);
    }

    [Fact]
    public void JobQueueSchedulesExecuteCountSearchesAnUpdate()
    {
        var graph = new TileGraph(3, 3);
        var queue = new AStarJobQueue<TestTile>();
        var observer = new CountObserver();
        queue.AddObserver(observer);
        queue.ExecuteCount = 2;
        for (int i = 0; i < 3; i++)
        {
            queue.Enqueue(graph[0, 0], graph[2, 2], calculator);
        }

        queue.Update();
        // ExecuteCount 2 with three enqueued: counts rise 1, 2, 3 with the Enqueues, then one
        // Update takes two searches, giving 2 and 1, and leaves the third waiting.
        Assert.Equal(new[] { 1, 2, 3, 2, 1 }, observer.counts);
    }

    [Fact]
    public void JobQueueRecyclesACancelledResolutionOnlyOnceItsJobIsOver()
    {
        var graph = new TileGraph(3, 3);
        var queue = new AStarJobQueue<TestTile>();
        var gated = new GatedCalculator();
        var running = queue.Enqueue(graph[0, 0], graph[2, 2], gated);
        queue.Update();
        // The gated job now blocks inside ComputeCost, so running is cancelled while its job still
        // executes.
        WaitUntil(() => gated.entered);

        running.MarkAsCancelled();
        // An Update while the job runs must not recycle it, so the next Enqueue gets a fresh
        // resolution.
        queue.Update();
        var waiting = queue.Enqueue(graph[0, 0], graph[2, 2], calculator);
        Assert.NotSame(running, waiting);
        waiting.MarkAsCancelled();

        // Once the gate opens and running is done, the next Update recycles it, so Enqueue hands
        // back the same object.
        gated.gate.Set();
        WaitUntil(() => running.IsDone);
        queue.Update();
        Assert.Same(running, queue.Enqueue(graph[0, 0], graph[2, 2], calculator));

        // waiting goes the same way: it is handed back only after it is done and an Update has
        // run.
        WaitUntil(() => waiting.IsDone);
        queue.Update();
        Assert.Same(waiting, queue.Enqueue(graph[0, 0], graph[2, 2], calculator));
    }
}
