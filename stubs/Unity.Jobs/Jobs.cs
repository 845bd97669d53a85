// Stand-in for Unity's job system (Unity.Jobs): Schedule runs the job on a worker thread.
// Not Unity; only the members that the project calls.
using System.Threading.Tasks;

namespace Unity.Jobs
{
    public interface IJob
    {
        void Execute();
    }

    public struct JobHandle
    {
        internal Task task;

        public bool IsCompleted => task.IsCompleted;

        public void Complete()
        {
            task.Wait();
        }
    }

    public static class IJobExtensions
    {
        public static JobHandle Schedule<T>(this T jobData) where T : struct, IJob
        {
            return new JobHandle { task = Task.Run(jobData.Execute) };
        }
    }
}
