using Torrimex.Navsuite.Logging;

namespace Torrimex.Navsuite.TraceLoggingFilters
{
    /// <summary>
    /// The trace log filters of the radar server, one switch each.
    /// </summary>
    public static class TraceLogFilters
    {
        /// <summary>
        /// Radar state, initialisation and diagnostics.
        /// </summary>
        public static TraceLogFilter RadarDiagnostics = new TraceLogFilter("RadarDiagnostics");

        /// <summary>
        /// Updates of the radar settings.
        /// </summary>
        public static TraceLogFilter RadarGlobalSettingsUpdater = new TraceLogFilter("RadarGlobalSettingsUpdater");

        /// <summary>
        /// Radar data logging.
        /// </summary>
        public static TraceLogFilter Radar = new TraceLogFilter("Radar");

        /// <summary>
        /// Updates of the radar targets.
        /// </summary>
        public static TraceLogFilter RadarTargetUpdater = new TraceLogFilter("RadarTargetUpdater");

        /// <summary>
        /// Commands sent to the radar.
        /// </summary>
        public static TraceLogFilter RadarControl = new TraceLogFilter("RadarControl");

        /// <summary>
        /// Communication between the nodes.
        /// </summary>
        public static TraceLogFilter Comms = new TraceLogFilter("Comms");
    }
}
