using System;
using System.Linq;

namespace VL.Lib.Reactive
{
    /// <summary>
    /// Making channels of a type known at run time, and reading their attributes.
    /// </summary>
    public static class ChannelHelpers
    {
        public static IChannel CreateChannelOfType(Type type)
        {
            var initialValue = type.IsValueType ? Activator.CreateInstance(type) : null;
            return (IChannel)Activator.CreateInstance(typeof(Channel<>).MakeGenericType(type), initialValue);
        }

        public static IChannel<T> CreateChannelOfType<T>() => Channel.Create<T>(default);

        /// <summary>
        /// The first attribute of type T the channel carries.
        /// </summary>
        public static bool TryGetAttribute<T>(this IChannel channel, out T attribute) where T : Attribute
        {
            attribute = channel.AttributesChannel.Value?.OfType<T>().FirstOrDefault();
            return attribute != null;
        }
    }
}
