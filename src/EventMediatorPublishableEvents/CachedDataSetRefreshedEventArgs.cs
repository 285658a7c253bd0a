namespace Torrimex.Navsuite.EventMediatorPublishableEvents
{
    /// <summary>
    /// A cached data set was refilled.
    /// </summary>
    public class CachedDataSetRefreshedEventArgs : PublishableEventArgs
    {
        /// <summary>
        /// Creates the event from its handlers' arguments.
        /// </summary>
        public CachedDataSetRefreshedEventArgs(string dataSetName)
            : base(dataSetName)
        {
        }
    }
}
