/*
 * Turns raw target datagrams into two typed events by overriding NetState's receive hook. Each
 * datagram's first two bytes form a message-type code and the remaining bytes form the payload. A
 * matching code raises either the alarm-setup event or the tracked-target-display event with that
 * payload. Unknown codes are dropped. The parameterless constructor wires in UDPTargetReceiver as
 * the receiver type.
 */
using System;
using Torrimex.Navsuite.Logging;
using Torrimex.Toolkit.ExceptionManagement;
using System.Runtime.Remoting.Lifetime;
using Torrimex.Toolkit.DisposableBase;
using System.Runtime.Remoting;

namespace Torrimex.Navsuite.RadarNetwork.Target
{
    public class TargetState : NetState
    {
        public delegate void AlarmSetupDataChangedHandler(object sender, byte[] e);
        public event AlarmSetupDataChangedHandler AlarmSetupDataChangedEvent;
        public delegate void TrackedTargetDisplayDataChangedHandler(object sender, byte[] e);
        public event TrackedTargetDisplayDataChangedHandler TrackedTargetDisplayDataChangedEvent;

        private const int _ALARMSETUP = 0xD401;
        private const int _TRACKEDTARGETDISPLAY = 0xD402;

        private void GetAlarmSetupData(byte[] data)
        {
            if (AlarmSetupDataChangedEvent != null)
            {
                AlarmSetupDataChangedEvent(this, data);
            }
        }

        private void GetTrackedTargetDisplayData(byte[] data)
        {
            if (TrackedTargetDisplayDataChangedEvent != null)
            {
                TrackedTargetDisplayDataChangedEvent(this, data);
            }
        }


        protected override void OnReceivedDataEvent(object sender, byte[] e)
        {
            // Fewer than two bytes cannot hold a type code, so the else branch throws. A datagram
            // of exactly two bytes leaves data null, and the handlers are then raised with null.
            if (e.Length > 1)
            {
                byte[] dataMsgType = new byte[2];
                Buffer.BlockCopy(e, 0, dataMsgType, 0, 2);
                byte[] data = null;
                if (e.Length > 2)
                    data = new byte[e.Length - 2];
                if (data != null)
                    Buffer.BlockCopy(e, 2, data, 0, e.Length - 2);
                // BitConverter reads in machine byte order, and the mask turns the signed short
                // into 0..65535. For example, bytes 0x01 0xD4 on a little-endian machine give
                // short -11263, masked to 0xD401, which selects the alarm-setup case.
                int msgType = BitConverter.ToInt16(dataMsgType, 0) & 0xFFFF;
                switch (msgType)
                {
                    case _ALARMSETUP:
                        GetAlarmSetupData(data);
                        break;
                    case _TRACKEDTARGETDISPLAY:
                        GetTrackedTargetDisplayData(data);
                        break;
                    // Unrecognised codes raise no event and throw nothing.
                    default:
                        break;
                }
            }
            else
            {
                throw new ArgumentException("Target State Data is not valid.");
            }
        }

        public TargetState(Type typeReceiver)
            : base(typeReceiver)
        {
        }

        public TargetState()
            : base(typeof(UDPTargetReceiver))
        {
        }
    }
}
