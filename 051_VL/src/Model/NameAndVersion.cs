using System;
using System.Runtime.CompilerServices;

using VL.Model;
using VL.Model.Serialization;

namespace VL.Model
{
    /// <summary>
    /// Combined name and version of any element or pin
    /// </summary>
    public readonly struct NameAndVersion : IObjectWriteable, IEquatable<NameAndVersion>, IComparable<NameAndVersion>
    {

        public const string DelegateArrow = "->";


        public static readonly NameAndVersion Empty = default;

        public static readonly NameAndVersion CreateDefault = new NameAndVersion("CreateDefault");
        public static readonly NameAndVersion Create = new NameAndVersion("Create");
        public static readonly NameAndVersion Serialize = new NameAndVersion("Serialize");
        public static readonly NameAndVersion Update = new NameAndVersion("Update");
        public static readonly NameAndVersion Destroy = new NameAndVersion("Dispose");
        public static readonly NameAndVersion Then = new NameAndVersion("Then");
        public static readonly NameAndVersion Dummy = new NameAndVersion("Dummy");

        public static readonly NameAndVersion ThisPin = new NameAndVersion("this");
        public static readonly NameAndVersion ReturnOutput = new NameAndVersion("return");

        public static readonly NameAndVersion MainInput = new NameAndVersion("Input");
        public static readonly NameAndVersion MainOutput = new NameAndVersion("Output");

        public static readonly NameAndVersion StateInput = new NameAndVersion("State Input");
        public static readonly NameAndVersion StateOutput = new NameAndVersion("State Output");

        public static readonly NameAndVersion ResultOutput = new NameAndVersion("Result");

        public static readonly NameAndVersion NoType = new NameAndVersion("No type");

        public static NameAndVersion GetObsoleteNameForDelegate(int inputCount, int outputCount)
        {
            // For 2 inputs and 1 output this gives "Delegate (2 -> 1)".
            return new NameAndVersion("Delegate", $"{inputCount} {DelegateArrow} {outputCount}");
        }

        /// <summary>
        /// Holds "Name (Version)" as one string. The two counts below mark where each part lies
        /// inside it.
        /// </summary>
        private readonly string? FFullName;

        // An array could be used for storing multiple partial names that are constant. Like ("A", " (", "V1", "-", "V2", ")")
        // However, the string would then have to be allocated when parting NamePart or VersionPart. The current solution is
        // the most optimal one when with regards to sharing partial names, avoiding allocations for parting but does not avoid
        // allocations for constructing a new NameAndVersion from a NamePart and VersionPart string.

        private readonly int FNamePartCount;
        private readonly int FVersionPartCount;

        public NameAndVersion(string namePart, string? versionPart = null)
        {
            // A whitespace-only version is dropped, so ("Add", " ") equals plain "Add".
            if (string.IsNullOrWhiteSpace(versionPart))
            {
                FFullName = namePart;
                FVersionPartCount = 0;
            }
            else
            {
                // Example: ("Add", "Spectral") gives "Add (Spectral)" with name count 3 and
                // version count 8.
                FFullName = namePart + " (" + versionPart + ")";
                FVersionPartCount = versionPart!.Length;
            }
            // A null name without a version leaves FFullName null, which reads as IsDefault.
            FNamePartCount = namePart != null ? namePart.Length : 0;
        }

        internal NameAndVersion(ObjectReader reader)
            : this(
                  VL.Lang.UserInputParsing.GetNamePart(reader.ReadString()),
                  VL.Lang.UserInputParsing.GetVersionPart(reader.ReadString()))
        {
        }

        /// <summary>
        /// Writes the full text as a single string.
        /// </summary>
        void IObjectWriteable.WriteTo(ObjectWriter writer) => writer.Write(ToString());

        /// <summary>
        /// Whether this instance was created with the default struct constructor.
        /// </summary>
        public bool IsDefault => FFullName == null;

        /// <summary>
        /// Whether this instance was created from a null or empty string.
        /// </summary>
        public bool IsEmpty => string.IsNullOrWhiteSpace(FFullName);

        /// <summary>
        /// Whether this instance is either IsDefault or IsEmpty.
        /// </summary>
        public bool IsDefaultOrEmpty => IsDefault || IsEmpty;

        /// <summary>
        /// Whether this instance has a non-zero version part.
        /// </summary>
        public bool HasVersion => FVersionPartCount > 0;

        /// <summary>
        /// The combined value of both the name and version parts.
        /// </summary>
        public string? FullName => FFullName;

        /// <summary>
        /// The name part without a version part this instance was constructed with.
        /// </summary>
        public string? NamePart => FFullName?.Substring(0, FNamePartCount);

        /// <summary>
        /// The version part this instance was constructed with. Will allocate a string.
        /// </summary>
        public string? VersionPart
        {
            get
            {
                if (FVersionPartCount > 0 && FFullName != null)
                {
                    // Skips the name and the two characters " (". For "Add (Spectral)" this is
                    // Substring(5, 8) = "Spectral".
                    return FFullName.Substring(FNamePartCount + 2, FVersionPartCount);
                }
                return null;
            }
        }

        /// <summary>
        /// Never returns null, unlike the implicit conversion to string, which yields null for a
        /// default instance.
        /// </summary>
        public override string ToString() => FFullName ?? string.Empty;

        public override bool Equals(object? obj) => obj is NameAndVersion other && Equals(other);

        public override int GetHashCode()
        {
            if (IsDefault) return 0;
            // Kept consistent with ==, which compares FullName with ordinal string equality. A
            // default instance and one built from "" are not equal.
            return FullName!.GetHashCode();
        }

        /// <summary>
        /// Ordinal comparison of the full text, so the version takes part in the order. A default
        /// instance sorts first.
        /// </summary>
        public int CompareTo(NameAndVersion other) => string.Compare(FullName, other.FullName, StringComparison.Ordinal);

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool Equals(NameAndVersion other) => this == other;

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool operator ==(NameAndVersion left, NameAndVersion right) => left.FullName == right.FullName;

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool operator !=(NameAndVersion left, NameAndVersion right) => !(left == right);

        /// <summary>
        /// Parses the given string in the format "NamePart (VersionPart)"
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static implicit operator NameAndVersion(string value) => VL.Lang.UserInputParsing.GetNameAndVersion(value);

        /// <summary>
        /// Return the full name with the version in it.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static implicit operator string(NameAndVersion value) => value.FullName;


        /// <summary>
        /// Returns a new Name and Version combination with the value appended to the version part as whitespace delimited string.
        /// </summary>
        public NameAndVersion AddVersion(string value)
        {
            if (VersionPart.IsNullOrWhitespace())
            {
                return new NameAndVersion(NamePart, value);
            }

            // Appends with a space: "Add (A)" with "B" gives "Add (A B)".
            return new NameAndVersion(NamePart, VersionPart + " " + value);
        }
    }
}
