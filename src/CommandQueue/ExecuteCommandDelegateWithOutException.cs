using System;

namespace Torrimex.Navsuite.CommandQueue
{
    /// <summary>
    /// Executes a command and hands out the exception it threw instead of throwing it.
    /// </summary>
    public delegate object ExecuteCommandDelegateWithOutException(ICommand command, out Exception exceptionThrown);
}
