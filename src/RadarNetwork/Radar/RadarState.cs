/*
 * Decodes packets arriving from the radar server and fans them out to one event per state command.
 * Construction hands a receiver type to NetState, which defaults to UDPRadarReceiver. Received
 * bytes reach OnReceivedDataEvent, which lets the base class run first, then splits each packet
 * into a two-byte command and a payload and calls the matching Get...Data method. Each of those
 * methods raises its own event, with this object as sender and the payload as argument.
 * Subscriptions go through synchronized accessors, so adding and removing handlers is serialized
 * on the instance.
 */
using System;

namespace Torrimex.Navsuite.RadarNetwork.Radar
{
	public class RadarState : NetState
	{

		#region Constructor

		/// <summary>
		/// Constructor for RadarState
		/// </summary>
		/// <param name="typeReceiver">receive object</param>
		public RadarState(Type typeReceiver)
			: base(typeReceiver)
		{
		}

		/// <summary>
		/// Uses UDPRadarReceiver as the receive object when no type is supplied.
		/// </summary>
		public RadarState()
			: base(typeof(UDPRadarReceiver))
		{
		}

		#endregion Constructor

		#region Viarable

		// Events
		public delegate void ModeChangedHandler(object sender, byte[] e);
		public delegate void SetupChangedHandler(object sender, byte[] e);
		public delegate void PropertiesChangedHandler(object sender, byte[] e);
		public delegate void DiagnosticsChangedHandler(object sender, byte[] e);
		public delegate void ConfigChangedHandler(object sender, byte[] e);
		public delegate void MeasurementDiagnChangedHandler(object sender, byte[] e);
		public delegate void AdvancedSetupChangedHandler(object sender, byte[] e);
		public delegate void RadarAlarmSetupChangedHandler(object sender, byte[] e);

		// Structure commands to access data
		private const int _STATEMODE = 50177;
		private const int _STATESETUP = 50178;
		private const int _STATEPROP = 50179;
		private const int _STATECONFIG = 50180;
		private const int _STATEDIAG = 50181;
		private const int _STATEMEASUMENTDIAGN = 50182;
		private const int _STATEADVANCEDSETUP = 50183;
		private const int _STATERADARALARM = 50688;

		// For event
		ModeChangedHandler ModeChangedList;
		SetupChangedHandler SetupChangedList;
		PropertiesChangedHandler PropertiesChangedList;
		DiagnosticsChangedHandler DiagnosticsChangedList;
		ConfigChangedHandler ConfigChangedList;
		MeasurementDiagnChangedHandler MeasurementDiagnChangedList;
		AdvancedSetupChangedHandler AdvancedSetupChangedList;
		RadarAlarmSetupChangedHandler RadarAlarmSetupChangedList;

		#endregion

		#region Event

