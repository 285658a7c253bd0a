/*
 * Routes each ICommand either to the local RadarServerSingleton, when this node is configured as
 * master, or through a cached remoting proxy to the RadarServer on the master node named by
 * NodeConfigHelper. The ExecuteCommand overloads rethrow failures, while the TryExecuteCommand
 * overloads hand them back through an out parameter; all of them end in TryOnceExecuteCommand,
 * which is retried once after the proxy is invalidated if it throws. Remote calls run through an
 * asynchronous delegate so they can be abandoned after a timeout. Socket errors, remoting errors
 * and timeouts record the failure time in NodeStatusRegister, drop the proxy and become a
 * MasterStatusException. The proxy and the master name it was built for are shared static state
 * guarded by NodeConfigHelper.SyncRoot.
 */
using System;
using System.Runtime.Remoting;

using Torrimex.Navsuite.CommandQueue;
using Torrimex.Navsuite.ServerStatusTracking;
using Torrimex.Navsuite.EventMediatorPublishableEvents;
using Torrimex.Navsuite.Common;
using Torrimex.Navsuite.TraceLoggingFilters;

namespace Torrimex.Navsuite.RadarServer
{
	/// <summary>
	/// This class is used by RadarServerApplication to contact the
	/// RadarServer object that is instantiated in the Master node. 
	/// </summary>
	public class RadarServerFacade
	{
		/// <summary>
		/// Used by every overload that takes no timeout, so those callers wait up to a day for a
		/// remote reply.
		/// </summary>
		private static readonly TimeSpan _DefaultTimeout = TimeSpan.FromDays(1);
        
		private static RadarServerSingleton _RadarServerSingleton;
		/// <summary>
		/// Holds the master name that the cached proxy was created for; it is compared on each
		/// proxy access, so a change of master forces a new proxy.
		/// </summary>
		private static string _CurrentMasterNode;

		private static NodeStatusRegister _NodeStatusRegister = NodeStatusRegister.Instance;
		private static NodeConfigHelper _NodeConfigHelper = NodeConfigHelper.Instance;

		private static RadarServer _RadarServer;

		private static ExecuteCommandDelegateWithOutException _ExecuteCommandDelegate;

		static RadarServerFacade()
		{
			_RadarServerSingleton = RadarServerSingleton.Instance;
			_CurrentMasterNode = _NodeConfigHelper.MasterNode;

			// Wrapping InternalExecute in a delegate lets the remote call run with BeginInvoke and
			// be waited on with a timeout.
			_ExecuteCommandDelegate = new ExecuteCommandDelegateWithOutException( InternalExecute );
		}

		public static string GetRadarServerUrl(string serverName)
		{
			return String.Format("tcp://{0}:{1}/{2}",serverName,AppSettingsHelper.ServerPort, RadarServer.ObjectUri);
		}

		private static RadarServer RadarServer
		{
			get
			{
				lock( _NodeConfigHelper.SyncRoot )
				{
					string currentMasterNode = _NodeConfigHelper.MasterNode;

					// A new proxy is built when there is none yet, after InvalidateProxy cleared
					// it, or when the configured master has changed.
					if( _RadarServer == null || _CurrentMasterNode != currentMasterNode)
					{
						string objURL = GetRadarServerUrl(currentMasterNode);

						Exception exceptionThrown = null;
						try
						{
							// Activator.GetObject only creates a proxy, so the DoNothingCommand
							// call below is what actually probes the connection.
							_RadarServer = Activator.GetObject( typeof( RadarServer ), objURL) as RadarServer;

							//Check the connection - expect to get an exception if the server is down
							_RadarServer.TryExecuteCommand( new DoNothingCommand(), out exceptionThrown );
						}
						catch (Exception e)
						{
							exceptionThrown = e;
						}

						if( ( _RadarServer == null || exceptionThrown != null) &&
						TraceLogFilters.Comms.TraceSwitch.Level == System.Diagnostics.TraceLevel.Verbose)
						{
							// Only provide feedback if the trace switch is set.
							TraceLogFilters.Comms.WriteLine(
							"Cannot activate object (RadarServer) {0}{1}{2}", objURL, Environment.NewLine, exceptionThrown);
						}

						// This is set even when the probe failed, so the same proxy is reused
						// until InvalidateProxy clears it.
						_CurrentMasterNode = currentMasterNode;
					}

					return _RadarServer;
				}
			}
		}

		public static void RefreshProxy()
		{
			// Reading the property is the entire effect, because the getter reconnects when
			// needed.
			RadarServer proxyObject = RadarServer;
		}

		public static void InvalidateProxy()
		{
			lock( _NodeConfigHelper.SyncRoot )
			{
				//reset the proxy object so we negotiate it again next time we execute a command
				_RadarServer = null;
			}
		}

		public static object ExecuteCommand(ICommand command )
		{
			return ExecuteCommand(command, _DefaultTimeout, false);
		}
		
		public static object ExecuteCommand(ICommand command, bool ignoreMasterStatus)
		{
			return ExecuteCommand(command, _DefaultTimeout, ignoreMasterStatus);
		}
		
