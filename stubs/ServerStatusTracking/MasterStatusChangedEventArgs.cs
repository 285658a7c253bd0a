// Stand-in for the Navsuite node status tracking service: a change of the master status.
using System;

namespace Torrimex.Navsuite.ServerStatusTracking
{
    /// <summary>
    /// The master status after a change.
    /// </summary>
    [Serializable]
    public class MasterStatusChangedEventArgs : EventArgs
    {
        private MasterStatusFlags _MasterStatusFlags;

        /// <summary>
        /// Creates the event with the new status.
        /// </summary>
        public MasterStatusChangedEventArgs(MasterStatusFlags flags)
        {
            _MasterStatusFlags = flags;
        }

        /// <summary>
        /// The new status.
        /// </summary>
        public MasterStatusFlags MasterStatusFlags
        {
            get { return _MasterStatusFlags; }
        }
    }
}
