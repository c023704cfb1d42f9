namespace _AppControl_.Application.ChannelHub.Modules.BindingType
{
    public static class _Operations_
    {
        /// <summary>Whether the module sends the channel's value (Send or SendAndReceive).</summary>
        public static void Sends(global::VL.Core.Reactive.BindingType Input, out bool Result) => Result = (Input & global::VL.Core.Reactive.BindingType.Send) != 0;

        /// <summary>Whether the module writes what it receives into the channel (Receive or SendAndReceive).</summary>
        public static void Receives(global::VL.Core.Reactive.BindingType Input, out bool Result) => Result = (Input & global::VL.Core.Reactive.BindingType.Receive) != 0;
    }
}
