namespace Torrimex.Navsuite.EventMediatorPublishableEvents
{
    /// <summary>
    /// Whether the master has initialised the radar.
    /// </summary>
    public class RadarMasterInitialized : PublishableEventArgs
    {
        /// <summary>
        /// Creates the event from its handlers' arguments.
        /// </summary>
        public RadarMasterInitialized(bool initialized)
            : base(initialized)
        {
        }
    }
}
