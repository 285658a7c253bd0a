namespace Torrimex.Navsuite.CommandQueue
{
    /// <summary>
    /// A command that a command queue executes.
    /// </summary>
    public interface ICommand
    {
        /// <summary>
        /// Executes the command and returns its result.
        /// </summary>
        object Execute();
    }
}
