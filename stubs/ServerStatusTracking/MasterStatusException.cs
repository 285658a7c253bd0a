// Stand-in for the Navsuite node status tracking service: the error of a call that the master
// could not take.
using System;
using System.Runtime.Serialization;

namespace Torrimex.Navsuite.ServerStatusTracking
{
    /// <summary>
    /// The master node could not be reached.
    /// </summary>
    [Serializable]
    public class MasterStatusException : Exception
    {
        /// <summary>
        /// Creates the exception from the master's status.
        /// </summary>
        public MasterStatusException(MasterStatusFlags flags)
            : base(string.Format("The master node is not available (status {0}).", flags))
        {
        }

        /// <summary>
        /// Creates the exception from the last change of the master's status.
        /// </summary>
        public MasterStatusException(MasterStatusChangedEventArgs eventArgs)
            : this(eventArgs.MasterStatusFlags)
        {
        }

        /// <summary>
        /// Deserialization constructor.
        /// </summary>
        protected MasterStatusException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
