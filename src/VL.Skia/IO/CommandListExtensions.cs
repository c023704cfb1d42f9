using VL.Lib.IO.Notifications;

namespace VL.Core.Commands
{
    public static class CommandListExtensions
    {
        /// <summary>
        /// Executes the enabled command bound to a key that went down (its key code with the modifiers held).
        /// Returns whether a command ran; other notifications run none.
        /// </summary>
        public static bool TryExecute(this ICommandList commandList, INotification notification)
        {
            if (notification is KeyDownNotification keyDown
                && commandList.TryGetCommand(keyDown.KeyCode | keyDown.ModifierKeys, out var command)
                && command.IsEnabled)
            {
                command.Execute();
                return true;
            }

            return false;
        }
    }
}
