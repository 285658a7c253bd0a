namespace Torrimex.Navsuite.VoyageControl
{
    /// <summary>
    /// The quality of the own ship's position.
    /// </summary>
    public enum PositionStatus
    {
        /// <summary>The position is valid.</summary>
        Valid,
        /// <summary>The position is not valid.</summary>
        Invalid
    }
}
