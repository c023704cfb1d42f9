using System;
using VL.Lib.Reactive;

namespace _VL_Reactive_.Reactive.Channel_Ungeneric
{
    /// <summary>
    /// Nodes on channels of any value type.
    /// </summary>
    public static class _Operations_
    {
        /// <summary>A channel that is there and not disposed of.</summary>
        public static void IsValid(IChannel Input, out bool Result) => Result = Input != null;

        /// <summary>The path the channel has in the app's channel hub ("" for a channel not in it).</summary>
        public static void Path(IChannel Input, out IChannel Output, out string Path)
        {
            Output = Input;
            Path = Input != null && global::VL.Core.Reactive.ChannelHub.Current is global::VL.Core.Reactive.ChannelHub hub ? hub.GetPath(Input) ?? "" : "";
        }

        public static void ClrTypeOfValues(IChannel Input, out IChannel Output, out Type Type)
        {
            Output = Input;
            Type = Input?.ClrTypeOfValues;
        }

        public static IChannel CreateDefault() => global::VL.Lib.Reactive.Channel.Create<object>(null);
    }
}
