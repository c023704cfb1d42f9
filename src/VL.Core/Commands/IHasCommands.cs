using System.Collections.Generic;

namespace VL.Core.Commands
{
    /// <summary>
    /// A node instance that offers commands of its own (the editor lists them, by name, in the node's context menu).
    /// </summary>
    public interface IHasCommands
    {
        IEnumerable<(string Name, ICommand Command)> Commands { get; }
    }
}
