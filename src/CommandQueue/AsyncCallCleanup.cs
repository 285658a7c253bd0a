using System;
using System.Threading;

namespace Torrimex.Navsuite.CommandQueue
{
    /// <summary>
    /// Ends an asynchronous call that its caller stopped waiting for, once it completes.
    /// </summary>
    public class AsyncCallCleanup
    {
        private ExecuteCommandDelegateWithOutException _Delegate;

        /// <summary>
        /// Ends the call of the delegate when the result completes.
        /// </summary>
        public AsyncCallCleanup(ExecuteCommandDelegateWithOutException asyncDelegate, IAsyncResult result)
        {
            _Delegate = asyncDelegate;
            ThreadPool.RegisterWaitForSingleObject(result.AsyncWaitHandle, EndCall, result, Timeout.Infinite, true);
        }

        private void EndCall(object state, bool timedOut)
        {
            Exception exceptionThrown;
            try
            {
                _Delegate.EndInvoke(out exceptionThrown, (IAsyncResult)state);
            }
            catch (Exception)
            {
            }
        }
    }
}
