/*
 * Collects equality comparers for model elements and symbols, each exposed as a shared static
 * instance. The identity comparers match elements by a positive Identity and symbols by a positive
 * TracingId, so different instances carrying the same id count as equal. The value comparers
 * instead require both sides to wrap the very same Green object, and the DataHub comparer also
 * checks the parents' Green objects for pins on nodes or regions. Each comparer's GetHashCode
 * hashes the same key its Equals tests, so equal items always share a hash and the comparers can
 * drive dictionaries and hash sets.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Runtime.CompilerServices;
using VL.Lang.Symbols;
using VL.Model.Internal;

namespace VL.Model
{
    /// <summary>
    /// Consists of several <see cref="IEqualityComparer{T}"/> implementations for element types.
    /// </summary>
    public static class Comparers
    {
        /// <summary>
        /// A comparer that checks identity of <see cref="IElement"/>s. I.e., checks whether two <see cref="IElement"/> instances belong to the same entity. 
        /// </summary>
        public static readonly EqualityComparer<IElement> ByIdentity = new IdentityComparer();

        /// <summary>
        /// A comparer that checks identity of <see cref="ISymbol"/>s.
        /// </summary>
        public static readonly EqualityComparer<ISymbol> SymbolByIdentity = new DefinitionIdentityComparer();

        /// <summary>
        /// A comparer that checks equality of <see cref="IElement"/>s by taking all properties into account.
        /// </summary>
        public static readonly ValueComparer ByValue = new ValueComparer();

        /// <summary>
        /// Shared instance for DataHub lookups where a pin must also sit on the same parent to
        /// count as equal.
        /// </summary>
        public static readonly ValueAndParentIfPinComparer ByValueAndParentIfPin = new ValueAndParentIfPinComparer();

        /// <summary>
        /// Compares purely by reference and ignores any Equals override on T.
        /// RuntimeHelpers.GetHashCode keeps the hash tied to the instance even when T overrides
        /// GetHashCode.
        /// </summary>
        public sealed class ReferenceEqualityComparer<T> : IEqualityComparer<T>
        {
            /// <summary>
            /// Gets a default static instance of <see cref="ReferenceEqualityComparer{T}"/>
            /// </summary>
            public static IEqualityComparer<T> Default { get; } = new ReferenceEqualityComparer<T>();

            bool IEqualityComparer<T>.Equals(T x, T y)
            {
                // A null x equals only a null y; for a non-null x, ReferenceEquals already reports
                // false when y is null.
                return x == null ? y == null : ReferenceEquals(x, y);
            }

            int IEqualityComparer<T>.GetHashCode(T obj)
            {
                return RuntimeHelpers.GetHashCode(obj);
            }
        }

        public sealed class IdentityComparer : EqualityComparer<IElement>
        {
            /// <summary>
            /// Identical references, including two nulls, return true before any id is read.
            /// </summary>
            public override bool Equals(IElement x, IElement y)
            {
                if (ReferenceEquals(x, y))
                    return true;
                if (x == null || y == null)
                    return false;

                var identity = x.Identity;
                // Only x's Identity decides whether the id path is taken; e.g. Identity 5 on both
                // sides gives true, 5 against 0 gives false.
                if (identity > 0)
                    return identity == y.Identity;

                // Fallback to reference equality for legacy elements
                return ReferenceEquals(x, y);
            }

            /// <summary>
            /// Mirrors Equals: a positive Identity hashes the id, so distinct instances with equal
            /// ids land in the same bucket. Null yields 0 despite the DisallowNull attribute.
            /// </summary>
            public override int GetHashCode([DisallowNull] IElement obj)
            {
                if (obj == null)
                    return 0;

                var identity = obj.Identity;
                if (identity > 0)
                    return identity.GetHashCode();

                // Fallback to reference equality for legacy elements
                return obj.GetHashCode();
            }
        }

        /// <summary>
        /// Same scheme as IdentityComparer, keyed on the symbol's TracingId instead of an element
        /// Identity.
        /// </summary>
        public sealed class DefinitionIdentityComparer : EqualityComparer<ISymbol>
        {
            public override bool Equals(ISymbol x, ISymbol y)
            {
                if (ReferenceEquals(x, y))
                    return true;
                if (x == null || y == null)
                    return false;

                var tracingId = x.TracingId;
                if (tracingId > 0)
                    return tracingId == y.TracingId;

                // Fallback to reference equality for legacy elements
                return ReferenceEquals(x, y);
            }

            /// <summary>
            /// A positive TracingId is hashed so symbols that Equals matches by id share a hash;
            /// null yields 0.
            /// </summary>
            public override int GetHashCode([DisallowNull] ISymbol obj)
            {
                if (obj == null)
                    return 0;

                var tracingId = obj.TracingId;
                if (tracingId > 0)
                    return tracingId.GetHashCode();

                // Fallback to reference equality for legacy elements
                return obj.GetHashCode();
            }
        }

        public sealed class ValueComparer : IEqualityComparer<Element>, IEqualityComparer<Node>, IEqualityComparer<IElement>
        {
            /// <summary>
            /// The null-conditional lookups make two nulls equal (both sides null) and a null
            /// against a non-null element unequal.
            /// </summary>
            public bool Equals(Element x, Element y) => ReferenceEquals(x?.Green, y?.Green);

            /// <summary>
            /// Hashes the Green object, so wrappers that Equals matches share a hash; null gives 0.
            /// </summary>
            public int GetHashCode(Element obj) => obj?.Green.GetHashCode() ?? 0;

            public bool Equals(Node x, Node y) => ReferenceEquals(x?.Green, y?.Green);

            public int GetHashCode(Node obj) => obj?.Green.GetHashCode() ?? 0;

            /// <summary>
            /// Identical instances match at once; otherwise the arguments are compared through the
            /// Element overload.
            /// </summary>
            public bool Equals(IElement x, IElement y)
            {
                if (ReferenceEquals(x, y))
                    return true;

                // The as casts turn an IElement that is not an Element into null.
                return Equals(x as Element, y as Element);
            }

            public int GetHashCode(IElement obj)
            {
                return GetHashCode(obj as Element);
            }
        }

        public sealed class ValueAndParentIfPinComparer : IEqualityComparer<DataHub>
        {
            public bool Equals(DataHub x, DataHub y)
            {
                // The Green objects must match first. For a pin on a node or region, the parents'
                // Green objects must also match, so two pins sharing Green but sitting on
                // different nodes are unequal. Non-pin hubs need only the Green match.
                if (ReferenceEquals(x?.Green, y?.Green))
                {
                    if (x != null && x.IsPinOnNodeOrRegion())
                    {
                        return ReferenceEquals(x?.Parent?.Green, y?.Parent.Green);
                    }
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Uses only Green, which stays consistent with Equals: the parent check only narrows
            /// equality, and equal hubs always share a Green.
            /// </summary>
            public int GetHashCode(DataHub obj) => obj?.Green.GetHashCode() ?? 0;
        }
    }
}
