namespace VL.Core.Commands
{
    /// <summary>
    /// A command: something that can be executed while enabled (menus, shortcuts, the HDE's Command node).
    /// </summary>
    public interface ICommand
    {
        bool IsEnabled { get; }
        void Execute();
    }
}
