// Stand-in for Stride.Core.Storage.ObjectId (Stride.Core): a 128-bit id made of four uints.
using System;

namespace Stride.Core.Storage
{
    public readonly struct ObjectId : IEquatable<ObjectId>
    {
        private readonly uint id1, id2, id3, id4;

        public ObjectId(uint id1, uint id2, uint id3, uint id4)
        {
            this.id1 = id1; this.id2 = id2; this.id3 = id3; this.id4 = id4;
        }

        public bool Equals(ObjectId other) => id1 == other.id1 && id2 == other.id2 && id3 == other.id3 && id4 == other.id4;

        public override bool Equals(object obj) => obj is ObjectId other && Equals(other);

        public override int GetHashCode() => (int)(id1 ^ id2 ^ id3 ^ id4);

        public override string ToString() => $"{id1:x8}{id2:x8}{id3:x8}{id4:x8}";
    }
}
