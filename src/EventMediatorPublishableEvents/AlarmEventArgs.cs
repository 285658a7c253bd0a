using System;
using Torrimex.Navsuite.Alarm.Common;

namespace Torrimex.Navsuite.EventMediatorPublishableEvents
{
    /// <summary>
    /// An alarm was raised or cleared.
    /// </summary>
    public class AlarmEventArgs : PublishableEventArgs
    {
        /// <summary>
        /// Creates the event from its handlers' arguments.
        /// </summary>
        public AlarmEventArgs(Guid alarmEventID, string alarmID, AttributeSetting majorVisualNotification, AttributeSetting minorVisualNotification, AttributeSetting clearsAfterTimeout, int timeOut, AlarmLevel alarmLevel, Audible audible, State state, string message, string[] alarmValues, string alarmUnits, AttributeSetting userSettable)
            : base(alarmEventID, alarmID, majorVisualNotification, minorVisualNotification, clearsAfterTimeout, timeOut, alarmLevel, audible, state, message, alarmValues, alarmUnits, userSettable)
        {
        }
    }
}
