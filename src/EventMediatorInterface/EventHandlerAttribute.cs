using System;

namespace Torrimex.Navsuite.EventMediatorInterface
{
    /// <summary>
    /// Marks a method that the event mediator calls with the values of each published event of the type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true, Inherited = false)]
    public sealed class EventHandlerAttribute : Attribute
    {
        private Type _EventType;
        private bool _Asynchronous;

        /// <summary>
        /// A handler called on the publishing thread.
        /// </summary>
        public EventHandlerAttribute(Type eventType)
            : this(eventType, false)
        {
        }

        /// <summary>
        /// A handler called on the publishing thread, or on a thread-pool thread when asynchronous.
        /// </summary>
        public EventHandlerAttribute(Type eventType, bool asynchronous)
        {
            _EventType = eventType;
            _Asynchronous = asynchronous;
        }

        /// <summary>
        /// The type of the handled event.
        /// </summary>
        public Type EventType
        {
            get { return _EventType; }
        }

        /// <summary>
        /// Whether the handler runs on a thread-pool thread.
        /// </summary>
        public bool Asynchronous
        {
            get { return _Asynchronous; }
        }
    }
}
