// Stand-in for the UnityThreading helper that Unity projects use to start threads.
// Not that library; only the members that the project calls.
using System;
using System.Threading;

namespace UnityThreading
{
    public class ActionThread
    {
        readonly Thread thread;

        internal ActionThread(Action action)
        {
            thread = new Thread(() => action()) { IsBackground = true };
            thread.Start();
        }

        public bool IsAlive => thread.IsAlive;

        // .NET has no Thread.Abort: this waits until the action has returned.
        public void Abort()
        {
            thread.Join();
        }
    }

    public static class UnityThreadHelper
    {
        public static ActionThread CreateThread(Action action)
        {
            return new ActionThread(action);
        }
    }
}
