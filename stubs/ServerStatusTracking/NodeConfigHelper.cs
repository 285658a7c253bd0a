// Stand-in for the Navsuite node status tracking service: the node configuration from App.config.
// MasterNode names the master node; this node is the master when MasterNode names this node
// (NodeName, by default this host's name) or, with no NodeName set, localhost.
using System;
using System.Configuration;

namespace Torrimex.Navsuite.ServerStatusTracking
{
    /// <summary>
    /// The configuration of this node.
    /// </summary>
    public class NodeConfigHelper
    {
        private static readonly NodeConfigHelper _Instance = new NodeConfigHelper();

        private readonly object _SyncRoot = new object();

        private NodeConfigHelper()
        {
        }

        /// <summary>
        /// The single instance.
        /// </summary>
        public static NodeConfigHelper Instance
        {
            get { return _Instance; }
        }

        /// <summary>
        /// The host name of the master node.
        /// </summary>
        public string MasterNode
        {
            get { return ConfigurationManager.AppSettings["MasterNode"] ?? "localhost"; }
        }

        /// <summary>
        /// Whether this node is the master.
        /// </summary>
        public bool IsMaster
        {
            get
            {
                string nodeName = ConfigurationManager.AppSettings["NodeName"];
                if (string.IsNullOrEmpty(nodeName))
                {
                    if (string.Equals(MasterNode, "localhost", StringComparison.OrdinalIgnoreCase))
                    {
                        return true;
                    }
                    nodeName = Environment.MachineName;
                }
                return string.Equals(MasterNode, nodeName, StringComparison.OrdinalIgnoreCase);
            }
        }

        /// <summary>
        /// The lock of the node configuration.
        /// </summary>
        public object SyncRoot
        {
            get { return _SyncRoot; }
        }
    }
}
