using System.Runtime.InteropServices;
using Unity.Jobs;

namespace Common
{
    /// <summary>
    /// A job that runs the managed Command held by its GCHandle.
    /// </summary>
    public struct ManagedJob : IJob
    {
        public GCHandle gcHandle;

        public void Execute()
        {
            ((Command)gcHandle.Target).Execute();
        }

        public void Free()
        {
            gcHandle.Free();
        }
    }
}
