/*
 * Value-type settings with two flags. Equality compares both fields, and the == and != operators
 * go through Equals.
 */
using System;
using System.Collections.Immutable;

namespace VL.Model
{
    /// <summary>
    /// Settings that control how the model is synced to the symbols.
    /// </summary>
    public struct SyncToSymbolOptions : IEquatable<SyncToSymbolOptions>
    {
        public bool IgnoreDependentElements;
        public bool SimplifyNodeReferences;

        /// <summary>
        /// Both flags are false here, so this equals default(SyncToSymbolOptions).
        /// </summary>
        internal static SyncToSymbolOptions Std => new SyncToSymbolOptions()
        {
            SimplifyNodeReferences = false
        };

        public override bool Equals(object obj)
        {
            if (obj is SyncToSymbolOptions sync)
                return Equals(sync);
            return false;
        }

        public override int GetHashCode()
        {
            // XOR of the bool hashes: {true, true} and {false, false} both give 0, and Equals
            // tells them apart.
            return IgnoreDependentElements.GetHashCode() ^ SimplifyNodeReferences.GetHashCode();
        }

        public bool Equals(SyncToSymbolOptions other)
        {
            return IgnoreDependentElements == other.IgnoreDependentElements &&
                   SimplifyNodeReferences == other.SimplifyNodeReferences;
        }

        public static bool operator ==(SyncToSymbolOptions a, SyncToSymbolOptions b) => a.Equals(b);
        public static bool operator !=(SyncToSymbolOptions a, SyncToSymbolOptions b) => !(a == b);
    }
}
