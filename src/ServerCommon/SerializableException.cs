using System;
using System.Runtime.Serialization;

namespace Torrimex.Navsuite.ServerCommon
{
    /// <summary>
    /// Carries a non-serializable exception across remoting: its type name, message and stack trace as text.
    /// </summary>
    [Serializable]
    public class SerializableException : Exception
    {
        private string _OriginalStackTrace;

        /// <summary>
        /// Creates the exception from one that cannot be serialized.
        /// </summary>
        public SerializableException(Exception exception)
            : base(string.Format("{0}: {1}", exception.GetType().FullName, exception.Message))
        {
            _OriginalStackTrace = exception.StackTrace;
        }

        /// <summary>
        /// Deserialization constructor.
        /// </summary>
        protected SerializableException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            _OriginalStackTrace = info.GetString("OriginalStackTrace");
        }

        /// <summary>
        /// The stack trace of the original exception.
        /// </summary>
        public override string StackTrace
        {
            get { return _OriginalStackTrace; }
        }

        /// <summary>
        /// Serializes the exception with the original stack trace.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("OriginalStackTrace", _OriginalStackTrace);
        }
    }
}
