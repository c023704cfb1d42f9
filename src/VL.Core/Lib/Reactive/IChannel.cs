using System;

namespace VL.Lib.Reactive
{
    /// <summary>
    /// A value that can be read, set and watched; each set names its author.
    /// </summary>
    public interface IChannel : IDisposable
    {
        Type ClrTypeOfValues { get; }

        object Object { get; set; }

        bool Enabled { get; set; }

        string LatestAuthor { get; }

        void SetObject(object value, string author);

        /// <summary>
        /// The attributes of the channel (e.g. those of the setting it stands for).
        /// </summary>
        IChannel<VL.Lib.Collections.Spread<Attribute>> AttributesChannel { get; }

        /// <summary>
        /// The same channel with values of type object.
        /// </summary>
        IChannel<object> ChannelOfObject { get; }
    }

    public interface IChannel<T> : IChannel, System.Reactive.Subjects.ISubject<T>
    {
        T Value { get; set; }

        void SetValue(T value, string author);
    }
}
