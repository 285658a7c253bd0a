// Stand-in for the Navsuite sensor channels: a channel is an App.config setting of its id
// (e.g. "Mag.Variation" in degrees); a channel that is not configured does not exist.
using System;
using System.Configuration;
using System.Globalization;

namespace Torrimex.Navsuite.ChannelManager
{
    /// <summary>
    /// Gives the sensor channels.
    /// </summary>
    public class ChannelManager
    {
        private static readonly ChannelManager _Instance = new ChannelManager();

        private ChannelManager()
        {
        }

        /// <summary>
        /// The single instance.
        /// </summary>
        public static ChannelManager Instance
        {
            get { return _Instance; }
        }

        /// <summary>
        /// Returns the channel with the id, or null when it is not configured.
        /// </summary>
        public IChannel GetUserChannelByID(string id)
        {
            string value = ConfigurationManager.AppSettings[id];
            if (string.IsNullOrEmpty(value))
            {
                return null;
            }
            return new ConfiguredChannel(Convert.ToDouble(value, CultureInfo.InvariantCulture));
        }

        private class ConfiguredChannel : IChannel
        {
            private readonly double _Value;

            public ConfiguredChannel(double value)
            {
                _Value = value;
            }

            public bool IsAvailable
            {
                get { return true; }
            }

            public object CurrentValue
            {
                get { return _Value; }
            }
        }
    }
}
