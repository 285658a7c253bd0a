using System;
using Torrimex.Navsuite.CommandQueue;

namespace Torrimex.Navsuite.AlarmManagement
{
    /// <summary>
    /// Raises an alarm on the master.
    /// </summary>
    [Serializable]
    public class RaiseAlarmCmd : ICommand
    {
        private string _ID;
        private string[] _Values;

        /// <summary>
        /// Creates the command.
        /// </summary>
        public RaiseAlarmCmd(string id, params string[] values)
        {
            _ID = id;
            _Values = values;
        }

        /// <summary>
        /// Executes the command on the alarm manager.
        /// </summary>
        public object Execute()
        {
            AlarmManager.Instance.RaiseAlarm(_ID, _Values);
            return null;
        }
    }
}
