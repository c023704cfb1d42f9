using VL.Core;
using VL.Lib.Reactive;

namespace _VL_Reactive_.Reactive.Channel
{
    /// <summary>
    /// EnsureValidChannel: hands on the given channel, or, while none is given, a channel of its own
    /// holding the type's default value.
    /// </summary>
    public sealed class EnsureValidChannel_P<T> : System.IDisposable
    {
        IChannel<T> own;

        public static EnsureValidChannel_P<T> Create(NodeContext Node_Context) => new EnsureValidChannel_P<T>();

        public static EnsureValidChannel_P<T> CreateDefault() => new EnsureValidChannel_P<T>();

        public EnsureValidChannel_P<T> Update<TAdaptive>(IChannel<T> Input, out IChannel<T> Output)
        {
            Output = Input ?? (own ??= global::VL.Lib.Reactive.Channel.Create(AppHost.CurrentOrGlobal.GetDefaultValue<T>()));
            return this;
        }

        public void Dispose() => own?.Dispose();
    }
}
