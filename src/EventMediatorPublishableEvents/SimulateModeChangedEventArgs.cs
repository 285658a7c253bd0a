using Torrimex.Navsuite.SetupProperties;

namespace Torrimex.Navsuite.EventMediatorPublishableEvents
{
    /// <summary>
    /// The simulate mode changed.
    /// </summary>
    public class SimulateModeChangedEventArgs : PublishableEventArgs
    {
        /// <summary>
        /// Creates the event from its handlers' arguments.
        /// </summary>
        public SimulateModeChangedEventArgs(SimulateModeEnum newSimulateMode)
            : base(newSimulateMode)
        {
        }
    }
}
