namespace Torrimex.Navsuite.SetupProperties
{
    /// <summary>
    /// Which radar the server talks to.
    /// </summary>
    public enum SimulateModeEnum
    {
        /// <summary>Not set; the simulator addresses are used.</summary>
        None,
        /// <summary>The real radar network module.</summary>
        Real,
        /// <summary>The radar simulator.</summary>
        Simulator
    }
}
