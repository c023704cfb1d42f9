/*
 * Defines five id kinds: prototypes/elements/links, data hubs, pads, pins and slots. Each is a
 * readonly struct that wraps a single uint and compares, hashes and serializes by that number
 * alone, with 0 reserved as Invalid. Widening runs implicitly: every id turns into its uint and
 * into ElementId, pads and pins also into DataHubId, and DocumentId into NodeId. Narrowing from
 * uint or from a broader id is explicit and copies the number without checking which kind it came
 * from, except that SlotId accepts a uint implicitly.
 */
using System;

namespace VL.Model
{
    /// <summary>
    /// Id of prototypes (aka nodes), elements and links
    /// </summary>
    public readonly struct DocumentId : IEquatable<DocumentId>, Serialization.IObjectWriteable
    {
        /// <summary>
        /// The whole state of the id; two ids are equal exactly when these numbers match, and
        /// default(DocumentId), holding 0, equals Invalid.
        /// </summary>
        private readonly uint Identity;

        /// <summary>
        /// Internal: outside the assembly an id comes from the explicit uint conversion, from a
        /// reader or from Invalid.
        /// </summary>
        internal DocumentId(uint identity) => Identity = identity;
        /// <summary>
        /// Reads exactly one UInt32, mirroring WriteTo, which writes the same field; both sides
        /// must change together or stored documents stop round-tripping.
        /// </summary>
        internal DocumentId(Serialization.ObjectReader reader) => Identity = reader.ReadUInt32();
        void Serialization.IObjectWriteable.WriteTo(Serialization.ObjectWriter writer) => writer.Write(Identity);

        /// <summary>
        /// 0 marks an unset id, so a default struct value is already invalid.
        /// </summary>
        public static readonly DocumentId Invalid = new DocumentId(0);

        /// <summary>
        /// Goes through operator ==, so it simply compares Identity with 0.
        /// </summary>
        public bool IsInvalid => this == Invalid;

        public bool Equals(DocumentId other) => Identity == other.Identity;

        public override bool Equals(object obj) => obj is DocumentId id && Equals(id);

        public override int GetHashCode() => Identity.GetHashCode();

        /// <summary>
        /// Example: an id holding 7 prints as "Id 7"; the text does not say which id kind it is,
        /// and every other kind prints the same way.
        /// </summary>
        public override string ToString() => $"Id {this.Identity}";

        public static bool operator ==(DocumentId left, DocumentId right) => left.Equals(right);

        public static bool operator !=(DocumentId left, DocumentId right) => !left.Equals(right);

        public static implicit operator uint(DocumentId id) => id.Identity;

        /// <summary>
        /// Widening keeps the number, so DocumentId 7 becomes ElementId 7.
        /// </summary>
        public static implicit operator ElementId(DocumentId id) => new ElementId((uint)id);

        public static implicit operator NodeId(DocumentId id) => new NodeId((uint)id);

        public static explicit operator DocumentId(uint id) => new DocumentId(id);

        /// <summary>
        /// Explicit narrowing: the number is copied as is, with no check of what the ElementId or
        /// NodeId referred to.
        /// </summary>
        public static explicit operator DocumentId(ElementId id) => new DocumentId((uint)id);

        public static explicit operator DocumentId(NodeId id) => new DocumentId((uint)id);
    }

    /// <summary>
    /// Id of pads ("data hubs")
    /// </summary>
    public readonly struct DataHubId : IEquatable<DataHubId>, Serialization.IObjectWriteable
    {
        private readonly uint Identity;

        internal DataHubId(uint identity) => Identity = identity;
        internal DataHubId(Serialization.ObjectReader reader) => Identity = reader.ReadUInt32();
        void Serialization.IObjectWriteable.WriteTo(Serialization.ObjectWriter writer) => writer.Write(Identity);

        public static readonly DataHubId Invalid = new DataHubId(0);

        public bool IsInvalid => this == Invalid;

        public bool Equals(DataHubId other) => Identity == other.Identity;

        public override bool Equals(object obj) => obj is DataHubId id && Equals(id);

        public override int GetHashCode() => Identity.GetHashCode();

        public override string ToString() => $"Id {this.Identity}";

        public static bool operator ==(DataHubId left, DataHubId right) => left.Equals(right);

        public static bool operator !=(DataHubId left, DataHubId right) => !left.Equals(right);

        public static implicit operator uint(DataHubId id) => id.Identity;

        public static explicit operator DataHubId(uint id) => new DataHubId(id);

        /// <summary>
        /// DataHubId widens only to ElementId and uint; it has no conversion to DocumentId.
        /// </summary>
        public static implicit operator ElementId (DataHubId id) => new ElementId((uint)id);
    }

