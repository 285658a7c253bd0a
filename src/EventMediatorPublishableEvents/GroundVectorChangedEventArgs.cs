using Torrimex.Navsuite.Geo;

namespace Torrimex.Navsuite.EventMediatorPublishableEvents
{
    /// <summary>
    /// The own ship's motion over ground changed.
    /// </summary>
    public class GroundVectorChangedEventArgs : PublishableEventArgs
    {
        /// <summary>
        /// Creates the event from its handlers' arguments.
        /// </summary>
        public GroundVectorChangedEventArgs(Vector groundVector)
            : base(groundVector)
        {
        }
    }
}
