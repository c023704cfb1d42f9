/*
 * Wraps a typed channel so code that works with object values can read, write and observe it;
 * every member forwards to the wrapped channel's untyped Object side, and no state is kept here
 * besides the wrapped channel.
 */
using System;
using System.Reactive.Linq;

namespace VL.Lib.Reactive
{
    /// <summary>
    /// A channel seen with values of type object: reads, writes and notifications go to the
    /// underlying channel.
    /// </summary>
    sealed class ObjectChannel<T> : IChannel<object>
    {
        readonly IChannel<T> channel;

        public ObjectChannel(IChannel<T> channel)
        {
            this.channel = channel;
        }

        public Type ClrTypeOfValues => typeof(object);
        public object Object { get => channel.Object; set => channel.Object = value; }
        /// <summary>
        /// Value and Object behave the same: both read and write the wrapped channel's Object, so
        /// any conversion to and from object happens in that channel.
        /// </summary>
        public object Value { get => channel.Object; set => channel.Object = value; }
        public bool Enabled { get => channel.Enabled; set => channel.Enabled = value; }
        public string LatestAuthor => channel.LatestAuthor;
        public IChannel<Collections.Spread<Attribute>> AttributesChannel => channel.AttributesChannel;
        public IChannel<object> ChannelOfObject => this;
        public void SetObject(object value, string author) => channel.SetObject(value, author);
        public void SetValue(object value, string author) => channel.SetObject(value, author);
        /// <summary>
        /// Each subscriber gets its own projection, which boxes every typed value to object before
        /// passing it on.
        /// </summary>
        public IDisposable Subscribe(IObserver<object> observer) => channel.Select(v => (object)v).Subscribe(observer);
        public void OnNext(object value) => channel.Object = value;
        void IObserver<object>.OnError(Exception error) { }
        void IObserver<object>.OnCompleted() { }
        public void Dispose() { }
    }
}
