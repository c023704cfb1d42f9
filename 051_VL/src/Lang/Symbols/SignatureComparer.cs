/*
 * Structural equality comparers for VL symbols: pins, types, type parameters, slots, node
 * definitions and definitions in general. They compare parts such as name, category, attributes,
 * pins, parameters and members rather than object identity. The comparers call each other
 * recursively: NodeComparer uses the pin and type comparers, and ConcreteTypeComparer uses the
 * node, slot and type-parameter comparers. Thread-static state is used during a comparison: a pair
 * cache, recursion guards, and the optional CurrentBlob filter. This state is created by the
 * outermost call and discarded when that call returns.
 */
using System.Collections;
using System.Collections.Concurrent;
using VL.Core.Import;
using VL.Model;

namespace VL.Lang.Symbols;

public static class SignatureComparer
{
    /// <summary>
    /// Optional thread-local set of tracing ids. When non-null, a non-instance node (including one
    /// whose containing type's id is listed) or a non-instance concrete type whose id is not in it
    /// compares unequal. Only the left-hand symbol is checked. Callers set and clear it on the
    /// thread doing the comparison.
    /// </summary>
    [ThreadStatic]
    public static HashSet<uint>? CurrentBlob;

    /// <summary>
    /// Shared stateless instances, so callers can pass them to SequenceEqual or collections without
    /// allocating.
    /// </summary>
    public readonly static PinByTypeComparer PinByType = new PinByTypeComparer();
    public readonly static PinByNameComparer PinByName = new PinByNameComparer();
    public readonly static PinByNameTypeAndValueComparer PinByNameTypeAndValue = new PinByNameTypeAndValueComparer();

    /// <summary>
    /// Treats two pins as equal when their types match under TreatParametersAsEqualTypeComparer;
    /// names and all other pin data are ignored.
    /// </summary>
    public sealed class PinByTypeComparer : IEqualityComparer<IPinDefinitionSymbol>
    {
        readonly TreatParametersAsEqualTypeComparer typeComparerer = new TreatParametersAsEqualTypeComparer();

        public bool Equals(IPinDefinitionSymbol x, IPinDefinitionSymbol y)
        {
            if (x == y)
                return true;
            if (x == null || y == null)
                return false;

            // Two pins typed with type parameters of the same name count as equal even if the
            // parameters come from different declarations.
            return typeComparerer.Equals(x.Type, y.Type);
        }

        public int GetHashCode(IPinDefinitionSymbol obj)
        {
            return typeComparerer.GetHashCode(obj.Type);
        }
    }

    public sealed class PinByNameComparer : IEqualityComparer<IPinDefinitionSymbol>
    {
        public bool Equals(IPinDefinitionSymbol x, IPinDefinitionSymbol y)
        {
            if (x == y)
                return true;
            if (x == null || y == null)
                return false;

            return x.Name == y.Name;
        }

        public int GetHashCode(IPinDefinitionSymbol obj)
        {
            // Hashing only the name keeps this consistent with Equals, which compares names alone.
            return obj.Name.GetHashCode();
        }
    }

    /// <summary>
    /// Strict pin comparison used by NodeComparer for input and output lists. It checks name,
    /// visibility, exposition, group edit mode, default value, exact type and attributes, in that
    /// order. It returns false on the first difference.
    /// </summary>
    public sealed class PinByNameTypeAndValueComparer : IEqualityComparer<IPinDefinitionSymbol>
    {
        public bool Equals(IPinDefinitionSymbol x, IPinDefinitionSymbol y)
        {
            if (x == y)
                return true;
            if (x == null || y == null)
                return false;

            if (x.Name != y.Name)
                return false;

            if (x.Visibility != y.Visibility)
                return false;

            if (x.Exposition != y.Exposition)
                return false;

            if (x.PinGroupEditMode != y.PinGroupEditMode)
                return false;

            if (!Equals(x.DefaultValue, y.DefaultValue))
                return false;

            if (!SignatureComparer.TypeComparer.Default.Equals(x.Type, y.Type))
                return false;

            // These extra settings are compared only when both pins are backed by IPin model
            // elements; otherwise they are skipped.
            if (x.Element is IPin px && y.Element is IPin py)
            {
                if (px.NodeOrRegionChoice != py.NodeOrRegionChoice)
                    return false;
                if (px.SupportedBorderControlPoints != py.SupportedBorderControlPoints)
                    return false;
                if (px.BorderControlPointConstraint != py.BorderControlPointConstraint)
                    return false;
            }

            // Attributes are compared in order with their default equality, so the same attributes
            // in a different order are unequal.
            if (!x.Attributes.SequenceEqual(y.Attributes))
                return false;

            return true;
        }

