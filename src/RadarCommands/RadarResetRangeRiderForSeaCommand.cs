using System;
using Torrimex.Navsuite.CommandQueue;

namespace Torrimex.Navsuite.RadarCommands
{
    [Serializable]
    public class RadarResetRangeRiderForSeaCommand : ICommand
    {
        private byte _ModeToSet;
        public Object Execute()
        {
            RadarServer.NRadarServer.Instance.ResetRangeRiderModeForSea(_ModeToSet);
            return null;
        }

        /// <summary>
        /// Reset Range Rider Setting for Sea.
        /// To reset the Range Rider Setting for Sea, retrieve the value for
        /// Sea from the Cache, and loop through the cache From the Regular
        /// TimeDelay to RangeRiderSeaTimeDelay.
        /// Set the Range for that value Back to the Range it was Set For.
        /// When RangeRider is Reset, the Time Delay Settings are Set Back to 
        /// The Last Set Values.
        /// </summary>
        /// <param name="modeToSet"></param>
        public RadarResetRangeRiderForSeaCommand(byte modeToSet)
            : base()
        {
            _ModeToSet = modeToSet;
        }
     }
}
