using System;

namespace Torrimex.Navsuite.EventMediatorPublishableEvents
{
    /// <summary>
    /// An event that the event mediator hands to its handlers as their arguments.
    /// </summary>
    public abstract class PublishableEventArgs : EventArgs
    {
        private object[] _Values;

        /// <summary>
        /// Creates the event from the values that its handlers take, in their order.
        /// </summary>
        protected PublishableEventArgs(params object[] values)
        {
            _Values = values;
        }

        /// <summary>
        /// The handlers' arguments.
        /// </summary>
        public object[] Values
        {
            get { return _Values; }
        }
    }
}
