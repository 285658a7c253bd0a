namespace Torrimex.Navsuite.EventMediatorPublishableEvents
{
    /// <summary>
    /// The radar targets were refreshed.
    /// </summary>
    public class RadarRefreshTargetsEventArgs : PublishableEventArgs
    {
        /// <summary>
        /// Creates the event from its handlers' arguments.
        /// </summary>
        public RadarRefreshTargetsEventArgs()
        {
        }
    }
}
