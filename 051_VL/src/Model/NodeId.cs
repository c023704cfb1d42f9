/*
 * Wraps a uint as a typed node id, where 0 means Invalid. It serializes and compares exactly like
 * ElementId. It widens implicitly to ElementId and narrows back only by explicit cast, and a Node
 * converts implicitly to its Identity, with null giving Invalid. ToString prints the form "Id 5".
 */
using System;
using VL.Model.Serialization;

namespace VL.Model;

public readonly struct NodeId : IEquatable<NodeId>, IObjectWriteable
{
    private readonly uint Identity;

    internal NodeId(uint identity)
    {
        Identity = identity;
    }

    internal NodeId(ObjectReader reader)
    {
        // The fallback is uint's default, 0, which equals Invalid.
        Identity = reader.ReadUInt32(default);
    }

    void IObjectWriteable.WriteTo(ObjectWriter writer)
    {
        writer.Write(Identity);
    }

    public static readonly NodeId Invalid = new NodeId(0);

    public bool IsInvalid => this == Invalid;

    public bool Equals(NodeId other) => Identity == other.Identity;

    public override bool Equals(object obj) => obj is NodeId id && Equals(id);

    public override int GetHashCode() => Identity.GetHashCode();

    public override string ToString() => $"Id {Identity}";

    public static bool operator ==(NodeId left, NodeId right) => left.Equals(right);

    public static bool operator !=(NodeId left, NodeId right) => !left.Equals(right);

    public static implicit operator uint(NodeId id) => id.Identity;

    public static implicit operator NodeId(uint id) => new NodeId(id);

    public static implicit operator ElementId(NodeId id) => new ElementId((uint)id);

    /// <summary>
    /// A null node maps to Invalid instead of throwing.
    /// </summary>
    public static implicit operator NodeId(Node n) => n?.Identity ?? Invalid;

    public static explicit operator NodeId(ElementId id) => new NodeId((uint)id);

    /// <summary>
    /// In an unchecked context, ids above int.MaxValue wrap to negative values.
    /// </summary>
    public static explicit operator int(NodeId id) => (int)id.Identity;
}
