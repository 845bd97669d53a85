/*
 * Runs A* searches as Unity jobs. Enqueue takes a pooled AStarResolution, initializes it and
 * queues it under SYNC_LOCK, then reports the new queue count to observers. Update schedules up to
 * ExecuteCount queued searches, each wrapped in a SearchCommand held by a GCHandle, and then
 * returns finished resolutions to the pool. CompleteJobs completes the handles that report
 * completion and frees their jobs, relying on the jobs and handles lists staying index-aligned.
 */
using System;
using System.Collections.Concurrent;
using System.Runtime.InteropServices;
using Common;
using Unity.Jobs;
using UnityEngine;

namespace JalnoRix.AStar
{
    public class AStarJobQueue<T>
    {
        public interface Observer
        {
            void OnQueueCountChanged(int queueCount);
        }

        /// <summary>
        /// Returns immediately, before any search has run. The caller polls IsDone, reads Path, and
        /// must eventually mark the resolution for recycle or cancel it, or it never returns to the
        /// pool.
        /// </summary>
        public AStarResolution<T> Enqueue(
            NodeHandle<T> start,
            NodeHandle<T> goal,
            HeuristicCostCalculator<T> calculator,
            Reachability<T> reachability = null)
        {
            AStarResolution<T> res;
            lock (SYNC_LOCK)
            {
                res = RequestWithDestination();
                res.Init(start, goal, calculator, reachability);
                queue.Enqueue(res);
                NotifyQueueCountChanged();
            }

            return res;
        }

        public AStarResolution<T> Enqueue(
            NodeHandle<T> start,
            GoalIdentifier<T> goalIdentifier,
            HeuristicCostCalculator<T> calculator,
            Reachability<T> reachability = null)
        {
            AStarResolution<T> res;
            lock (SYNC_LOCK)
            {
                res = RequestWithGoalIdentifier();
                res.Init(start, goalIdentifier, calculator, reachability);
                queue.Enqueue(res);
                NotifyQueueCountChanged();
            }

            return res;
        }

        /// <summary>
        /// Because the field is static, every queue with the same T shares this one lock. It guards
        /// the pool and the queue between enqueuing threads and the scheduler.
        /// </summary>
        protected static readonly object SYNC_LOCK = new object();
        private readonly ConcurrentQueue<AStarResolution<T>> queue = new ConcurrentQueue<AStarResolution<T>>();
        /// <summary>
        /// Holds resolutions handed to jobs. Each stays here until it is done and also either
        /// cancelled or marked for recycle.
        /// </summary>
        private readonly SimpleList<AStarResolution<T>> recycleCandidates = new SimpleList<AStarResolution<T>>(100);
        private readonly SimpleList<AStarResolution<T>> itemsToRecycle = new SimpleList<AStarResolution<T>>(100);
        private readonly ConcurrentPool<AStarResolution<T>> resolutionPool = new ConcurrentPool<AStarResolution<T>>();
        /// <summary>
        /// jobs[i] and handles[i] belong to the same scheduled search, and both lists grow and
        /// shrink together.
        /// </summary>
        private readonly SimpleList<ManagedJob> jobs = new SimpleList<ManagedJob>(10);
        private readonly SimpleList<JobHandle> handles = new SimpleList<JobHandle>(10);

        public virtual AStarResolution<T> RequestWithDestination()
        {
            return resolutionPool.Request();
        }

        protected virtual AStarResolution<T> RequestWithGoalIdentifier()
        {
            return resolutionPool.Request();
        }

        /// <summary>
        /// Caps how many searches are scheduled per Update. The default 1 schedules one queued
        /// request per call, and 0 or less schedules none.
        /// </summary>
        private int executeCount = 1;

        public int ExecuteCount
        {
            get => executeCount;
            set => executeCount = value;
        }

        public void Update()
        {
            ScheduleSearches();
            ProcessRecycle();
        }

        public void CompleteJobs()
        {
            Assertion.Assert(handles.Count == jobs.Count);
            // Walks backward so that RemoveAt(i) only shifts entries already visited. Handles that
            // have not finished are left for a later call.
            for (int i = handles.Count - 1; i >= 0; i--)
            {
                var handle = handles[i];
                if (!handle.IsCompleted) continue;

                handle.Complete();
                jobs[i].Free();
                handles.RemoveAt(i);
                jobs.RemoveAt(i);
            }
        }

        private void ScheduleSearches()
        {
            for (int i = 0; i < executeCount; i++)
            {
                lock (SYNC_LOCK)
                {
                    // DequeueAndSchedule repeats the emptiness check under its own lock before
                    // removing anything.
                    if (queue.Count == 0) return;
                }

                DequeueAndSchedule();
            }
        }

        private void DequeueAndSchedule()
        {
            lock (SYNC_LOCK)
            {
                if (queue.Count > 0 && queue.TryDequeue(out var resolution))
                {
                    recycleCandidates.Add(resolution);

                    var command = new SearchCommand(resolution);
                    // The GCHandle lets the job struct refer to the managed SearchCommand.
                    var job = new ManagedJob
                    {
                        gcHandle = GCHandle.Alloc(command)
                    };
                    jobs.Add(job);
                    handles.Add(job.Schedule());
                    NotifyQueueCountChanged();
                }
            }
        }

        private void ProcessRecycle()
        {
            int count = recycleCandidates.Count;
            for (int i = count - 1; i >= 0; i--)
            {
                var item = recycleCandidates[i];
                // IsDone is also required because a cancelled or released resolution may still be
                // running inside its job. Pooling it earlier would let the next Enqueue
                // reinitialize it in the middle of a search.
                if ((item.IsCancelled || item.IsForRecycle) && item.IsDone)
                {
                    itemsToRecycle.Add(item);
                    recycleCandidates.RemoveAt(i);
                }
            }

            int recycleCount = itemsToRecycle.Count;
            for (int i = 0; i < recycleCount; i++)
            {
                Recycle(itemsToRecycle[i]);
            }

            itemsToRecycle.Clear();
        }

        protected virtual void Recycle(AStarResolution<T> resolution)
        {
            lock (SYNC_LOCK)
            {
                resolutionPool.Recycle(resolution);
            }
        }

        private struct SearchCommand : Command
        {
            private readonly AStarResolution<T> resolution;

            public SearchCommand(AStarResolution<T> resolution)
            {
                this.resolution = resolution;
            }

            public void Execute()
            {
                // A request cancelled before its job ran is marked done without searching, so
                // ProcessRecycle can reclaim it.
                if (resolution.IsCancelled)
                {
                    resolution.MarkAsDone();
                    return;
                }

                try
                {
                    resolution.Execute();
                }
                catch (Exception e)
                {
                    // Execute's finally block has already set done, so marking the resolution
                    // cancelled makes it eligible for recycling.
                    resolution.MarkAsCancelled();
                    Debug.LogError($"AStarThreadQueue.Process(): {e.Message}");
                    Debug.LogError(e.StackTrace);
                }
            }
        }

        private readonly SimpleList<Observer> observers = new SimpleList<Observer>(1);

        public void AddObserver(Observer observer)
        {
            observers.Add(observer);
        }

        private void NotifyQueueCountChanged()
        {
            // Callers hold SYNC_LOCK here, so observers are notified under the lock and receive
            // the count after the enqueue or dequeue.
            int queueCount = queue.Count;
            for (int i = 0; i < observers.Count; i++)
            {
                observers[i].OnQueueCountChanged(queueCount);
            }
        }
    }
}
