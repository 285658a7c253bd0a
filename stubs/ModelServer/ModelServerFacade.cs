// Stand-in for the Navsuite model server on the master node: it executes each command here,
// as the master's model server would.
using Torrimex.Navsuite.CommandQueue;

namespace Torrimex.Navsuite.ModelServer
{
    /// <summary>
    /// Executes commands on the model server.
    /// </summary>
    public static class ModelServerFacade
    {
        /// <summary>
        /// Executes the command and returns its result.
        /// </summary>
        public static object ExecuteCommand(ICommand command, bool ignoreMasterStatus)
        {
            return command.Execute();
        }
    }
}
