// Stand-in for the Navsuite node status tracking service: the configured master is reported online,
// and a node is a master candidate when it is the configured master.
using System;

namespace Torrimex.Navsuite.ServerStatusTracking
{
    /// <summary>
    /// The status of the nodes as this node knows it.
    /// </summary>
    public class NodeStatusRegister
    {
        private static readonly NodeStatusRegister _Instance = new NodeStatusRegister();

        private readonly object _SyncRoot = new object();

        private DateTime _TimeLastCallToMasterFailed;

        private NodeStatusRegister()
        {
        }

        /// <summary>
        /// The single instance.
        /// </summary>
        public static NodeStatusRegister Instance
        {
            get { return _Instance; }
        }

        /// <summary>
        /// Whether this node can be the master.
        /// </summary>
        public bool IsMasterNodeCandidate
        {
            get { return NodeConfigHelper.Instance.IsMaster; }
        }

        /// <summary>
        /// The last change of the master's status: the configured master is online.
        /// </summary>
        public MasterStatusChangedEventArgs LastMasterStatusChangedEventArgs
        {
            get { return new MasterStatusChangedEventArgs(MasterStatusFlags.Online); }
        }

        /// <summary>
        /// The lock of the register.
        /// </summary>
        public object SyncRoot
        {
            get { return _SyncRoot; }
        }

        /// <summary>
        /// When a call to the master last failed.
        /// </summary>
        public DateTime TimeLastCallToMasterFailed
        {
            get { return _TimeLastCallToMasterFailed; }
            set { _TimeLastCallToMasterFailed = value; }
        }
    }
}
