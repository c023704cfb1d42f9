/*
 * Value types for a NuGet package (name, version, optional alias) and a compiled assembly
 * (identity, aliases, hint path), with value equality so they can be deduplicated and used as
 * keys.
 */
using NuGet.Versioning;
using System;

namespace VL.Lang.Export
{
    readonly struct PackageReference : IEquatable<PackageReference>
    {
        /// <summary>
        /// Name and version are required and throw on null, while alias may be null; a
        /// default-constructed struct skips this constructor and has both null.
        /// </summary>
        public PackageReference(string name, NuGetVersion version, string alias = null)
        {
            Name = name ?? throw new ArgumentNullException(nameof(name));
            Version = version ?? throw new ArgumentNullException(nameof(version));
            Alias = alias;
        }

        public string Name { get; }

        public NuGetVersion Version { get; }

        public string Alias { get; }

        /// <summary>
        /// Prints name-version, e.g. Foo-1.2.0; the null checks only matter for a default instance,
        /// which prints an empty string.
        /// </summary>
        public override string ToString() => (Version is not null) ? $"{Name}-{Version}" : Name ?? "";

        public override bool Equals(object obj) => obj is PackageReference reference && Equals(reference);

        public bool Equals(PackageReference other)
            => Name == other.Name
            && Version == other.Version
            && Alias == other.Alias;

        /// <summary>
        /// Alias is left out of the hash though Equals compares it, so references differing only by
        /// alias hash alike, which still keeps equal values on equal hashes.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                var hash = 2112831277;
                hash = hash * -1521134295 + Name.GetHashCode();
                if (Version != null)
                    hash = hash * -1521134295 + Version.GetHashCode();
                return hash;
            }
        }

        public static bool operator ==(PackageReference left, PackageReference right) => left.Equals(right);

        public static bool operator !=(PackageReference left, PackageReference right) => !(left == right);
    }

    readonly struct AssemblyReference : IEquatable<AssemblyReference>
    {
        public AssemblyReference(
            Microsoft.CodeAnalysis.AssemblyIdentity identity, 
            System.Collections.Immutable.ImmutableArray<string> aliases = default, 
            string hintPath = null)
        {
            Identity = identity ?? throw new ArgumentNullException(nameof(identity));
            // A default ImmutableArray is replaced by Empty so callers can enumerate Aliases
            // without an IsDefault check.
            Aliases = aliases.IsDefault ? System.Collections.Immutable.ImmutableArray<string>.Empty : aliases;
            HintPath = hintPath;
        }

        public Microsoft.CodeAnalysis.AssemblyIdentity Identity { get; }

        public System.Collections.Immutable.ImmutableArray<string> Aliases { get; }

        public string HintPath { get; }

        public override string ToString() => Identity.ToString();

        public override bool Equals(object obj) => obj is AssemblyReference reference && Equals(reference);

        /// <summary>
        /// Equality and hashing use only the identity, so two references to the same assembly with
        /// different aliases or hint paths count as equal.
        /// </summary>
        public bool Equals(AssemblyReference other) => Identity == other.Identity;

        public override int GetHashCode() => Identity.GetHashCode();

        public static bool operator ==(AssemblyReference left, AssemblyReference right) => left.Equals(right);

        public static bool operator !=(AssemblyReference left, AssemblyReference right) => !(left == right);
    }
}
