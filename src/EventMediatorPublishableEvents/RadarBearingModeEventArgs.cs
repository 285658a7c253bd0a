namespace Torrimex.Navsuite.EventMediatorPublishableEvents
{
    /// <summary>
    /// The bearing mode changed: true for magnetic bearings.
    /// </summary>
    public class RadarBearingModeEventArgs : PublishableEventArgs
    {
        /// <summary>
        /// Creates the event from its handlers' arguments.
        /// </summary>
        public RadarBearingModeEventArgs(bool isMagnetic)
            : base(isMagnetic)
        {
        }
    }
}
