namespace Torrimex.Navsuite.Alarm.Common
{
    /// <summary>
    /// The severity of an alarm.
    /// </summary>
    public enum AlarmLevel
    {
        /// <summary>A warning.</summary>
        Warning,
        /// <summary>An alarm.</summary>
        Alarm
    }
}
