using VL.Lib.IO;

namespace VL.Core.Commands
{
    /// <summary>
    /// A command bound to a key combination.
    /// </summary>
    public record CommandBinding(Keys Keys, ICommand Command);
}
