using System;
using Torrimex.Navsuite.CommandQueue;

namespace Torrimex.Navsuite.RadarCommands
{
    [Serializable]
    public class RadarResetRangeRiderForGainCommand : ICommand
    {
        private byte _ModeToSet;
        public Object Execute()
        {
            RadarServer.NRadarServer.Instance.ResetRangeRiderModeForGain(_ModeToSet);
            return null;
        }

        /// <summary>
        /// Reset Range Rider Setting for Gain.
        /// To reset the Range Rider Setting for Gain, retrieve the value for
        /// Gain from the Cache, and loop through the cache From the Regular
        /// TimeDelay to RangeRiderGainTimeDelay.
        /// Set the Range for that value Back to the Range it was Set For.
        /// When RangeRider is Reset, the Time Delay Settings are Set Back to 
        /// The Last Set Values.
        /// </summary>
        /// <param name="modeToSet"></param>
        public RadarResetRangeRiderForGainCommand(byte modeToSet)
            : base()
        {
            _ModeToSet = modeToSet;
        }
     }
}
