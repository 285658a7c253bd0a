namespace Torrimex.Navsuite.EventMediatorPublishableEvents
{
    /// <summary>
    /// The status of the range rider for gain.
    /// </summary>
    public class RadarGainRangeRiderStatusEventArgs : PublishableEventArgs
    {
        /// <summary>
        /// Creates the event from its handlers' arguments.
        /// </summary>
        public RadarGainRangeRiderStatusEventArgs(bool active)
            : base(active)
        {
        }
    }
}
