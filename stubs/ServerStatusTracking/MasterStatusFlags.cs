// Stand-in for the Navsuite node status tracking service: the master status.
using System;

namespace Torrimex.Navsuite.ServerStatusTracking
{
    /// <summary>
    /// The status of the master node.
    /// </summary>
    [Flags]
    [Serializable]
    public enum MasterStatusFlags
    {
        /// <summary>The master is offline.</summary>
        Offline = 0,
        /// <summary>The master is online.</summary>
        Online = 1,
        /// <summary>The master's status is not known.</summary>
        Indeterminate = 2
    }
}
