/*
 * Reads a channel's value and passes the channel on; a null channel gives default(T).
 */
using VL.Lib.Reactive;

namespace _VL_Reactive_.Reactive.Channel
{
    public static partial class _Operations_
    {
        public static void Value<T>(IChannel<T> Input, out IChannel<T> Output, out T Value)
        {
            Output = Input;
            Value = Input != null ? Input.Value : default;
        }
    }
}
