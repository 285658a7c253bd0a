/*
 * Collects events published through the event mediator so tests can wait for them. The single
 * instance subscribes itself when it is created, and each attributed handler turns its event into
 * a name plus the values tests compare on, appended to one list under the list's lock. A test
 * reads Mark before acting, then passes that mark to WaitFor or WaitForAlarm. These scan only the
 * entries added since, and sleep on the list's monitor until Record pulses it or the time runs
 * out.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Torrimex.Navsuite.Alarm.Common;
using Torrimex.Navsuite.EventMediator;
using Torrimex.Navsuite.EventMediatorInterface;
using Torrimex.Navsuite.EventMediatorPublishableEvents;

namespace Torrimex.Navsuite.RadarServer.Tests
{
    /// <summary>
    /// Records the published events that the tests look at, as the other Navsuite parts receive them.
    /// </summary>
    public sealed class EventRecorder
    {
        /// <summary>The recorder, subscribed once for the test run.</summary>
        public static readonly EventRecorder Instance = new EventRecorder();

        /// <summary>
        /// Entries are only appended, never removed, so an index taken from Mark keeps pointing at
        /// the same place in the sequence.
        /// </summary>
        private readonly List<KeyValuePair<string, object[]>> _Events = new List<KeyValuePair<string, object[]>>();

        private EventRecorder()
        {
            // Called only from the private constructor, which runs once for Instance, so the
            // recorder is subscribed once.
            EventMediatorFacade.Subscribe(this);
        }

        /// <summary>The number of events so far; a mark for <see cref="WaitFor"/>.</summary>
        public int Mark
        {
            get { lock (_Events) { return _Events.Count; } }
        }

        /// <summary>Waits for an event from the mark on whose values start with the given ones; null when none came.</summary>
        public object[] WaitFor(int mark, string name, int seconds, params object[] values)
        {
            DateTime end = DateTime.UtcNow.AddSeconds(seconds);
            lock (_Events)
            {
                while (true)
                {
                    // Each wake-up rescans everything from the mark, so an event added during the
                    // wait is found whatever its position.
                    for (int i = mark; i < _Events.Count; i++)
                    {
                        if (_Events[i].Key == name && Matches(_Events[i].Value, values))
                        {
                            return _Events[i].Value;
                        }
                    }
                    TimeSpan left = end - DateTime.UtcNow;
                    if (left <= TimeSpan.Zero)
                    {
                        return null;
                    }
                    // Wait releases the lock so Record can add and pulse. The time left is
                    // recomputed on each pass, so the whole wait stays within the given seconds:
                    // after 3.2 s of a 5 s wait, at most 1.8 s more.
                    Monitor.Wait(_Events, left);
                }
            }
        }

        /// <summary>Waits for the alarm to change to the state from the mark on; null when it did not.</summary>
        public string[] WaitForAlarm(int mark, string alarmId, State state, int seconds)
        {
            // alarmId and state must equal the first two values recorded by OnAlarm, and index 2
            // is that event's alarmValues array.
            object[] alarm = WaitFor(mark, "Alarm", seconds, alarmId, state);
            return alarm == null ? null : (string[])alarm[2];
        }

        private static bool Matches(object[] recorded, object[] values)
        {
            // Compares only the first values.Length entries, so empty values match any event of
            // the name; values must not be longer than the recorded array.
            for (int i = 0; i < values.Length; i++)
            {
                if (!Equals(recorded[i], values[i]))
                {
                    return false;
                }
            }
            return true;
        }

        private void Record(string name, params object[] values)
        {
            lock (_Events)
            {
                _Events.Add(new KeyValuePair<string, object[]>(name, values));
                // PulseAll wakes every waiting WaitFor, and each one checks for its own name and
                // values.
                Monitor.PulseAll(_Events);
            }
        }

        [EventHandler(typeof(AlarmEventArgs))]
        private void OnAlarm(Guid alarmEventID, string alarmID, AttributeSetting majorVisualNotification, AttributeSetting minorVisualNotification,
            AttributeSetting clearsAfterTimeout, int timeOut, AlarmLevel alarmLevel, Audible audible, State state,
            string message, string[] alarmValues, string alarmUnits, AttributeSetting userSettable)
        {
            // Keeps only the id, the state and the values, in the order WaitForAlarm reads them.
            Record("Alarm", alarmID, state, alarmValues);
        }

        [EventHandler(typeof(RadarServerAvailableEventArgs))]
        private void OnAvailable(bool available)
        {
            Record("RadarServerAvailable", available);
        }

        [EventHandler(typeof(RadarMasterInitialized))]
        private void OnMasterInitialized(bool initialized)
        {
            Record("RadarMasterInitialized", initialized);
        }

        [EventHandler(typeof(RadarSetRangeRiderForGainEventArgs))]
        private void OnSetRangeRiderForGain(bool active)
        {
            Record("RadarSetRangeRiderForGain", active);
        }

        [EventHandler(typeof(RadarGainRangeRiderStatusEventArgs))]
        private void OnGainRangeRiderStatus(bool active)
        {
            Record("RadarGainRangeRiderStatus", active);
        }

        [EventHandler(typeof(RadarSeaRangeRiderStatusEventArgs))]
        private void OnSeaRangeRiderStatus(bool active)
        {
            Record("RadarSeaRangeRiderStatus", active);
        }

        [EventHandler(typeof(RadarGuardZoneOnOffChanged))]
        private void OnGuardZoneOnOff(int guardZone, string on)
        {
            Record("RadarGuardZoneOnOffChanged", guardZone, on);
        }
    }
}
