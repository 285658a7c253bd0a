namespace Torrimex.Navsuite.EventMediatorPublishableEvents
{
    /// <summary>
    /// The range rider for sea was set or reset.
    /// </summary>
    public class RadarSetRangeRiderForSeaEventArgs : PublishableEventArgs
    {
        /// <summary>
        /// Creates the event from its handlers' arguments.
        /// </summary>
        public RadarSetRangeRiderForSeaEventArgs(bool active)
            : base(active)
        {
        }
    }
}
