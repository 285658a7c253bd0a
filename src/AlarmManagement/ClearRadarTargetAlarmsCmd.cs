using System;
using Torrimex.Navsuite.CommandQueue;

namespace Torrimex.Navsuite.AlarmManagement
{
    /// <summary>
    /// Clears every alarm of a radar target on the master.
    /// </summary>
    [Serializable]
    public class ClearRadarTargetAlarmsCmd : ICommand
    {
        private string _Key;

        /// <summary>
        /// Creates the command.
        /// </summary>
        public ClearRadarTargetAlarmsCmd(string key)
        {
            _Key = key;
        }

        /// <summary>
        /// Executes the command on the alarm manager.
        /// </summary>
        public object Execute()
        {
            AlarmManager.Instance.ClearRadarTargetAlarms(_Key);
            return null;
        }
    }
}
