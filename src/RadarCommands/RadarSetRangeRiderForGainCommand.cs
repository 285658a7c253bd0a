using System;
using Torrimex.Navsuite.CommandQueue;

namespace Torrimex.Navsuite.RadarCommands
{
    [Serializable]
    public class RadarSetRangeRiderForGainCommand : ICommand
    {
        public Object Execute()
        {
            RadarServer.NRadarServer.Instance.SetRangeRiderModeForGain();
            return null;
        }

        /// <summary>
       /// Saves current RangeRider Settings for Gain Locally.
       /// Conventional Range Rider sets a Time Delay (period between transmissions) for the Radar.
       /// So this command has a different execute, since it records the TimeDelay Set by Range Rider
       /// locally for Gain.
       /// </summary>
        public RadarSetRangeRiderForGainCommand()
            : base()
        {
        }
    }
}
