using System;
using VL.Core.Reactive;
using VL.Lib.Reactive;

namespace _AppControl_.Application.ChannelHub
{
    /// <summary>
    /// The channel hub nodes: a hub not given is the one of the current app.
    /// </summary>
    public static class _Operations_
    {
        public static void TryGetChannel(IChannelHub Input, string Path, out IChannel Channel, out bool Success)
        {
            Channel = (Input ?? global::VL.Core.Reactive.ChannelHub.Current).TryGetChannel(Path);
            Success = Channel != null;
        }

        public static void OnChannelsChanged(IChannelHub Input, out IChannelHub Output, out IObservable<object> Channels_Changed)
        {
            Output = Input ?? global::VL.Core.Reactive.ChannelHub.Current;
            Channels_Changed = Output.OnChannelsChanged;
        }
    }
}
