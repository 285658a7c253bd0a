using System;
using Torrimex.Navsuite.CommandQueue;

namespace Torrimex.Navsuite.RadarCommands
{
    /// <summary>
    /// Serializable so the command can cross a remoting boundary before it reaches a command queue.
    /// </summary>
    [Serializable]
    public class RemoveTargetCommand : ICommand
    {
        private int _ID;

        public Object Execute()
        {
            RadarServer.NRadarServer.Instance.RemoveTarget(_ID);
            return null;
        }

        /// <summary>
        /// Remove target on the server list.
        /// </summary>
        /// <param name="id">server id</param>
        public RemoveTargetCommand(int id)
            : base()
        {
            _ID = id;
        }
    }
}
