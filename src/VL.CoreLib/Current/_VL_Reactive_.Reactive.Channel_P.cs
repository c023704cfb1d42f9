using VL.Core;
using VL.Lib.Reactive;

namespace _VL_Reactive_.Reactive
{
    /// <summary>
    /// The Channel process node: owns a channel made with the initial value; SetValue writes it
    /// (with the author), Value reads it, Channel hands the channel itself on.
    /// </summary>
    public sealed class Channel_P<T> : System.IDisposable
    {
        readonly IChannel<T> channel;

        Channel_P(T initialValue) { channel = global::VL.Lib.Reactive.Channel.Create(initialValue); }

        public static Channel_P<T> Create<TAdaptive>(NodeContext Node_Context, T Initial_Value) => new Channel_P<T>(Initial_Value);

        public static Channel_P<T> CreateDefault<TAdaptive>() => new Channel_P<T>(AppHost.CurrentOrGlobal.GetDefaultValue<T>());

        public Channel_P<T> SetValue(T Value, string Author)
        {
            channel.SetValue(Value, Author);
            return this;
        }

        public Channel_P<T> Value(out T Value)
        {
            Value = channel.Value;
            return this;
        }

        public Channel_P<T> Channel_(out IChannel<T> Channel)
        {
            Channel = channel;
            return this;
        }

        public void Dispose() => channel.Dispose();
    }
}
