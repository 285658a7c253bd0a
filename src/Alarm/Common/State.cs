namespace Torrimex.Navsuite.Alarm.Common
{
    /// <summary>
    /// The state of an alarm.
    /// </summary>
    public enum State
    {
        /// <summary>The alarm is raised.</summary>
        Raised,
        /// <summary>The alarm is cleared.</summary>
        Cleared
    }
}
