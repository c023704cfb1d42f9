/*
 * Default for a channel node: a new channel holding the app's default value for T.
 */
using VL.Core;
using VL.Lib.Reactive;

namespace _VL_Reactive_.Reactive.Channel
{
    public static partial class _Operations_
    {
        public static IChannel<T> CreateDefault<T>() => global::VL.Lib.Reactive.Channel.Create(AppHost.CurrentOrGlobal.GetDefaultValue<T>());
    }
}
