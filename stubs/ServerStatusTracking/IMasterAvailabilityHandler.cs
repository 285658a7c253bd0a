// Stand-in for the Navsuite node status tracking service: what it calls on a master component.
namespace Torrimex.Navsuite.ServerStatusTracking
{
    /// <summary>
    /// A component that follows the availability of the master node.
    /// </summary>
    public interface IMasterAvailabilityHandler
    {
        /// <summary>
        /// The master is starting on this node.
        /// </summary>
        void HandleMasterStartingLocally();

        /// <summary>
        /// The master became available.
        /// </summary>
        void HandleMasterAvailable();

        /// <summary>
        /// The master became unavailable.
        /// </summary>
        void HandleMasterUnavailable();
    }
}
