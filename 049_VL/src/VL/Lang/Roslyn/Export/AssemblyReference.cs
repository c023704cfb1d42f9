/*
 * Describes one referenced assembly by its identity, optional aliases and an optional hint path,
 * and compares references by identity alone.
 */
using System;
using System.Collections.Immutable;
using Microsoft.CodeAnalysis;

namespace VL.Lang.Roslyn.Export
{

    /// <summary>
    /// Represents an assembly reference in a compilation.
    /// </summary>
    readonly struct AssemblyReference : IEquatable<AssemblyReference>
    {
        public AssemblyReference(AssemblyIdentity identity, ImmutableArray<string> aliases = default, string? hintPath = null)
        {
            // A null identity throws ArgumentNullException, so a constructed reference always has
            // one.
            Identity = identity ?? throw new ArgumentNullException(nameof(identity));
            // A default array, including the omitted argument, becomes Empty, so Aliases from this
            // constructor can be enumerated without an IsDefault check.
            Aliases = aliases.IsDefault ? ImmutableArray<string>.Empty : aliases;
            HintPath = hintPath;
        }

        public AssemblyIdentity Identity { get; }

        public ImmutableArray<string> Aliases { get; }

        public string? HintPath { get; }

        public override string ToString() => Identity.ToString();

        public override bool Equals(object? obj) => obj is AssemblyReference other && Equals(other);

        /// <summary>
        /// Aliases and HintPath are ignored here: two references to the same identity with
        /// different aliases are equal and share a hash code, so a set keeps only one of them.
        /// </summary>
        public bool Equals(AssemblyReference other) => Identity == other.Identity;

        public override int GetHashCode() => Identity.GetHashCode();

        public static bool operator ==(AssemblyReference left, AssemblyReference right)
        {
            return left.Equals(right);
        }
        public static bool operator !=(AssemblyReference left, AssemblyReference right)
        {
            return !(left == right);
        }
    }

}
