/*
 * Registers a command under a name and returns an IDisposable handle.
 */
using System;

namespace VL.Lang.PublicAPI
{
    public interface ICommandService
    {
        IDisposable RegisterCommand(string name, ICommand command);
    }
}
