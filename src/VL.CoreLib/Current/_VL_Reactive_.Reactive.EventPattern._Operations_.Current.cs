namespace _VL_Reactive_.Reactive.EventPattern
{
    // Current-generation operations (out-form), beside the older ones of 061.
    public static partial class _Operations_
    {
        public static void EventArgs<TSender, TEventArgs>(global::System.Reactive.EventPattern<TSender, TEventArgs> Input, out TEventArgs Output) => Output = Input.EventArgs;
    }
}
