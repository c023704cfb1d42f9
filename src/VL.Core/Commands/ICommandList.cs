using VL.Lib.IO;

namespace VL.Core.Commands
{
    /// <summary>
    /// Looks up the command bound to a key combination.
    /// </summary>
    public interface ICommandList
    {
        bool TryGetCommand(Keys keys, out ICommand command);
    }
}
