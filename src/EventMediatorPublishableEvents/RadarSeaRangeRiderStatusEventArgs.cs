namespace Torrimex.Navsuite.EventMediatorPublishableEvents
{
    /// <summary>
    /// The status of the range rider for sea.
    /// </summary>
    public class RadarSeaRangeRiderStatusEventArgs : PublishableEventArgs
    {
        /// <summary>
        /// Creates the event from its handlers' arguments.
        /// </summary>
        public RadarSeaRangeRiderStatusEventArgs(bool active)
            : base(active)
        {
        }
    }
}
