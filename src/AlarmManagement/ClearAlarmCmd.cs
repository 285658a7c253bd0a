using System;
using Torrimex.Navsuite.CommandQueue;

namespace Torrimex.Navsuite.AlarmManagement
{
    /// <summary>
    /// Clears an alarm on the master.
    /// </summary>
    [Serializable]
    public class ClearAlarmCmd : ICommand
    {
        private string _ID;

        /// <summary>
        /// Creates the command.
        /// </summary>
        public ClearAlarmCmd(string id)
        {
            _ID = id;
        }

        /// <summary>
        /// Executes the command on the alarm manager.
        /// </summary>
        public object Execute()
        {
            AlarmManager.Instance.ClearAlarm(_ID);
            return null;
        }
    }
}
