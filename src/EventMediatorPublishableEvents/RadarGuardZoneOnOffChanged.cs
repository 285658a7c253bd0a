namespace Torrimex.Navsuite.EventMediatorPublishableEvents
{
    /// <summary>
    /// A guard zone was switched on or off.
    /// </summary>
    public class RadarGuardZoneOnOffChanged : PublishableEventArgs
    {
        /// <summary>
        /// Creates the event from its handlers' arguments.
        /// </summary>
        public RadarGuardZoneOnOffChanged(int guardZone, string on)
            : base(guardZone, on)
        {
        }
    }
}
