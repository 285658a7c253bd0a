using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Torrimex.Navsuite.RadarServer.Tests
{
    /// <summary>
    /// Keeps the trace messages written while it is open.
    /// </summary>
    public sealed class TraceCapture : TraceListener
    {
        private readonly List<string> _Messages = new List<string>();

        /// <summary>Starts capturing.</summary>
        public TraceCapture()
        {
            // Trace.Listeners is global, so messages come from every thread; hence the lock.
            Trace.Listeners.Add(this);
        }

        /// <summary>The captured messages as one text.</summary>
        public string Text
        {
            get { lock (_Messages) { return string.Join(Environment.NewLine, _Messages.ToArray()); } }
        }

        /// <summary>Keeps a message.</summary>
        public override void Write(string message)
        {
            // Each Write becomes its own message, so text written in parts is joined with
            // newlines.
            WriteLine(message);
        }

        /// <summary>Keeps a message.</summary>
        public override void WriteLine(string message)
        {
            lock (_Messages)
            {
                _Messages.Add(message);
            }
        }

        /// <summary>Stops capturing.</summary>
        protected override void Dispose(bool disposing)
        {
            // Removed before the base dispose, so no message arrives after capturing stops.
            Trace.Listeners.Remove(this);
            base.Dispose(disposing);
        }
    }
}
