using System;
using System.Collections.Generic;
using System.Reactive.Subjects;

namespace VL.Lib.Reactive
{
    /// <summary>
    /// Making channels.
    /// </summary>
    public static class Channel
    {
        public static IChannel<T> Create<T>(T initialValue) => new Channel<T>(initialValue);

        /// <summary>
        /// Sets the value unless the channel holds it already.
        /// </summary>
        public static void EnsureValue<T>(this IChannel<T> channel, T value, string author = null)
        {
            if (!EqualityComparer<T>.Default.Equals(channel.Value, value))
                channel.SetValue(value, author);
        }

        /// <summary>Sets the value, marked with the author (who set it).</summary>
        public static void SetValueAndAuthor<T>(this IChannel<T> channel, T value, string author) => channel.SetValue(value, author);

        /// <summary>
        /// Sets the value when the channel holds another one, or always when force is set.
        /// </summary>
        public static void EnsureValue<T>(this IChannel<T> channel, T value, bool force, string author)
        {
            if (force || !EqualityComparer<T>.Default.Equals(channel.Value, value))
                channel.SetValue(value, author);
        }

        /// <summary>
        /// Sets the value (as object) when the channel holds another one, or always when force is set.
        /// </summary>
        public static void EnsureObject(this IChannel channel, object value, bool force, string author)
        {
            if (force || !Equals(channel.Object, value))
                channel.SetObject(value, author);
        }

        static readonly System.Runtime.CompilerServices.ConditionalWeakTable<IChannel, System.Reactive.Disposables.CompositeDisposable> components = new();

        /// <summary>
        /// The component (e.g. a subscription feeding the channel) is disposed together with the channel.
        /// </summary>
        public static void AddComponent(this IChannel channel, IDisposable component)
            => components.GetValue(channel, _ => new System.Reactive.Disposables.CompositeDisposable()).Add(component);

        internal static void DisposeComponents(IChannel channel)
        {
            if (components.TryGetValue(channel, out var c))
                c.Dispose();
        }
    }

    /// <summary>
    /// A channel: holds the latest value and pushes each new one to its subscribers (a new
    /// subscriber gets only the values set after it subscribed; callers read Value for the current one).
    /// </summary>
    public class Channel<T> : IChannel<T>, IInternalChannel
    {
        readonly BehaviorSubject<T> subject;

        public Channel(T initialValue = default)
        {
            subject = new BehaviorSubject<T>(initialValue);
        }

        public Type ClrTypeOfValues => typeof(T);

        public bool Enabled { get; set; } = true;

        public string LatestAuthor { get; private set; }

        public T Value
        {
            get => subject.Value;
            set => SetValue(value, null);
        }

        public object Object
        {
            get => Value;
            set => SetObject(value, null);
        }

        public void SetValue(T value, string author)
        {
            if (!Enabled)
                return;
            LatestAuthor = author;
            subject.OnNext(value);
        }

        public void SetObject(object value, string author) => SetValue(value is T t ? t : default, author);

        public void SetObjectDirectly(object value, string author) => SetObject(value, author);

        IChannel<VL.Lib.Collections.Spread<Attribute>> attributesChannel;
        public IChannel<VL.Lib.Collections.Spread<Attribute>> AttributesChannel => attributesChannel ??= new Channel<VL.Lib.Collections.Spread<Attribute>>(VL.Lib.Collections.Spread<Attribute>.Empty);

        IChannel<object> channelOfObject;
        public IChannel<object> ChannelOfObject => channelOfObject ??= new ObjectChannel<T>(this);

        public IDisposable Subscribe(IObserver<T> observer) => System.Reactive.Linq.Observable.Skip(subject, 1).Subscribe(observer);

        /// <summary>Sets the value (no author).</summary>
        public void OnNext(T value) => SetValue(value, null);

        // A channel holds its value until it is disposed: errors and completion of a source end nothing.
        void IObserver<T>.OnError(Exception error) { }

        void IObserver<T>.OnCompleted() { }

        public void Dispose()
        {
            Channel.DisposeComponents(this);
            subject.Dispose();
        }
    }
}
