// Stand-in for ImmutableObjectGraph's Optional<T> (package not served): a value that may be missing,
// used for the optional arguments of the generated With methods.
using System;
using System.Collections.Generic;

namespace ImmutableObjectGraph
{
    public struct Optional<T> : IEquatable<Optional<T>>
    {
        private readonly T value;
        private readonly bool isDefined;

        public Optional(T value)
        {
            this.isDefined = true;
            this.value = value;
        }

        public static Optional<T> Missing => default;

        public bool IsDefined => isDefined;

        public T Value => value;

        public static implicit operator Optional<T>(T value) => new Optional<T>(value);

        public T GetValueOrDefault() => isDefined ? value : default;

        public T GetValueOrDefault(T defaultValue) => isDefined ? value : defaultValue;

        public bool Equals(Optional<T> other) => isDefined == other.isDefined && EqualityComparer<T>.Default.Equals(value, other.value);

        public override bool Equals(object obj) => obj is Optional<T> other && Equals(other);

        public override int GetHashCode() => isDefined ? EqualityComparer<T>.Default.GetHashCode(value) : 0;

        public override string ToString() => isDefined ? value?.ToString() ?? "null" : "<missing>";
    }

    public static class Optional
    {
        public static Optional<T> For<T>(T value) => new Optional<T>(value);

        public static Optional<T> Missing<T>() => default;
    }
}
