using VL.Core.Reactive;

namespace _AppControl_.Application.ChannelHub.Modules
{
    /// <summary>
    /// Registering the modules of the channel hub (a hub not given is the one of the current app).
    /// </summary>
    public static class _Operations_
    {
        public static void RegisterModule(IChannelHub Input, IModule Module, out IChannelHub Output)
        {
            Output = Input ?? global::VL.Core.Reactive.ChannelHub.Current;
            Output.RegisterModule(Module);
        }

        public static void UnregisterModule(IChannelHub Input, IModule Module, out IChannelHub Output)
        {
            Output = Input ?? global::VL.Core.Reactive.ChannelHub.Current;
            Output.UnregisterModule(Module);
        }
    }
}
