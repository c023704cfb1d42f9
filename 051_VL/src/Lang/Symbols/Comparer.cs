/*
 * Equality comparers that decide whether pins, nodes, concrete types and definitions share a
 * signature. Pins can be compared by type alone, by name alone, or by name, type and default value
 * together. Node signatures compare name and category and then the input and output pins in order
 * with the three-field pin comparer; type signatures compare name, category, parameters and
 * operation definitions through the node comparer. DefinitionComparer dispatches to the node or
 * type comparer depending on what both arguments are.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Stride.Core.Mathematics;

namespace VL.Lang.Symbols
{
    static class PinComparer
    {
        public static readonly ByTypeComparer ByType = new ByTypeComparer();

        public static readonly ByNameComparer ByName = new ByNameComparer();

        public static readonly ByNameTypeAndValueComparer ByNameTypeAndValue = new ByNameTypeAndValueComparer();

        public class ByTypeComparer : IEqualityComparer<IPinDefinitionSymbol>
        {
            public bool Equals(IPinDefinitionSymbol x, IPinDefinitionSymbol y)
            {
                // The reference check also makes two nulls equal; a single null never equals
                // anything.
                if (ReferenceEquals(x, y))
                    return true;
                if (x is null || y is null)
                    return false;

                // Covariance is allowed, so two pins can be equal without having identical types.
                return PatchAndDataflowHelpers.TypeEquals(x.Type, y.Type, allowCovariance: true);
            }

            public int GetHashCode(IPinDefinitionSymbol obj) => obj.Type.GetHashCode();
        }

        public class ByNameComparer : IEqualityComparer<IPinDefinitionSymbol>
        {
            public bool Equals(IPinDefinitionSymbol x, IPinDefinitionSymbol y)
            {
                if (ReferenceEquals(x, y))
                    return true;
                if (x is null || y is null)
                    return false;

                // Plain string equality on the names; type and default value are ignored.
                return x.Name == y.Name;
            }

            public int GetHashCode(IPinDefinitionSymbol obj) => obj.Name.GetHashCode();
        }

        public class ByNameTypeAndValueComparer : IEqualityComparer<IPinDefinitionSymbol>
        {
            public bool Equals(IPinDefinitionSymbol x, IPinDefinitionSymbol y)
            {
                if (ReferenceEquals(x, y))
                    return true;
                if (x is null || y is null)
                    return false;

                // Pins match only when name, type (covariance allowed) and default value (compared by
                // its serialized form) all agree.
                return x.Name == y.Name
                    &&  PatchAndDataflowHelpers.TypeEquals(x.Type, y.Type, allowCovariance: true)
                    && object.Equals(x.DefaultValue, y.DefaultValue);
            }

            /// <summary>
            /// Only the name feeds the hash, so pins that are equal on all three fields always
            /// share a hash.
            /// </summary>
            public int GetHashCode(IPinDefinitionSymbol obj) => (obj.Name).GetHashCode();
        }
    }

    static class NodeComparer
    {
        public static BySignatureComparer BySignature = new BySignatureComparer();

        public class BySignatureComparer : System.Collections.Generic.IEqualityComparer<INodeDefinitionSymbol>
        {
            public bool Equals(INodeDefinitionSymbol x, INodeDefinitionSymbol y)
            {
                if (ReferenceEquals(x, y))
                    return true;
                if (x is null || y is null)
                    return false;

                // Pins are compared position by position, so the same pins in another order, or
                // one extra pin, give false. Example: inputs (X, Y) against (Y, X) are unequal
                // even with matching types.
                return x.Name == y.Name
                    && x.ParentCategory == y.ParentCategory
                    && x.Inputs.SequenceEqual(y.Inputs, PinComparer.ByNameTypeAndValue)
                    && x.Outputs.SequenceEqual(y.Outputs, PinComparer.ByNameTypeAndValue); ;
            }

            /// <summary>
            /// Name and category both have to match in Equals, so equal nodes always get the same
            /// hash.
            /// </summary>
            public int GetHashCode(INodeDefinitionSymbol obj) => 
                obj.Name.GetHashCode() ^ obj.ParentCategory.GetHashCode();
        }
    }

    static class TypeComparer
    {
        public static BySignatureComparer BySignature = new BySignatureComparer();

        public class BySignatureComparer : System.Collections.Generic.IEqualityComparer<IConcreteTypeSymbol>
        {
            public bool Equals(IConcreteTypeSymbol x, IConcreteTypeSymbol y)
            {
                if (ReferenceEquals(x, y))
                    return true;
                if (x is null || y is null)
                    return false;

                // Parameters use their own default equality; operations are cast up to the node
                // interface and compared in order with the node signature comparer.
                return x.Name == y.Name
                    && x.ParentCategory == y.ParentCategory
                    && x.Parameters.SequenceEqual(y.Parameters)
                    && ImmutableArray<INodeDefinitionSymbol>.CastUp(x.OperationDefinitions).SequenceEqual(y.OperationDefinitions, NodeComparer.BySignature); ;
            }

            public int GetHashCode(IConcreteTypeSymbol obj) =>
                obj.Name.GetHashCode() ^ obj.ParentCategory.GetHashCode();
        }
    }

    static class DefinitionComparer
    {
        public static BySignatureComparer BySignature = new BySignatureComparer();

        public class BySignatureComparer : System.Collections.Generic.IEqualityComparer<IDefinitionSymbol>
        {
            public bool Equals(IDefinitionSymbol x, IDefinitionSymbol y)
            {
                if (ReferenceEquals(x, y))
                    return true;
                if (x is null || y is null)
                    return false;

                // Only a pair of nodes or a pair of concrete types can be equal; a node against a
                // type, or any other kind of definition, gives false.
                if (x is INodeDefinitionSymbol nodeX && y is INodeDefinitionSymbol nodeY)
                {
                    return NodeComparer.BySignature.Equals(nodeX, nodeY);
                }

                if (x is IConcreteTypeSymbol typeX && y is IConcreteTypeSymbol typeY)
                {
                    return TypeComparer.BySignature.Equals(typeX, typeY);
                }

                return false;
            }

            public int GetHashCode(IDefinitionSymbol obj) =>
                obj.Name.GetHashCode() ^ obj.ParentCategory.GetHashCode();
        }
    }
}
