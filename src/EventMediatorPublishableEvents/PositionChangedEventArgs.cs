using Torrimex.Navsuite.Geo;
using Torrimex.Navsuite.VoyageControl;

namespace Torrimex.Navsuite.EventMediatorPublishableEvents
{
    /// <summary>
    /// The own ship's position changed.
    /// </summary>
    public class PositionChangedEventArgs : PublishableEventArgs
    {
        /// <summary>
        /// Creates the event from its handlers' arguments.
        /// </summary>
        public PositionChangedEventArgs(GlobePoint position, PositionStatus status, int info)
            : base(position, status, info)
        {
        }
    }
}
