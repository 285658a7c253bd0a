using System;
using System.Runtime.Remoting;
using System.Reflection;

using Torrimex.Navsuite.Logging;
using Torrimex.Navsuite.Common;
using Torrimex.Navsuite.CommandQueue;
using Torrimex.Navsuite.ServerStatusTracking;
using Torrimex.Navsuite.SingletonManagement;

namespace Torrimex.Navsuite.RadarServer
{
	/// <summary>
	/// The purpose of this class is to call the remoting methods on the master node.
	/// </summary>
	public class RadarServer : MarshalByRefObject
	{
		/// <summary>
		/// The registry is marked Instantiating before the constructor runs and Created after it,
		/// so RadarServerSingleton.Instance is resolved inside that window.
		/// </summary>
		static RadarServer()
		{
			SingletonRegistry.SetInstantiationState( MethodInfo.GetCurrentMethod().DeclaringType, InstantiationState.Instantiating );
			_Instance = new RadarServer();
			SingletonRegistry.SetInstantiationState( MethodInfo.GetCurrentMethod().DeclaringType, InstantiationState.Created );
		}

		private static RadarServer _Instance;

		public static RadarServer Instance{ [System.Diagnostics.DebuggerStepThrough] get{ return _Instance; } }

		private static ObjRef _RemotingServerObjRef;
		public const string ObjectUri = "RadarServer.rem";
		
		public static void Start()
		{
			// Share with the external world using Singleton mode
			_RemotingServerObjRef = RemotingServices.Marshal( Instance, ObjectUri );
			
			try
			{	  
				// Connects back to this process's own URL on localhost and sends a
				// DoNothingCommand to exercise the remoting channel once. Any failure, including a
				// null proxy from the cast, is swallowed so Start never throws here.
				RadarServer radarServer = Activator.GetObject( typeof( RadarServer ), RadarServerFacade.GetRadarServerUrl("localhost")) as RadarServer;
				          
				//Check the connection - expect to get an exception if the server is down
				Exception exceptionThrown;
				radarServer.TryExecuteCommand( new DoNothingCommand(), out exceptionThrown );
			}
			catch
			{
			}
		}
		
		public static void Stop()
		{
		}

		/// <summary>
		/// A null lease never expires, so the marshalled instance stays reachable for remote
		/// callers for the life of the process.
		/// </summary>
		public override object InitializeLifetimeService()
		{
			return null;
		}

		private RadarServerSingleton _RadarServerSingleton;

		private RadarServer()
		{
			_RadarServerSingleton = RadarServerSingleton.Instance;
		}
		/// <summary>
		/// Executes the command on the radar server singleton
		/// </summary>
		/// <param name="command"></param>
		/// <param name="exceptionThrown"></param>
		/// <returns></returns>
		public object TryExecuteCommand( ICommand command, out Exception exceptionThrown )
		{
			// The purpose of RadarServerFacade is to determine on which server (master or slave) to execute
			// the command. If the execution of the command must happen remotely then TryExecuteCommand is
			// called on this remoted object; otherwise the relevant singleton is called directly.

			return _RadarServerSingleton.TryExecuteCommand( command, out exceptionThrown );
		}
	}
}
