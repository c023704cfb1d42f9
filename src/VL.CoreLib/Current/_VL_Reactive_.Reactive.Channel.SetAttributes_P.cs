using System;
using System.Linq;
using VL.Core;
using VL.Lib.Collections;
using VL.Lib.Reactive;

namespace _VL_Reactive_.Reactive.Channel
{
    /// <summary>
    /// SetAttributes: gives the channel these attributes (editor hints such as Min/Max, read by the editors of the
    /// channel) and hands the channel on. The attributes channel is only set when the attributes changed.
    /// </summary>
    public sealed class SetAttributes_P<T> : IDisposable
    {
        public static SetAttributes_P<T> Create(NodeContext Node_Context) => new SetAttributes_P<T>();

        public static SetAttributes_P<T> CreateDefault() => new SetAttributes_P<T>();

        public SetAttributes_P<T> Update(IChannel<T> Input, Spread<Attribute> Attributes, out IChannel<T> Output)
        {
            var attributesChannel = Input?.AttributesChannel;
            var attributes = Attributes ?? Spread<Attribute>.Empty;
            if (attributesChannel != null && !(attributesChannel.Value ?? Spread<Attribute>.Empty).SequenceEqual(attributes))
                attributesChannel.Value = attributes;
            Output = Input;
            return this;
        }

        public void Dispose()
        {
        }
    }
}
