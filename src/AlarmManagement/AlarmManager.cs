using System;
using System.Collections.Generic;
using Torrimex.Navsuite.Alarm.Common;
using Torrimex.Navsuite.EventMediator;
using Torrimex.Navsuite.EventMediatorPublishableEvents;

namespace Torrimex.Navsuite.AlarmManagement
{
    /// <summary>
    /// Keeps the active alarms and publishes an <see cref="AlarmEventArgs"/> for each change of state.
    /// A dynamic alarm is raised once for each key (e.g. each radar target).
    /// </summary>
    public class AlarmManager
    {
        private static readonly AlarmManager _Instance = new AlarmManager();

        private readonly Dictionary<string, string[]> _ActiveAlarms = new Dictionary<string, string[]>();

        private readonly Dictionary<string, List<string>> _ActiveDynamicAlarms = new Dictionary<string, List<string>>();

        private AlarmManager()
        {
        }

        /// <summary>
        /// The single instance.
        /// </summary>
        public static AlarmManager Instance
        {
            get { return _Instance; }
        }

        /// <summary>
        /// Raises the alarm with its values, unless it is already raised.
        /// </summary>
        public void RaiseAlarm(string id, params string[] values)
        {
            lock (_ActiveAlarms)
            {
                if (_ActiveAlarms.ContainsKey(id))
                {
                    return;
                }
                _ActiveAlarms.Add(id, values);
            }
            PublishState(id, State.Raised, values);
        }

        /// <summary>
        /// Clears the alarm, if it is raised.
        /// </summary>
        public void ClearAlarm(string id)
        {
            string[] values;
            lock (_ActiveAlarms)
            {
                if (!_ActiveAlarms.TryGetValue(id, out values))
                {
                    return;
                }
                _ActiveAlarms.Remove(id);
            }
            PublishState(id, State.Cleared, values);
        }

        /// <summary>
        /// Raises the alarm for the key with its value, unless it is already raised for it.
        /// </summary>
        public void RaiseDynamicAlarm(string id, int key, string value)
        {
            string keyText = key.ToString();
            lock (_ActiveAlarms)
            {
                List<string> keys;
                if (!_ActiveDynamicAlarms.TryGetValue(id, out keys))
                {
                    keys = new List<string>();
                    _ActiveDynamicAlarms.Add(id, keys);
                }
                if (keys.Contains(keyText))
                {
                    return;
                }
                keys.Add(keyText);
            }
            PublishState(id, State.Raised, new string[] { value });
        }

        /// <summary>
        /// Clears the alarm for the key, if it is raised for it.
        /// </summary>
        public void ClearDynamicAlarm(string id, string key)
        {
            lock (_ActiveAlarms)
            {
                List<string> keys;
                if (!_ActiveDynamicAlarms.TryGetValue(id, out keys) || !keys.Remove(key))
                {
                    return;
                }
            }
            PublishState(id, State.Cleared, new string[] { key });
        }

        /// <summary>
        /// Clears every dynamic alarm of the radar target with the key.
        /// </summary>
        public void ClearRadarTargetAlarms(string key)
        {
            List<string> ids = new List<string>();
            lock (_ActiveAlarms)
            {
                ids.AddRange(_ActiveDynamicAlarms.Keys);
            }
            foreach (string id in ids)
            {
                ClearDynamicAlarm(id, key);
            }
        }

        private static void PublishState(string id, State state, string[] values)
        {
            EventMediatorFacade.Publish(new AlarmEventArgs(Guid.NewGuid(), id, AttributeSetting.On, AttributeSetting.On,
                AttributeSetting.Off, 0, AlarmLevel.Alarm, Audible.Sounding, state, id, values, string.Empty, AttributeSetting.Off));
        }
    }
}
