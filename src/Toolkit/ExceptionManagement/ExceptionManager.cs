using System;
using System.Diagnostics;
using Torrimex.Navsuite.Logging;

namespace Torrimex.Toolkit.ExceptionManagement
{
    /// <summary>
    /// Publishes exceptions to the trace log.
    /// </summary>
    public static class ExceptionManager
    {
        /// <summary>
        /// Writes the exception to the default trace log filter at Error level.
        /// </summary>
        /// <param name="exception">The exception to publish.</param>
        public static void Publish(Exception exception)
        {
            TraceLogFilter.Default.WriteLine(TraceLevel.Error, "{0}", exception);
        }
    }
}
