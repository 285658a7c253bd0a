// Stand-in for the Navsuite node status tracking service: reading the master status flags.
namespace Torrimex.Navsuite.ServerStatusTracking
{
    /// <summary>
    /// Reads master status flags.
    /// </summary>
    public static class MasterStatusHelper
    {
        /// <summary>
        /// True when the master's status is not known.
        /// </summary>
        public static bool IsMasterStatusIndeterminate(MasterStatusFlags flags)
        {
            return (flags & MasterStatusFlags.Indeterminate) != 0;
        }

        /// <summary>
        /// True when the master is online.
        /// </summary>
        public static bool IsOnline(MasterStatusFlags flags)
        {
            return (flags & MasterStatusFlags.Online) != 0;
        }
    }
}
