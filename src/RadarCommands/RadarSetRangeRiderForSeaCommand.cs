using System;
using Torrimex.Navsuite.CommandQueue;

namespace Torrimex.Navsuite.RadarCommands
{
    [Serializable]
    public class RadarSetRangeRiderForSeaCommand : ICommand
    {
        public Object Execute()
        {
            // The command holds no fields, so a deserialized instance repeats exactly this call on
            // the radar server singleton.
            RadarServer.NRadarServer.Instance.SetRangeRiderModeForSea();
            return null;
        }

        /// <summary>
       /// Saves current RangeRider Settings for Sea Locally.
       /// Conventional Range Rider sets a Time Delay (period between transmissions) for the Radar.
       /// So this command has a different execute, since it records the TimeDelay Set by Range Rider
       /// locally for Sea.
       /// </summary>
        public RadarSetRangeRiderForSeaCommand()
            : base()
        {
        }
    }
}
