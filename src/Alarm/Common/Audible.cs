namespace Torrimex.Navsuite.Alarm.Common
{
    /// <summary>
    /// Whether an alarm sounds.
    /// </summary>
    public enum Audible
    {
        /// <summary>The alarm is silent.</summary>
        Silent,
        /// <summary>The alarm sounds.</summary>
        Sounding
    }
}
