using System;
using System.Collections.Generic;
using VL.Core;
using VL.Lib.Reactive;

namespace VL.AppServices
{
    // The monadic-value helpers the generated code calls for pins of a monadic type (a channel): the pin's own value
    // (made once per node), set from a plain value or copied from another monadic value before it is handed on.
    public static partial class CompilationHelper
    {
        /// <summary>A new monadic value of the type: a channel holding the default value.</summary>
        public static TMonad CreateMonadicValue<TMonad, T>(NodeContext nodeContext)
        {
            if (typeof(TMonad).IsAssignableFrom(typeof(Channel<T>)))
                return (TMonad)(object)Channel.Create<T>(default);
            throw new NotSupportedException($"{typeof(TMonad)} is no monadic type of {typeof(T)}.");
        }

        /// <summary>Puts the value into the monadic value (a channel takes it when it differs) and returns it.</summary>
        public static TMonad SetAndReturn<TMonad, T>(TMonad monadicValue, T value)
        {
            if (monadicValue is IChannel<T> channel)
                channel.EnsureValue(value);
            return monadicValue;
        }

        /// <summary>Copies the source's value into the destination and returns the destination.</summary>
        public static TMonad CopyAndReturn<TMonad, T>(TMonad source, TMonad destination)
        {
            if (source is IChannel<T> from && destination is IChannel<T> to)
                to.EnsureValue(from.Value);
            return destination;
        }
    }
}
