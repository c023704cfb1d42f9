using System;
using VL.Lib.IO;

namespace VL.Core.Commands
{
    /// <summary>
    /// Holds the commands registered under a path (the editor's command service). Disposing the returned handle
    /// removes the registration.
    /// </summary>
    public interface ICommandService
    {
        IDisposable RegisterCommand(string path, ICommand command, Keys keys, bool isVisible);
    }
}
