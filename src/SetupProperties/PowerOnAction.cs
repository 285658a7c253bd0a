namespace Torrimex.Navsuite.SetupProperties
{
    /// <summary>
    /// What the radar does when the server initialises it.
    /// </summary>
    public enum PowerOnAction
    {
        /// <summary>The radar stays powered off.</summary>
        RemainOff,
        /// <summary>The radar is powered on and does not transmit.</summary>
        Standby,
        /// <summary>The radar is powered on and transmits.</summary>
        Transmit
    }
}
