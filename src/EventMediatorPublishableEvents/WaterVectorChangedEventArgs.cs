using Torrimex.Navsuite.Geo;

namespace Torrimex.Navsuite.EventMediatorPublishableEvents
{
    /// <summary>
    /// The own ship's motion through the water changed.
    /// </summary>
    public class WaterVectorChangedEventArgs : PublishableEventArgs
    {
        /// <summary>
        /// Creates the event from its handlers' arguments.
        /// </summary>
        public WaterVectorChangedEventArgs(Vector waterVector, bool headingFromSensor)
            : base(waterVector, headingFromSensor)
        {
        }
    }
}
