namespace Torrimex.Navsuite.EventMediatorPublishableEvents
{
    /// <summary>
    /// The range rider for gain was set or reset.
    /// </summary>
    public class RadarSetRangeRiderForGainEventArgs : PublishableEventArgs
    {
        /// <summary>
        /// Creates the event from its handlers' arguments.
        /// </summary>
        public RadarSetRangeRiderForGainEventArgs(bool active)
            : base(active)
        {
        }
    }
}
