using System;
using System.Reactive.Linq;
using VL.Core;
using VL.Lib.Reactive;

namespace _PublicAPI_.VL
{
    /// <summary>
    /// SaveToModelPin: watches the channel and keeps each new value (after the one it holds when
    /// created) as the value to store into the named pin of the node in the document. Only the
    /// editor's session has a document to write it to; in a running app there is none and the
    /// latest value stays here (Latest_Value).
    /// </summary>
    public sealed class SaveToModelPin_C<T> : IDisposable
    {
        readonly IDisposable subscription;

        SaveToModelPin_C(IChannel<T> channel, NodeContext nodeContext, bool enabled, string pinName)
        {
            Node_Context = nodeContext;
            Pin_Name = pinName;
            if (channel != null && enabled)
                subscription = channel.Subscribe(v => Latest_Value = v);
        }

        public NodeContext Node_Context { get; }

        public string Pin_Name { get; }

        public T Latest_Value { get; private set; }

        public static SaveToModelPin_C<T> Create<TAdaptive>(IChannel<T> Channel, NodeContext Node_Context, bool Enabled, string Pin_Name)
            => new SaveToModelPin_C<T>(Channel, Node_Context, Enabled, Pin_Name);

        public static SaveToModelPin_C<T> CreateDefault() => new SaveToModelPin_C<T>(null, NodeContext.CurrentRoot, false, "");

        public void Dispose() => subscription?.Dispose();
    }
}
