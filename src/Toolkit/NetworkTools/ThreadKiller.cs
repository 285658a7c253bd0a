using System.Threading;

namespace Torrimex.Toolkit.NetworkTools
{
    /// <summary>
    /// Stops threads.
    /// </summary>
    public static class ThreadKiller
    {
        /// <summary>
        /// Interrupts, aborts and joins a live thread, then clears the reference. The thread first has
        /// half a second to end by itself, as a receiving thread does when its socket is sent the stop packet.
        /// </summary>
        public static void Kill(ref Thread thread)
        {
            Thread target = thread;
            thread = null;
            if (target == null || !target.IsAlive || target == Thread.CurrentThread)
            {
                return;
            }
            if (target.Join(500))
            {
                return;
            }
            target.Interrupt();
            target.Abort();
            target.Join();
        }
    }
}
