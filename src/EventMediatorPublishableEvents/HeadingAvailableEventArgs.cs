namespace Torrimex.Navsuite.EventMediatorPublishableEvents
{
    /// <summary>
    /// The availability of heading data changed.
    /// </summary>
    public class HeadingAvailableEventArgs : PublishableEventArgs
    {
        /// <summary>
        /// Creates the event from its handlers' arguments.
        /// </summary>
        public HeadingAvailableEventArgs(bool available)
            : base(available)
        {
        }
    }
}