        /// <summary>
        /// Any two equal pins share a name, so hashing the name alone is consistent with the fuller
        /// Equals.
        /// </summary>
        public int GetHashCode(IPinDefinitionSymbol obj)
        {
            return obj.Name.GetHashCode();
        }
    }

    /// <summary>
    /// Type equality that relaxes only type parameters: two type parameters match by name alone,
    /// and that rule propagates into generic type arguments.
    /// </summary>
    public sealed class TreatParametersAsEqualTypeComparer : IEqualityComparer<ITypeSymbol>
    {
        public bool Equals(ITypeSymbol? x, ITypeSymbol? y)
        {
            if (x == y)
                return true;
            if (x is null || y is null)
                return false;

            if (x is IConcreteTypeSymbol concreteX && y is IConcreteTypeSymbol concreteY)
            {
                if (concreteX is GenericTypeInstanceSymbol && x is GenericTypeInstanceSymbol)
                {
                    // Recursing through this comparer means List<T> and List<T> from two different
                    // declarations of T compare equal, while List<T> and List<U> do not.
                    return Equals(concreteX.Definition, concreteY.Definition)
                        && concreteX.Arguments.SequenceEqual(concreteY.Arguments, this);
                }

                // Specialized nested types are judged by their containing type only.
                if (concreteX is SpecializedNestedTypeSymbol && concreteY is SpecializedNestedTypeSymbol)
                {
                    return Equals(concreteX.ContainingType, concreteY.ContainingType);
                }

                // Remaining concrete pairs fall back to the symbol's own equality.
                return x.Equals(y);
            }

            if (x is ITypeParameterSymbol px && y is ITypeParameterSymbol py)
            {
                // Be lax and just compare names for now
                return px.Name == py.Name;
            }

            // Reached when one side is concrete and the other a type parameter, or neither kind
            // matches.
            return false;
        }

        public int GetHashCode(ITypeSymbol obj)
        {
            // Name-based hash, consistent with Equals, since all matching pairs share the name.
            return obj.Name.GetHashCode();
        }
    }

    /// <summary>
    /// Structural node definition equality. Instances are compared by their source definition plus
    /// type arguments or containing type. Non-instance definitions are compared member by member,
    /// including pins and process operations.
    /// </summary>
    public sealed class NodeComparer : IEqualityComparer<INodeDefinitionSymbol>
    {
        public readonly static NodeComparer Default = new NodeComparer();

