/*
 * Runs queued A* searches one at a time on a single background thread. Enqueue takes a pooled
 * resolution, initializes it and queues it under SYNC_LOCK, and Process dequeues and executes
 * searches synchronously while running is true. Executed resolutions become recycle candidates.
 * They are pooled only on idle passes, and only once they are cancelled or marked for recycle.
 * RunThread starts the loop; StopThread clears the flag and aborts the thread.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Common;
using UnityEngine;
using UnityThreading;

namespace JalnoRix.AStar
{
    public class AStarThreadQueue<T>
    {
        /// <summary>
        /// Because the field is static, every queue with the same T shares this lock. It guards the
        /// queue and the pool.
        /// </summary>
        protected static readonly object SYNC_LOCK = new object();

        private readonly Queue<AStarResolution<T>> queue = new Queue<AStarResolution<T>>(100);
        /// <summary>
        /// Touched only from the worker thread.
        /// </summary>
        private readonly SimpleList<AStarResolution<T>> recycleCandidates = new SimpleList<AStarResolution<T>>(100);
        private readonly SimpleList<AStarResolution<T>> itemsToRecycle = new SimpleList<AStarResolution<T>>(100);
        private readonly Pool<AStarResolution<T>> resolutionPool = new Pool<AStarResolution<T>>();

        private bool running;
        private ActionThread thread;

        private bool debug;

        public void RunThread()
        {
            // Set before the thread is created so that Process enters its loop.
            running = true;
            thread = UnityThreadHelper.CreateThread(Process);
        }

        public void StopThread()
        {
            running = false;
            thread.Abort();
        }

        public bool IsAlive => thread.IsAlive;

        public AStarResolution<T> Enqueue(
            NodeHandle<T> start,
            NodeHandle<T> goal,
            HeuristicCostCalculator<T> calculator,
            Reachability<T> reachability = null)
        {
            lock (SYNC_LOCK)
            {
                var res = RequestWithDestination();
                res.Init(start, goal, calculator, reachability);
                queue.Enqueue(res);

                if (debug)
                {
                    Debug.Log($"Enqueue {res.Id}");
                }

                return res;
            }
        }

        public AStarResolution<T> Enqueue(
            NodeHandle<T> start,
            GoalIdentifier<T> goalIdentifier,
            HeuristicCostCalculator<T> calculator,
            Reachability<T> reachability = null)
        {
            lock (SYNC_LOCK)
            {
                var res = RequestWithGoalIdentifier();
                res.Init(start, goalIdentifier, calculator, reachability);
                queue.Enqueue(res);
                return res;
            }
        }

        protected virtual AStarResolution<T> RequestWithDestination()
        {
            return resolutionPool.Request();
        }

        protected virtual AStarResolution<T> RequestWithGoalIdentifier()
        {
            return resolutionPool.Request();
        }

        private const int FRAME_COUNT_TO_SLEEP = 60;

        private int frameCount;

        private void Process()
        {
            while (running)
            {
                try
                {
                    // A successful dequeue loops straight back, so a busy queue is drained without
                    // sleeping or recycling.
                    if (DequeueAndExecute())
                    {
                        continue;
                    }
                }
                catch (Exception e)
                {
                    Debug.LogError($"AStarThreadQueue.Process(): {e.Message}");
                    Debug.LogError(e.StackTrace);
                }

                // An idle pass has already reset frameCount to 0 in DequeueAndExecute, so it
                // counts 1 here. Reaching 60 therefore takes repeated passes that threw.
                frameCount++;
                if (frameCount < FRAME_COUNT_TO_SLEEP)
                    continue;

                frameCount = 0;
                ProcessRecycle();
                Thread.Sleep(1);
            }
        }

        private bool DequeueAndExecute()
        {
            AStarResolution<T> res = null;

            lock (SYNC_LOCK)
            {
                if (queue.Count > 0)
                {
                    res = queue.Dequeue();
                }
            }

            if (res == null)
            {
                // Pooling is possible here because every candidate ran its search on this same
                // thread.
                frameCount = 0;
                ProcessRecycle();
                Thread.Sleep(1);
                return false;
            }

            // Added before executing, so the resolution stays tracked even if the search fails.
            recycleCandidates.Add(res);
            ExecuteSearch(res);
            return true;
        }

        private static void ExecuteSearch(AStarResolution<T> resolution)
        {
            // A request cancelled while it was queued is skipped. It remains a candidate, and the
            // next recycle pass pools it.
            if (resolution.IsCancelled)
                return;

            try
            {
                resolution.Execute();
            }
            catch (Exception e)
            {
                resolution.MarkAsCancelled();
                Debug.LogError($"AStarThreadQueue.Process(): {e.Message}");
                Debug.LogError(e.StackTrace);
            }
        }

        private void ProcessRecycle()
        {
            int count = recycleCandidates.Count;
            for (int i = count - 1; i >= 0; i--)
            {
                var item = recycleCandidates[i];
                // Candidates have already executed synchronously on this thread, so this check
                // needs no IsDone test.
                if (item.IsCancelled || item.IsForRecycle)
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

        public int RequestCount => queue.Count;
        public int PooledCount => resolutionPool.Count;

        public void MarkDebug()
        {
            debug = true;
        }
    }
}
