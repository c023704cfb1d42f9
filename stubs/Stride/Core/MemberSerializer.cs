// Stand-in for Stride.Core's MemberSerializer (the Stride engine is not rebuilt): only its reference equality
// comparer, which VL.Lang's RuntimeHost keys its persistent runtime messages with.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Stride.Core.Serialization
{
    public static class MemberSerializer
    {
        /// <summary>
        /// Equal only when the same instance; hashed by identity.
        /// </summary>
        public sealed class ObjectReferenceEqualityComparer : EqualityComparer<object>
        {
            public static new readonly ObjectReferenceEqualityComparer Default = new ObjectReferenceEqualityComparer();

            public override bool Equals(object x, object y) => ReferenceEquals(x, y);

            public override int GetHashCode(object obj) => obj is null ? 0 : RuntimeHelpers.GetHashCode(obj);
        }
    }
}