		public static object TryExecuteCommand(ICommand command, out Exception exceptionThrown)
		{
				return TryExecuteCommand(command, _DefaultTimeout, false, out exceptionThrown);
		}
		

		public static object TryExecuteCommand(ICommand command, bool ignoreMasterStatus, out Exception exceptionThrown)
		{
			return TryExecuteCommand(command, _DefaultTimeout, ignoreMasterStatus, out exceptionThrown);
		}

		public static object ExecuteCommand(ICommand command, TimeSpan timeout, bool ignoreMasterStatus)
		{
			Exception exceptionThrown;
			object result = TryExecuteCommand( command, timeout, ignoreMasterStatus, out exceptionThrown );

			if( exceptionThrown != null )
			{
				// When this setting is false, a MasterStatusException is swallowed and the caller
				// gets the result, which is null on those paths.
				if( AppSettingsHelper.RaiseMasterStatusExceptions == true )
				{
					throw exceptionThrown;
				}
				else
				{
					//Even if we wish to swallow Master status exceptions, throw any other exception
					if( !( exceptionThrown is Torrimex.Navsuite.ServerStatusTracking.MasterStatusException) )
					{
						throw exceptionThrown;
					}
				}
			}

			return result;
		}

		public static object TryExecuteCommand(ICommand command, TimeSpan timeout, bool ignoreMasterStatus, out Exception exceptionThrown)
		{
			try
			{
				return TryOnceExecuteCommand(command, timeout, ignoreMasterStatus, out exceptionThrown);
			}
			catch
			{
				// One retry with a fresh proxy is made; if that attempt also throws, the exception
				// reaches the caller.
				InvalidateProxy();
				return TryOnceExecuteCommand(command, timeout, ignoreMasterStatus, out exceptionThrown);
			}
		}

		private static object TryOnceExecuteCommand(ICommand command, TimeSpan timeout, bool ignoreMasterStatus, out Exception exceptionThrown)
		{
			exceptionThrown = null;

			MasterStatusFlags lastMasterStatusFlags = _NodeStatusRegister.LastMasterStatusChangedEventArgs.MasterStatusFlags;

			// Execute locally if we are the master and the master status is known (or ignored)
			if( ignoreMasterStatus || !MasterStatusHelper.IsMasterStatusIndeterminate(lastMasterStatusFlags) )
			{
				// Local execution needs both a known or ignored master status and this node
				// configured as master; otherwise the command takes the remote path.
				if(_NodeConfigHelper.IsMaster)
				{
					return _RadarServerSingleton.ExecuteCommand( command );
				}
			}

			if( !ignoreMasterStatus && !MasterStatusHelper.IsOnline(lastMasterStatusFlags) )
			{  
				// we know the system is offline so don't bother trying to connect - just throw an exception.
				
				InvalidateProxy();

				// The command is not attempted; the exception is built from the last known status
				// flags.
				exceptionThrown = new MasterStatusException( lastMasterStatusFlags );
				return null;
			}

			// We are the slave, execute the command remotely, catch exceptions that indicate master unavailable
			IAsyncResult result = _ExecuteCommandDelegate.BeginInvoke( command, out exceptionThrown, null, null );

			// If the call is still running after the timeout, it is reported as a server error and
			// null is returned.
			if( !result.CompletedSynchronously && !result.AsyncWaitHandle.WaitOne( timeout, false ) )
			{
				HandleServerError( ref exceptionThrown );

				new AsyncCallCleanup( _ExecuteCommandDelegate, result );
				
				return null;
			}

			// Returns InternalExecute's result along with its out exception.
			return _ExecuteCommandDelegate.EndInvoke( out exceptionThrown, result );
		}
		
		public static object InternalExecute( ICommand command, out Exception exceptionThrown )
		{
			exceptionThrown = null;

			object result;
			try
			{
				// Going through the RadarServer property may create and probe a proxy under the
				// configuration lock.
				result = RadarServer.TryExecuteCommand( command, out exceptionThrown );
			}
			catch( Exception e )
			{
				result = null;
				exceptionThrown = e;
			}

			// Only socket and remoting failures count as the master being unavailable; other
			// exceptions, such as those from the command itself, are passed back unchanged.
			if( exceptionThrown != null && ( exceptionThrown is System.Net.Sockets.SocketException || exceptionThrown is RemotingException ) )
			{
				HandleServerError( ref exceptionThrown );
			}

			return result;
		}

		private static void HandleServerError(ref Exception exceptionThrown )
		{
			NodeStatusRegister nodeStatusRegister = NodeStatusRegister.Instance;
			MasterStatusChangedEventArgs lastMasterStatusChangedEventArgs;
			
			lock( nodeStatusRegister.SyncRoot )
			{
				// The failure time is written and the status snapshot is read under the register's
				// own lock, so both describe the same moment.
				nodeStatusRegister.TimeLastCallToMasterFailed = DateTime.Now;
				lastMasterStatusChangedEventArgs = nodeStatusRegister.LastMasterStatusChangedEventArgs;
			}
			
			InvalidateProxy();
			
			// The original exception is replaced, so the caller only sees a MasterStatusException.
			exceptionThrown = new MasterStatusException( lastMasterStatusChangedEventArgs );
		}
	}
}
