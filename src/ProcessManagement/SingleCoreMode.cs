using System;
using System.Diagnostics;

namespace Dial.PlugIns.Standard.Offline.ProcessManagement
{
    /// <summary>
    /// Pins the process to its first core until disposed, then restores the previous affinity.
    /// </summary>
    public class SingleCoreMode : IDisposable
    {
        private readonly IntPtr _previousAffinity = Process.GetCurrentProcess().ProcessorAffinity;

        public SingleCoreMode()
        {
            Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)1;
        }

        public void Dispose()
        {
            Process.GetCurrentProcess().ProcessorAffinity = _previousAffinity;
        }
    }
}
