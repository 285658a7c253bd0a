using System.Diagnostics;

namespace Torrimex.Navsuite.Logging
{
    /// <summary>
    /// Writes trace messages through <see cref="Trace"/> when its switch allows their level.
    /// The switch is named after the filter and set in the &lt;switches&gt; section of App.config.
    /// </summary>
    public class TraceLogFilter
    {
        private static readonly object _ConfigurationLock = new object();

        private static readonly TraceLogFilter _Default = new TraceLogFilter("Default");

        private readonly TraceSwitch _TraceSwitch;

        /// <summary>
        /// Creates a filter whose switch has the given name.
        /// </summary>
        public TraceLogFilter(string name)
        {
            _TraceSwitch = new TraceSwitch(name, name);
            lock (_ConfigurationLock)
            {
                // Reads the level from App.config now, one switch at a time: a switch first read while
                // another thread loads the configuration would stay off.
                TraceLevel level = _TraceSwitch.Level;
            }
        }

        /// <summary>
        /// The filter for messages that belong to no other filter.
        /// </summary>
        public static TraceLogFilter Default
        {
            get { return _Default; }
        }

        /// <summary>
        /// The switch that decides which levels are written.
        /// </summary>
        public TraceSwitch TraceSwitch
        {
            get { return _TraceSwitch; }
        }

        /// <summary>
        /// Writes the message at the given level; the format is applied only when arguments are given.
        /// </summary>
        public void WriteLine(TraceLevel level, string format, params object[] args)
        {
            if (level == TraceLevel.Off || _TraceSwitch.Level < level)
            {
                return;
            }
            string message = (args != null && args.Length > 0) ? string.Format(format, args) : format;
            Trace.WriteLine(message, _TraceSwitch.DisplayName);
        }

        /// <summary>
        /// Writes the message at Info level; the format is applied only when arguments are given.
        /// </summary>
        public void WriteLine(string format, params object[] args)
        {
            WriteLine(TraceLevel.Info, format, args);
        }
    }
}
