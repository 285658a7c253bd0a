namespace Torrimex.Navsuite.EventMediatorPublishableEvents
{
    /// <summary>
    /// Whether the radar server is available.
    /// </summary>
    public class RadarServerAvailableEventArgs : PublishableEventArgs
    {
        /// <summary>
        /// Creates the event from its handlers' arguments.
        /// </summary>
        public RadarServerAvailableEventArgs(bool available)
            : base(available)
        {
        }
    }
}
