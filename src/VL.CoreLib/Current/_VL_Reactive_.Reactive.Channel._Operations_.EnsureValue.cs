using VL.Lib.Reactive;

namespace _VL_Reactive_.Reactive.Channel
{
    // Current-generation EnsureValue on a channel that VL.Audio.UI (009) calls.
    public static partial class _Operations_
    {
        /// <summary>
        /// When Apply is set, the channel takes the value (with the author) if it holds another one, or in any case
        /// when Force Set is set; the channel is handed on.
        /// </summary>
        public static void EnsureValue<TChannel, T>(TChannel Input, T Value, string Author, bool Force_Set, bool Apply, out TChannel Output)
            where TChannel : IChannel<T>
        {
            if (Apply && Input != null)
            {
                if (Force_Set)
                    Input.SetValue(Value, Author);
                else
                    Input.EnsureValue(Value, Author);
            }
            Output = Input;
        }
    }
}
