using System;

using Torrimex.Navsuite.CommandQueue;

namespace Torrimex.Navsuite.RadarNetwork.Target
{
	/// <summary>
	/// Builds and sends target-tracking commands. Every payload field is a 4-byte int in the host
	/// byte order that BitConverter produces.
	/// </summary>
	public class TargetControl : NetControl
	{
		/// <summary>
		/// Sends our own speed and course.
		/// </summary>
		/// <param name="speedInMPSX10">Speed in meters per second times 10.</param>
		/// <param name="speedType">0 if ground reference, 1 if water reference</param>
		/// <param name="directionInDegX10">Bearing of movement in units of degrees times 10.  0-360° true north</param>
		/// <param name="directionType">0 for true, 1 for magnetic</param>
		public void DoSendCogSog(int speedInMPSX10, int speedType, int directionInDegX10, int directionType)
		{
			// Wire order is speedType, speed, directionType, direction, which is not the parameter
			// order. For example, 12.3 m/s heading 270° goes out as 123 and 2700.
			byte[] data = new byte[16];
			System.Buffer.BlockCopy( BitConverter.GetBytes(speedType),		0,	data, 0,  4);
			System.Buffer.BlockCopy( BitConverter.GetBytes(speedInMPSX10),	0,	data, 4,  4);
					
			System.Buffer.BlockCopy( BitConverter.GetBytes(directionType), 	0,	data, 8,  4);
			System.Buffer.BlockCopy( BitConverter.GetBytes(directionInDegX10),	0,	data, 12, 4);

			SendCommand(54017, data );
		}

		/// <summary>
		/// Acquire range and azimuth
		/// </summary>
		/// <param name="id">User defined identifier</param>
		/// <param name="range">Distance of object from us in meters</param>
		/// <param name="azimuth">Bearing of object from us in degs*10</param>
		/// <param name="trueMotion">True if reference movement</param>
		/// <param name="type">0 if ManualAcquired, 1 if GuardZoneAcquired</param>
		public void AquireTarget( int id, int range, int azimuth, bool trueMotion, int type )
		{
			// Wire order is id, type, range, azimuth, trueMotion. Type goes before range even
			// though it is the last parameter, and trueMotion is sent as 1 or 0.
			byte[] data = new byte[20];


			// int id;
			System.Buffer.BlockCopy( BitConverter.GetBytes(id), 0, data,  0, 4 );

			// int type;		ManualAcquired or GuardZoneAcquired
			System.Buffer.BlockCopy( BitConverter.GetBytes(type), 0, data,  4, 4 );

			// int range;	distance in meters
			System.Buffer.BlockCopy( BitConverter.GetBytes(range), 0, data,  8, 4 );

			// int azimuth;
			System.Buffer.BlockCopy( BitConverter.GetBytes(azimuth), 0, data, 12, 4 );

			// BOOL trueMotion;
			System.Buffer.BlockCopy( BitConverter.GetBytes(Convert.ToInt32(trueMotion)), 0, data, 16, 4 );

			// Not expecting a response
			SendCommand(53505, data);

		}

        
		/// <summary>
		/// Stops the given manual acquired target
		/// CallID 53506
		/// </summary>
		/// <param name="id"></param>
		public void CancelTarget(int id)
		{
			// int id;
			SendCommand(53506, BitConverter.GetBytes(id) );

		}

		/// <summary>
		/// Stops all manually acquired targets
		/// </summary>
		public void CancelAll()
		{
			// The command still carries a 4-byte payload.
			int id = 0;		// This int is ignored
			SendCommand(53507, BitConverter.GetBytes(id) );
		}


		/// <summary>
		/// set the distance to set off guard zone alarms
		/// 53520
		/// </summary>
		/// <param name="distance"></param>
		public void SetDangerZoneDistance(int distance)
		{
			SendCommand(53520, BitConverter.GetBytes(distance) );
		}


		/// <summary>
		/// set the time to CPA to set off guard zone alarms
		/// 53521
		/// </summary>
		public void SetDangerZoneTime(int sec)
		{
			SendCommand(53521, BitConverter.GetBytes(sec) );
		}


		/// <summary>
		/// Requests the time period for the predicted velocity vector to be displayed on PPI.
		/// 53536
		/// </summary>
		/// <param name="sec"></param>
		public void SetVectorLength(int sec)
		{
			SendCommand(53536, BitConverter.GetBytes(sec) );
		}

		
		/// <summary>
		/// Requests the time period for the historical positions to be displayed on PPI.
		/// 53537
		/// </summary>
		/// <param name="sec"></param>
		public void SetHistoryLength(int sec)
		{
			SendCommand(53537, BitConverter.GetBytes(sec) );
		}

		// Data requests

		public void QueryAllTargets()
		{
			// Queries carry no payload, so null is passed as the data.
			SendCommand(53762, null);
		}
		public void QueryAlarmSetup()
		{
			SendCommand(53763, null);
		}
		public void QueryDisplaySetup()
		{
			SendCommand(53764, null);
		}
		
		public TargetControl( Type typeSender )
			:
			base( typeSender )
		{
		}

		/// <summary>
		/// Defaults to the UDPTargetCommander sender type.
		/// </summary>
		public TargetControl()
			:
			this( typeof(UDPTargetCommander) )
		{
		}
	}
}
