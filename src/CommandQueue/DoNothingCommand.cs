using System;

namespace Torrimex.Navsuite.CommandQueue
{
    /// <summary>
    /// A command that does nothing; used to check a connection.
    /// </summary>
    [Serializable]
    public class DoNothingCommand : ICommand
    {
        /// <summary>
        /// Does nothing.
        /// </summary>
        public object Execute()
        {
            return null;
        }
    }
}
