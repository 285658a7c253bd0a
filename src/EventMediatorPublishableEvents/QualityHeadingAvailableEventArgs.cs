namespace Torrimex.Navsuite.EventMediatorPublishableEvents
{
    /// <summary>
    /// The availability of quality heading data changed.
    /// </summary>
    public class QualityHeadingAvailableEventArgs : PublishableEventArgs
    {
        /// <summary>
        /// Creates the event from its handlers' arguments.
        /// </summary>
        public QualityHeadingAvailableEventArgs(bool available)
            : base(available)
        {
        }
    }
}
