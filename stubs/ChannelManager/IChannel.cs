// Stand-in for the Navsuite sensor channels: a channel's value.
namespace Torrimex.Navsuite.ChannelManager
{
    /// <summary>
    /// A sensor channel.
    /// </summary>
    public interface IChannel
    {
        /// <summary>
        /// Whether the channel has a value.
        /// </summary>
        bool IsAvailable { get; }

        /// <summary>
        /// The channel's value.
        /// </summary>
        object CurrentValue { get; }
    }
}
