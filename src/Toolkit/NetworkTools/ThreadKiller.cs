using System.Threading;

namespace Torrimex.Toolkit.NetworkTools
{
    /// <summary>
    /// Stops threads.
    /// </summary>
    public static class ThreadKiller
    {
        /// <summary>
        /// Interrupts, aborts and joins a live thread, then clears the reference.
        /// </summary>
        public static void Kill(ref Thread thread)
        {
            Thread target = thread;
            thread = null;
            if (target == null || !target.IsAlive || target == Thread.CurrentThread)
            {
                return;
            }
            target.Interrupt();
            target.Abort();
            target.Join();
        }
    }
}