		/// <summary>
		/// MethodImpl Synchronized on an instance accessor locks the object itself, so concurrent
		/// add and remove calls on this event and the ones below are serialized and cannot lose a
		/// handler.
		/// </summary>
		public event ModeChangedHandler ModeChangedEvent
		{
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add { ModeChangedList += value; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove { ModeChangedList -= value; }
		}

		public event SetupChangedHandler SetupChangedEvent
		{
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add { SetupChangedList += value; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove { SetupChangedList -= value; }
		}

		public event PropertiesChangedHandler PropertiesChangedEvent
		{
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add { PropertiesChangedList += value; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove { PropertiesChangedList -= value; }
		}

		public event DiagnosticsChangedHandler DiagnosticsChangedEvent
		{
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add { DiagnosticsChangedList += value; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove { DiagnosticsChangedList -= value; }
		}


		public event ConfigChangedHandler ConfigChangedEvent
		{
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add { ConfigChangedList += value; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove { ConfigChangedList -= value; }
		}


		public event MeasurementDiagnChangedHandler MeasurementDiagnChangedEvent
		{
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add { MeasurementDiagnChangedList += value; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove { MeasurementDiagnChangedList -= value; }
		}
		public event AdvancedSetupChangedHandler AdvancedSetupChangedEvent
		{
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add { AdvancedSetupChangedList += value; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove { AdvancedSetupChangedList -= value; }
		}
		public event RadarAlarmSetupChangedHandler RadarAlarmSetupChangedEvent
		{
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add { RadarAlarmSetupChangedList += value; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove { RadarAlarmSetupChangedList -= value; }
		}

		#endregion

		#region Private Method

		/// <summary>
		/// Copies the delegate to a local before the null test, so a handler removed on another
		/// thread between the test and the call cannot cause a null invocation; every Get...Data
		/// method below follows the same pattern.
		/// </summary>
		private void GetModeData(byte[] data)
		{
			// call event
			ModeChangedHandler handler = ModeChangedList;
			if (handler != null)
				handler(this, data);
		}

		private void GetSetupData(byte[] data)
		{
			// call event
			SetupChangedHandler handler = SetupChangedList;
			if (handler != null)
				handler(this, data);
		}

		private void GetPropertiesData(byte[] data)
		{
			// call event
			PropertiesChangedHandler handler = PropertiesChangedList;
			if (handler != null)
				handler(this, data);
		}

		private void GetDiagnosticsData(byte[] data)
		{
			// call event
			DiagnosticsChangedHandler handler = DiagnosticsChangedList;
			if (handler != null)
				handler(this, data);
		}

		private void GetConfigData(byte[] data)
		{
			// call event
			ConfigChangedHandler handler = ConfigChangedList;
			if (handler != null)
				handler(this, data);
		}

		private void GetMeasurementDiagnData(byte[] data)
		{
			// call event
			MeasurementDiagnChangedHandler handler = MeasurementDiagnChangedList;
			if (handler != null)
				handler(this, data);
		}
		private void GetAdvancedSetupData(byte[] data)
		{
			// call event
			AdvancedSetupChangedHandler handler = AdvancedSetupChangedList;
			if (handler != null)
				handler(this, data);
		}

		private void GetRadarAlarmSetupData(byte[] data)
		{
			// call event
			RadarAlarmSetupChangedHandler handler = RadarAlarmSetupChangedList;
			if (handler != null)
				handler(this, data);
		}
		#endregion
		#region Protected Method

		/// <summary>
		/// parse data
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected override void OnReceivedDataEvent(object sender, byte[] e)
		{
			// The base handler runs before any validation, so it also sees packets that are
			// rejected below.
			base.OnReceivedDataEvent(sender, e);
			// Packets of zero or one byte fall to the else branch with "No Data"; exactly two
			// bytes, a command with no payload, leaves data null and throws "not valid" instead.
			if (e.Length > 1)
			{
				// seve data
				byte[] data = (e.Length > 2) ? new byte[e.Length - 2] : null;

				if (data == null)
					throw new ArgumentException("Data from Radar Server is not valid");

				// The payload is copied into a fresh array, so all handlers for one packet share
				// that array, separate from the received buffer.
				Buffer.BlockCopy(e, 2, data, 0, (e.Length - 2));
				// the command
				int command = (BitConverter.ToInt16(e, 0) & 0xFFFF);
				// call method
				switch (command)
				{
					// The command comes from BitConverter.ToInt16 masked with 0xFFFF, which maps
					// the signed header to 0 to 65535. For example, bytes 0x01, 0xC4 on a
					// little-endian host read as -15359 and mask to 50177, which selects this
					// case.
					case _STATEMODE:
						this.GetModeData(data);
						break;
					case _STATESETUP:
						this.GetSetupData(data);
						break;
					case _STATEPROP:
						this.GetPropertiesData(data);
						break;
					case _STATECONFIG:
						this.GetConfigData(data);
						break;
					case _STATEDIAG:
						this.GetDiagnosticsData(data);
						break;
					case _STATEMEASUMENTDIAGN:
						this.GetMeasurementDiagnData(data);
						break;
					case _STATEADVANCEDSETUP:
						this.GetAdvancedSetupData(data);
						break;
					case _STATERADARALARM:
						this.GetRadarAlarmSetupData(data);
						break;
					// Packets with an unknown command are dropped without an event or an error.
					default:
						break;
				}
			}
			else
			{
				throw new ArgumentException("No Data from Radar Server.");
			}
		}

		#endregion
	}
}
