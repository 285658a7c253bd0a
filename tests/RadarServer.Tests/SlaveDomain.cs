using System;
using System.IO;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using Torrimex.Navsuite.CommandQueue;
using Torrimex.Navsuite.ServerStatusTracking;

namespace Torrimex.Navsuite.RadarServer.Tests
{
    /// <summary>
    /// Another node in this process: an application domain with its own App.config and its own
    /// singletons, whose TCP client channel reaches the master.
    /// </summary>
    public sealed class SlaveDomain : IDisposable
    {
        /// <summary>
        /// Each domain has its own static fields, so singletons such as NodeConfigHelper read this
        /// node's config and not the master's.
        /// </summary>
        private readonly AppDomain _Domain;

        /// <summary>Creates the node with the configuration file beside the tests.</summary>
        public SlaveDomain(string configFile)
        {
            AppDomainSetup setup = new AppDomainSetup();
            // The same base directory lets the domain load the test assemblies.
            setup.ApplicationBase = AppDomain.CurrentDomain.BaseDirectory;
            setup.ConfigurationFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, configFile);
            _Domain = AppDomain.CreateDomain(configFile, null, setup);
            // SlaveNode is a MarshalByRefObject, so this is a proxy and every call runs inside the
            // slave domain.
            Node = (SlaveNode)_Domain.CreateInstanceAndUnwrap(typeof(SlaveNode).Assembly.FullName, typeof(SlaveNode).FullName);
        }

        /// <summary>The node's entry point.</summary>
        public SlaveNode Node { get; private set; }

        /// <summary>Unloads the node.</summary>
        public void Dispose()
        {
            // Unloading drops the domain's channel and singletons, so each SlaveDomain is a new
            // node.
            AppDomain.Unload(_Domain);
        }
    }

    /// <summary>
    /// What a Navsuite part on the slave node calls.
    /// </summary>
    public class SlaveNode : MarshalByRefObject
    {
        /// <summary>Registers the node's client channel.</summary>
        public SlaveNode()
        {
            // A client channel only: the node reaches the master but listens on no port.
            ChannelServices.RegisterChannel(new TcpClientChannel(), false);
        }

        /// <summary>Whether the node takes itself for the master.</summary>
        public bool IsMaster
        {
            get { return NodeConfigHelper.Instance.IsMaster; }
        }

        /// <summary>Runs a static method of the tests in this node.</summary>
        public string[] Run(Type type, string method)
        {
            // The method must be public, static and parameterless, and must return a string array.
            return (string[])type.GetMethod(method).Invoke(null, null);
        }

        /// <summary>Runs the command through the radar server facade.</summary>
        public object Execute(ICommand command)
        {
            // The command crosses into this domain by serialization, so every command passed here
            // must be [Serializable].
            return RadarServerFacade.ExecuteCommand(command);
        }
    }

    /// <summary>Returns the name of the thread that runs it.</summary>
    [Serializable]
    public class ThreadNameCommand : ICommand
    {
        /// <summary>Returns the thread's name.</summary>
        public object Execute()
        {
            return System.Threading.Thread.CurrentThread.Name;
        }
    }

    /// <summary>Throws a serializable or a non-serializable exception.</summary>
    [Serializable]
    public class ThrowingCommand : ICommand
    {
        private readonly bool _Serializable;

        /// <summary>Creates the command.</summary>
        public ThrowingCommand(bool serializable)
        {
            _Serializable = serializable;
        }

        /// <summary>Throws.</summary>
        public object Execute()
        {
            if (_Serializable)
            {
                throw new InvalidOperationException("radar busy");
            }
            // This exception is not marked [Serializable], so it cannot cross a domain or remoting
            // boundary as it is.
            throw new UnserializableException();
        }
    }

    /// <summary>An exception that cannot cross remoting.</summary>
    public class UnserializableException : Exception
    {
        /// <summary>Creates the exception.</summary>
        public UnserializableException()
            : base("not for the wire")
        {
        }
    }
}