    /// <summary>
    /// Id of pads ("data hubs")
    /// </summary>
    public readonly struct PadId : IEquatable<PadId>, Serialization.IObjectWriteable
    {
        private readonly uint Identity;

        internal PadId(uint identity) => Identity = identity;
        internal PadId(Serialization.ObjectReader reader) => Identity = reader.ReadUInt32();
        void Serialization.IObjectWriteable.WriteTo(Serialization.ObjectWriter writer) => writer.Write(Identity);

        public static readonly PadId Invalid = new PadId(0);

        public bool IsInvalid => this == Invalid;

        public bool Equals(PadId other) => Identity == other.Identity;

        public override bool Equals(object obj) => obj is PadId id && Equals(id);

        public override int GetHashCode() => Identity.GetHashCode();

        public override string ToString() => $"Id {this.Identity}";

        public static bool operator ==(PadId left, PadId right) => left.Equals(right);

        public static bool operator !=(PadId left, PadId right) => !left.Equals(right);

        public static implicit operator uint(PadId id) => id.Identity;

        /// <summary>
        /// Pads widen to DataHubId, so code that takes data hubs accepts pads and pins alike.
        /// </summary>
        public static implicit operator DataHubId(PadId id) => new DataHubId((uint)id);

        public static implicit operator ElementId(PadId id) => new ElementId((uint)id);

        public static explicit operator PadId(uint id) => new PadId(id);

        /// <summary>
        /// Narrowing a DataHubId to PadId copies the number without checking that it came from a
        /// pad; a pin's id converts just as well.
        /// </summary>
        public static explicit operator PadId(DataHubId id) => new PadId((uint)id);
    }

    /// <summary>
    /// Id of pins
    /// </summary>
    public readonly struct PinId : IEquatable<PinId>, Serialization.IObjectWriteable
    {
        private readonly uint Identity;

        internal PinId(uint identity) => Identity = identity;
        internal PinId(Serialization.ObjectReader reader) => Identity = reader.ReadUInt32();
        void Serialization.IObjectWriteable.WriteTo(Serialization.ObjectWriter writer) => writer.Write(Identity);

        public static readonly PinId Invalid = new PinId(0);

        public bool IsInvalid => this == Invalid;

        public bool Equals(PinId other) => Identity == other.Identity;

        public override bool Equals(object obj) => obj is PinId id && Equals(id);

        public override int GetHashCode() => Identity.GetHashCode();

        public override string ToString() => $"Id {this.Identity}";

        public static bool operator ==(PinId left, PinId right) => left.Equals(right);

        public static bool operator !=(PinId left, PinId right) => !left.Equals(right);

        public static implicit operator uint(PinId id) => id.Identity;

        public static implicit operator DataHubId(PinId id) => new DataHubId((uint)id);

        public static implicit operator ElementId(PinId id) => new ElementId((uint)id);

        public static explicit operator PinId(uint id) => new PinId(id);

        public static explicit operator PinId(DataHubId id) => new PinId((uint)id);
    }

    /// <summary>
    /// Id of slots inside a pad/condenser
    /// </summary>
    public readonly struct SlotId : IEquatable<SlotId>, Serialization.IObjectWriteable
    {
        private readonly uint Identity;

        internal SlotId(uint identity) => Identity = identity;
        internal SlotId(Serialization.ObjectReader reader) => Identity = reader.ReadUInt32();
        void Serialization.IObjectWriteable.WriteTo(Serialization.ObjectWriter writer) => writer.Write(Identity);

        public static readonly SlotId Invalid = new SlotId(0);

        /// <summary>
        /// Only SlotId has IsValid; it is the exact negation of IsInvalid.
        /// </summary>
        public bool IsValid => Identity != 0;

        public bool IsInvalid => this == Invalid;

        public bool Equals(SlotId other) => Identity == other.Identity;

        public override bool Equals(object obj) => obj is SlotId id && Equals(id);

        public override int GetHashCode() => Identity.GetHashCode();

        public override string ToString() => $"Id {this.Identity}";

        public static bool operator ==(SlotId left, SlotId right) => left.Equals(right);

        public static bool operator !=(SlotId left, SlotId right) => !left.Equals(right);

        public static implicit operator uint(SlotId id) => id.Identity;

        /// <summary>
        /// Unlike the other kinds, a uint converts to SlotId implicitly, so any number, including
        /// 0, becomes a slot id without a cast.
        /// </summary>
        public static implicit operator SlotId(uint id) => new SlotId(id);

        public static implicit operator ElementId(SlotId id) => new ElementId((uint)id);
    }
}
