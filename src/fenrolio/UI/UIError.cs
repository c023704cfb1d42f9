using System;

namespace VL.UI
{
    /// <summary>
    /// An editing command the model does not allow (PackCommand): thrown out of the command, the editor reports its message.
    /// </summary>
    public sealed class UIError : Exception
    {
        public UIError(string message) : base(message)
        {
        }

        /// <summary>
        /// Throws the error when the condition holds.
        /// </summary>
        public static void Throw(bool condition, string message)
        {
            if (condition)
                throw new UIError(message);
        }
    }
}
