using System;
using System.Collections.Generic;

namespace VL.Core
{
    /// <summary>
    /// A value that may be there or not (the default holds none).
    /// </summary>
    [Serializable]
    public readonly struct Optional<T> : IEquatable<Optional<T>>, IOptional
    {
        readonly T value;

        public Optional(T value)
        {
            this.value = value;
            HasValue = true;
        }

        public bool HasValue { get; }

        public bool HasNoValue => !HasValue;

        /// <summary>The value; the type's default when there is none (the MIDI binding dialog reads an unset message type so).</summary>
        public T Value => value;

        object IOptional.Object => HasValue ? value : null;

        Type IOptional.Type => typeof(T);

        public T GetValueOrDefault(T defaultValue = default) => HasValue ? value : defaultValue;

        public bool TryGetValue(T defaultValue, out T result)
        {
            result = HasValue ? value : defaultValue;
            return HasValue;
        }

        /// <summary>
        /// The value, or the given one where the optional holds none; Has Value tells which. The
        /// optional is handed on.
        /// </summary>
        public void Incorporate(T defaultValue, out T result, out bool hasValue, out Optional<T> output)
        {
            hasValue = TryGetValue(defaultValue, out result);
            output = this;
        }

        public static implicit operator Optional<T>(T value) => new Optional<T>(value);

        public bool Equals(Optional<T> other) => HasValue == other.HasValue && EqualityComparer<T>.Default.Equals(value, other.value);

        public override bool Equals(object obj) => obj is Optional<T> other && Equals(other);

        public override int GetHashCode() => HasValue ? EqualityComparer<T>.Default.GetHashCode(value) : 0;

        public static bool operator ==(Optional<T> a, Optional<T> b) => a.Equals(b);

        public static bool operator !=(Optional<T> a, Optional<T> b) => !a.Equals(b);

        public override string ToString() => HasValue ? value?.ToString() ?? "null" : "No value";
    }
}
