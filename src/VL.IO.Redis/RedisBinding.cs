/*
 * Ties one reactive channel to one Redis key and keeps the two facts that RedisClient.Update
 * compares each frame. LocalChanged is raised by a subscription on the channel for any value not
 * authored by Redis. LastRedisValue holds the key's value as of the last successful write or read.
 * Write pushes the channel's serialized value to the key, Read pulls a value into the channel
 * under the Redis author, and both clear LocalChanged.
 */
using System;
using System.Reactive.Linq;
using StackExchange.Redis;
using VL.Lib.Reactive;

namespace VL.IO.Redis
{
    /// <summary>
    /// One channel bound to one Redis key: remembers whether the channel changed since the last
    /// exchange and which value Redis held then, so that the client can tell who changed.
    /// </summary>
    public sealed class RedisBinding : IDisposable, VL.Core.Reactive.IBinding
    {
        /// <summary>
        /// Author that Read passes when it sets the channel; the subscription compares LatestAuthor
        /// with it to skip those values.
        /// </summary>
        internal const string RedisAuthor = "Redis";

        readonly IDisposable subscription;

        internal RedisBinding(RedisClient client, IChannel channel, ResolvedBindingModel model)
        {
            Client = client;
            Channel = channel;
            Model = model;
            // The channel's value type is known only at run time, so ObserveObjects first turns
            // the channel into a typed observable boxed to object.
            subscription = ObserveObjects(channel).Subscribe(_ =>
            {
                // Values the binding itself brought in from Redis are not sent back.
                if (channel.LatestAuthor != RedisAuthor)
                    LocalChanged = true;
            });
        }

        public RedisClient Client { get; }

        public IChannel Channel { get; }

        public ResolvedBindingModel Model { get; }

        object VL.Core.Reactive.IBinding.ResolvedModel => Model;

        public bool Sends => Model.BindingType != BindingDirection.In;

        public bool Receives => Model.BindingType != BindingDirection.Out;

        internal bool LocalChanged;

        /// <summary>
        /// Starts as Null, so with Initialization None a key that already holds a value counts as
        /// changed by Redis on the first Update.
        /// </summary>
        internal RedisValue LastRedisValue = RedisValue.Null;

        internal void Write(IDatabase database)
        {
            // Cleared before the write, so a failed or refused write still drops the pending local
            // change.
            LocalChanged = false;
            var value = ValueSerializer.Serialize(Channel.Object, Channel.ClrTypeOfValues, Model.SerializationFormat);
            // StringSet returns false when the When condition refuses, e.g. When.NotExists on an
            // existing key; LastRedisValue then keeps its older value for the next comparison.
            if (database.StringSet(Model.Key, value, Model.Expiry, Model.When))
                LastRedisValue = value;
        }

        internal void Read(RedisValue value)
        {
            // Recorded even when null, so a deleted key is compared as Null from then on and is
            // not read again each frame; the channel keeps its value.
            LastRedisValue = value;
            LocalChanged = false;
            if (!value.IsNull)
                Channel.SetObject(ValueSerializer.Deserialize(value, Channel.ClrTypeOfValues, Model.SerializationFormat), RedisAuthor);
        }

        static IObservable<object> ObserveObjects(IChannel channel)
        {
            // Reflection closes Observe<T> over the channel's value type; the cast inside Observe
            // needs the channel to be an IObservable of exactly that type.
            var method = typeof(RedisBinding).GetMethod(nameof(Observe), System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)
                .MakeGenericMethod(channel.ClrTypeOfValues);
            return (IObservable<object>)method.Invoke(null, new object[] { channel });
        }

        static IObservable<object> Observe<T>(IChannel channel) => ((IObservable<T>)channel).Select(v => (object)v);

        public void Dispose() => subscription.Dispose();
    }
}
