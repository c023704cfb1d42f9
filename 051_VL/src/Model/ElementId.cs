/*
 * Wraps a uint as a typed element id, where 0 means Invalid. It serializes as a bare uint,
 * compares and hashes by that value, converts implicitly to and from uint, and converts explicitly
 * to DataHubId, SlotId and int.
 */
using System;
using VL.Model.Serialization;

namespace VL.Model;

[System.Diagnostics.DebuggerDisplay("Id {Identity}")]
public readonly struct ElementId : IEquatable<ElementId>, IObjectWriteable
{
    private readonly uint Identity;

    internal ElementId(uint identity)
    {
        Identity = identity;
    }

    internal ElementId(ObjectReader reader)
    {
        // The fallback is uint's default, 0, which equals Invalid.
        Identity = reader.ReadUInt32(default);
    }

    void IObjectWriteable.WriteTo(ObjectWriter writer)
    {
        writer.Write(Identity);
    }

    public static readonly ElementId Invalid = new ElementId(0);

    public bool IsInvalid => this == Invalid;

    public bool Equals(ElementId other) => Identity == other.Identity;

    public override bool Equals(object obj) => obj is ElementId id && Equals(id);

    public override int GetHashCode() => Identity.GetHashCode();

    public override string ToString() => Identity.ToString();

    public static bool operator ==(ElementId left, ElementId right) => left.Equals(right);

    public static bool operator !=(ElementId left, ElementId right) => !left.Equals(right);

    public static implicit operator uint(ElementId id) => id.Identity;

    public static implicit operator ElementId(uint id) => new ElementId(id);

    public static explicit operator DataHubId(ElementId id) => new DataHubId(id.Identity);

    public static explicit operator SlotId(ElementId id) => new SlotId(id.Identity);

    /// <summary>
    /// In an unchecked context, ids above int.MaxValue wrap to negative values; for example,
    /// 4294967295 becomes -1.
    /// </summary>
    public static explicit operator int(ElementId id) => (int)id.Identity;
}
