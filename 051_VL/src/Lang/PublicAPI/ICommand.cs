/*
 * Describes a runnable command with a key shortcut, a visible flag and an enabled flag.
 */
using VL.Lib.IO;
namespace VL.Lang.PublicAPI
{
    public interface ICommand
    {
        public Keys Shortcut { get; }
        public bool IsVisible { get; }
        public bool IsEnabled { get; }
        void Execute();
    }
}
