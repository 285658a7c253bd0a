namespace Torrimex.Navsuite.EventMediatorPublishableEvents
{
    /// <summary>
    /// Asks the radar server to publish its availability.
    /// </summary>
    public class RequestRadarServerAvailableEventArgs : PublishableEventArgs
    {
        /// <summary>
        /// Creates the event from its handlers' arguments.
        /// </summary>
        public RequestRadarServerAvailableEventArgs()
        {
        }
    }
}
