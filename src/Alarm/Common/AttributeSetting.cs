namespace Torrimex.Navsuite.Alarm.Common
{
    /// <summary>
    /// An on/off attribute of an alarm.
    /// </summary>
    public enum AttributeSetting
    {
        /// <summary>The attribute is off.</summary>
        Off,
        /// <summary>The attribute is on.</summary>
        On
    }
}
