using System.Threading;
using Torrimex.Navsuite.Logging;

namespace Torrimex.Navsuite.Common
{
    /// <summary>
    /// Traces the threads that the server starts.
    /// </summary>
    public static class ThreadMonitor
    {
        /// <summary>
        /// Traces the name and the managed id of the thread.
        /// </summary>
        public static void LogThreadID(Thread thread)
        {
            TraceLogFilter.Default.WriteLine("Thread {0} started, id {1}", thread.Name, thread.ManagedThreadId);
        }
    }
}