        public bool Equals(INodeDefinitionSymbol x, INodeDefinitionSymbol y)
        {
            // Only called after CurrentBlob is known to be non-null. A bound node also counts when
            // its containing type's id is in the set.
            bool IsPartOfCurrentBlob(INodeDefinitionSymbol g)
            {
                if (CurrentBlob.Contains(g.TracingId))
                    return true;

                if (g.IsBoundToType && CurrentBlob.Contains(g.ContainingType.TracingId))
                    return true;

                return false;
            }

            if (object.Equals(x, y))
                return true;
            if (x is null || y is null)
                return false;
            // An instance never equals a non-instance definition.
            if (x.IsInstance() != y.IsInstance())
                return false;

            if (x.IsInstance())
            {
                // Generic instances match when their generic definitions match and their type
                // arguments are equal pairwise under TypeComparer.
                if (x is GenericNodeDefinitionInstanceSymbol gix && y is GenericNodeDefinitionInstanceSymbol giy)
                {
                    if (!Equals(gix.GenericDefinition, giy.GenericDefinition))
                        return false;
                    if (!gix.TypeArguments.SequenceEqual(giy.TypeArguments, TypeComparer.Default))
                        return false;
                    return true;
                }
                else if (x is SpecializedNodeDefinitionSymbol six && y is SpecializedNodeDefinitionSymbol siy)
                {
                    // Specialized nodes match when their unspecialized versions match and their
                    // containing types are equal under TypeComparer.
                    if (!Equals(six.UnspecializedVersion, siy.UnspecializedVersion))
                        return false;
                    if (!TypeComparer.Default.Equals(six.ContainingType, siy.ContainingType))
                        return false;
                    return true;
                }
                // Instances of any other kind, or of two different instance kinds, are unequal.
                return false;
            }

            // The blob filter applies only to non-instance definitions, since instances returned
            // earlier.
            if (CurrentBlob != null && !IsPartOfCurrentBlob(x))
                return false;

            if (x.Name != y.Name)
                return false;

            if (x.ParentCategory != y.ParentCategory)
                return false;

            // Type parameters are compared strictly, including variance and constraints, not by
            // name only.
            if (!x.TypeParameters.SequenceEqual(y.TypeParameters, TypeParameterComparer.Default))
                return false;

            // Node parameters are themselves node definitions, so this comparer recurses into
            // them.
            if (!x.NodeParameters.SequenceEqual(y.NodeParameters, this))
                return false;

            if (!x.ApplicationKinds.SequenceEqual(y.ApplicationKinds))
                return false;

            if (!x.Attributes.SequenceEqual(y.Attributes))
                return false;

            // Pins are compared positionally, so reordering inputs or outputs makes the nodes
            // unequal.
            if (!x.Inputs.SequenceEqual(y.Inputs, PinByNameTypeAndValue))
                return false;

            if (!x.Outputs.SequenceEqual(y.Outputs, PinByNameTypeAndValue))
                return false;

            // The process check is driven by x: if x is a process, y must be one too and its
            // operations must match in order.
            if (x is IProcessDefinitionSymbol px)
            {
                if (y is not IProcessDefinitionSymbol py)
                    return false;
                if (!px.Operations.SequenceEqual<INodeDefinitionSymbol>(py.Operations, this))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Combines name, category, type arguments and, for bound nodes, the containing type, each
        /// hashed through TypeComparer where applicable.
        /// </summary>
        public int GetHashCode(INodeDefinitionSymbol obj)
        {
            var hashCode = new HashCode();
            hashCode.Add(obj.Name);
            hashCode.Add(obj.ParentCategory);
            foreach (var typeArgument in obj.TypeArguments)
                hashCode.Add(typeArgument, TypeComparer.Default);
            if (obj.IsBoundToType)
                hashCode.Add<ITypeSymbol>(obj.ContainingType, TypeComparer.Default);
            return hashCode.ToHashCode();
        }
    }

    /// <summary>
    /// Slots match on name, exact type under TypeComparer and ordered attributes.
    /// </summary>
    public sealed class SlotComparer : IEqualityComparer<ISlotSymbol>
    {
        public readonly static SlotComparer Default = new SlotComparer();

        public bool Equals(ISlotSymbol x, ISlotSymbol y)
        {
            if (object.Equals(x, y))
                return true;
            if (x is null || y is null)
                return false;

            if (x.Name != y.Name)
                return false;

            if (!TypeComparer.Default.Equals(x.Type, y.Type))
                return false;

            if (!x.Attributes.SequenceEqual(y.Attributes))
                return false;

            return true;
        }

        public int GetHashCode(ISlotSymbol obj)
        {
            var hashCode = new HashCode();
            hashCode.Add(obj.Name);
            hashCode.Add(obj.Type, TypeComparer.Default);
            return hashCode.ToHashCode();
        }
    }

    /// <summary>
    /// Convenience accessor for the shared DefinitionComparer instance.
    /// </summary>
    public static DefinitionComparer Definition => DefinitionComparer.Default;

    /// <summary>
    /// Dispatcher that sends concrete types to ConcreteTypeComparer and type parameters to
    /// TypeParameterComparer.
    /// </summary>
    public sealed class TypeComparer : IEqualityComparer<ITypeSymbol>
    {
        public readonly static TypeComparer Default = new TypeComparer();

        public bool Equals(ITypeSymbol? x, ITypeSymbol? y)
        {
            if (x is IConcreteTypeSymbol concreteX && y is IConcreteTypeSymbol concreteY)
            {
                return ConcreteTypeComparer.Default.Equals(concreteX, concreteY);
            }

            if (x is ITypeParameterSymbol parameterX && y is ITypeParameterSymbol parameterY)
            {
                return TypeParameterComparer.Default.Equals(parameterX, parameterY);
            }

            // Mixed kinds, and any pair involving null, give false.
            return false;
        }

        public int GetHashCode(ITypeSymbol obj)
        {
            if (obj is IConcreteTypeSymbol concrete)
                return ConcreteTypeComparer.Default.GetHashCode(concrete);
            if (obj is ITypeParameterSymbol parameter)
                return TypeParameterComparer.Default.GetHashCode(parameter);

            // Hashing a symbol that is neither concrete nor a type parameter throws.
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Deep structural comparison of concrete types. Results are memoized per pair, and a recursion
    /// guard lets mutually referencing types compare without infinite recursion.
    /// </summary>
    private sealed class ConcreteTypeComparer : IEqualityComparer<IConcreteTypeSymbol>
    {
        public readonly static ConcreteTypeComparer Default = new ConcreteTypeComparer();

        /// <summary>
        /// Pairs currently being compared further up the call stack; a repeated pair is assumed
        /// equal.
        /// </summary>
        [ThreadStatic]
        static HashSet<(IConcreteTypeSymbol, IConcreteTypeSymbol)>? s_treatAsEqual;

        /// <summary>
        /// Per-comparison memo of pair results, shared by nested calls and dropped when the
        /// outermost call returns.
        /// </summary>
        [ThreadStatic]
        static Dictionary<(IConcreteTypeSymbol, IConcreteTypeSymbol), bool>? s_cache;

        public bool Equals(IConcreteTypeSymbol? x, IConcreteTypeSymbol? y)
        {
            // At the outermost call oldCache is null, so the finally block clears the cache again.
            // Nested calls restore the same dictionary.
            var oldCache = s_cache;
            try
            {
                var cache = s_cache ??= new Dictionary<(IConcreteTypeSymbol, IConcreteTypeSymbol), bool>();

                if (!cache.TryGetValue((x, y), out var result))
                {
                    // A pair whose comparison is still in progress is not yet cached, so a cycle
                    // reaches EqualsCore again and is stopped by s_treatAsEqual.
                    cache[(x, y)] = result = EqualsCore(x, y);
                }

                return result;
            }
            finally
            {
                s_cache = oldCache;
            }
        }

        /// <summary>
        /// Generic instances compare by definition and arguments. Other types compare by tracing
        /// id, name, kind, category, attributes and patched flag. Patched types also compare
        /// parameters, node parameters, supertypes, slots and operations.
        /// </summary>
        private bool EqualsCore(IConcreteTypeSymbol? x, IConcreteTypeSymbol? y)
        {
            if (object.Equals(x, y))
                return true;
            if (x is null || y is null)
                return false;

            if (x.IsTypeInstance != y.IsTypeInstance)
                return false;

            if (x.IsTypeInstance)
            {
                if (!Equals(x.Definition, y.Definition))
                    return false;
                if (!x.Arguments.SequenceEqual(y.Arguments, TypeComparer.Default))
                    return false;
                return true;
            }

            // With a blob set, types whose tracing id is outside it are never equal, even to
            // themselves unless identical.
            if (CurrentBlob != null && !CurrentBlob.Contains(x.TracingId))
                return false;

            if (x.TracingId != y.TracingId)
                return false;

            if (x.Name != y.Name)
                return false;

            if (x.Kind != y.Kind)
                return false;

            if (x.ParentCategory != y.ParentCategory)
                return false;

            if (!x.Attributes.SequenceEqual(y.Attributes))
                return false;

            if (x.IsPatched != y.IsPatched)
                return false;

            // For types that are not patched, matching metadata is not enough; their own Equals
            // decides.
            if (!x.IsPatched)
                return x.Equals(y);

            // Cheap length checks run before the recursion guard and the costly element-by-element
            // comparisons.
            if (x.Parameters.Length != y.Parameters.Length)
                return false;
            if (x.NodeParameters.Length != y.NodeParameters.Length)
                return false;
            if (x.DirectSuperTypes.Length != y.DirectSuperTypes.Length)
                return false;
            if (x.OperationDefinitions.Length != y.OperationDefinitions.Length)
                return false;
            if (x.Slots.Length != y.Slots.Length)
                return false;

            var oldTreatAsEqual = s_treatAsEqual;
            var treatAsEqual = s_treatAsEqual ??= new HashSet<(IConcreteTypeSymbol, IConcreteTypeSymbol)>();
            // Example: patched type A has a slot of type B, and B a slot of type A. Comparing A
            // with A' adds (A, A') and then compares B with B', which reaches (A, A') again. The
            // pair is found here and assumed equal, so the cycle ends.
            if (treatAsEqual.Contains((x, y)))
                return true;
            treatAsEqual.Add((x, y));
            try
            {
                if (!x.Parameters.SequenceEqual(y.Parameters, TypeParameterComparer.Default))
                    return false;
                if (!x.NodeParameters.SequenceEqual(y.NodeParameters, NodeComparer.Default))
                    return false;
                if (!x.DirectSuperTypes.SequenceEqual(y.DirectSuperTypes, this))
                    return false;
                if (!x.Slots.SequenceEqual(y.Slots, SlotComparer.Default))
                    return false;
                if (!x.OperationDefinitions.SequenceEqual<INodeDefinitionSymbol>(y.OperationDefinitions, NodeComparer.Default))
                    return false;
                return true;
            }
            finally
            {
                // The pair is removed so later, unrelated comparisons re-check it. At the
                // outermost level the set itself is dropped.
                treatAsEqual.Remove((x, y));
                s_treatAsEqual = oldTreatAsEqual;
            }
        }

        public int GetHashCode(IConcreteTypeSymbol obj)
        {
            var hashCode = new HashCode();
            hashCode.Add(obj.Name);
            hashCode.Add(obj.ParentCategory);
            foreach (var argument in obj.Arguments)
                hashCode.Add(argument, TypeComparer.Default);
            return hashCode.ToHashCode();
        }
    }

    /// <summary>
    /// Strict type parameter equality: name, variance, reference/value/unmanaged/constructor
    /// constraints, then type constraints.
    /// </summary>
    private sealed class TypeParameterComparer : IEqualityComparer<ITypeParameterSymbol>
    {
        public readonly static TypeParameterComparer Default = new TypeParameterComparer();

        [ThreadStatic]
        static HashSet<(ITypeParameterSymbol, ITypeParameterSymbol)>? s_treatAsEqual;

        public bool Equals(ITypeParameterSymbol x, ITypeParameterSymbol y)
        {
            if (object.Equals(x, y))
                return true;

            if (x.Name != y.Name)
                return false;

            if (x.IsContraVariant != y.IsContraVariant)
                return false;

            if (x.IsCoVariant != y.IsCoVariant)
                return false;

            if (x.MustBeReferenceType != y.MustBeReferenceType)
                return false;

            if (x.MustBeValueType != y.MustBeValueType)
                return false;

            if (x.MustBeUnmanaged != y.MustBeUnmanaged)
                return false;

            if (x.MustHaveDefaultConstructor != y.MustHaveDefaultConstructor)
                return false;

            // Constraints may refer back to the parameters being compared, so an in-progress pair
            // is treated as equal to stop the recursion.
            var oldTreatAsEqual = s_treatAsEqual;
            var treatAsEqual = s_treatAsEqual ??= new HashSet<(ITypeParameterSymbol, ITypeParameterSymbol)>();
            if (treatAsEqual.Contains((x, y)))
                return true;
            treatAsEqual.Add((x, y));
            try
            {
                // Constraints are matched in order by their sink types under TypeComparer.
                return x.TypeConstraints.SequenceEqual(y.TypeConstraints, (a, b) => TypeComparer.Default.Equals(a.SinkType, b.SinkType));
            }
            finally
            {
                treatAsEqual.Remove((x, y));
                s_treatAsEqual = oldTreatAsEqual;
            }
        }

        public int GetHashCode(ITypeParameterSymbol obj)
        {
            // Equal parameters share a name, so the name hash is consistent.
            return obj.Name.GetHashCode();
        }
    }

    /// <summary>
    /// Entry point for any definition symbol: nodes and concrete types get structural comparison,
    /// anything else uses plain Equals.
    /// </summary>
    public sealed class DefinitionComparer : IEqualityComparer<IDefinitionSymbol>
    {
        public readonly static DefinitionComparer Default = new DefinitionComparer();

        public bool Equals(IDefinitionSymbol x, IDefinitionSymbol y)
        {
            if (x is INodeDefinitionSymbol nodeX && y is INodeDefinitionSymbol nodeY)
                return NodeComparer.Default.Equals(nodeX, nodeY);

            if (x is IConcreteTypeSymbol concreteX && y is IConcreteTypeSymbol concreteY)
                return ConcreteTypeComparer.Default.Equals(concreteX, concreteY);

            // Also covers mixed kinds, such as a node against a type.
            return object.Equals(x, y);
        }

        public int GetHashCode(IDefinitionSymbol obj)
        {
            // Name and category both feed the hash, so definitions that differ only in category
            // usually land in different buckets.
            return obj.Name.GetHashCode() ^ obj.ParentCategory.GetHashCode();
        }
    }
}
