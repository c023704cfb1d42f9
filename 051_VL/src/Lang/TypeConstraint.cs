/*
 * Holds one type-inference constraint, source subtype of sink or source equal to sink, with its
 * originating symbols and a message list. Static factories build constraints from a link, from
 * earlier constraints, from imported supertypes, or by substituting type mappings. The
 * substitution path appends directly; the others go through AddMeaningFullConstraint.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.Immutable;
using VL.Lang.Symbols;
using VL.Model;

namespace VL.Lang
{
    /// <summary>
    /// Represents a type constraint that is 
    /// either Source <: Sink
    /// or     Source = Sink
    /// </summary>
    public class TypeConstraint
    {
        public ITypeSymbol SourceType;
        public ITypeSymbol SinkType;
        public bool MustBeEqual;

        /// <summary>
        /// ToList in the constructor stores a separate list, so a lazy or later-changed caller
        /// sequence cannot alter these symbols.
        /// </summary>
        public IEnumerable<ISymbol> ToBeRemovedSymbols;

        public Messages<ElementId> Messages;

        public TypeConstraint(ITypeSymbol sourceType, ITypeSymbol sinkType, bool mustBeEqual, IEnumerable<ISymbol> symbols)
        {
            this.SourceType = sourceType;
            this.SinkType = sinkType;
            this.MustBeEqual = mustBeEqual;
            this.ToBeRemovedSymbols = symbols.ToList();
            Messages = new Messages<ElementId>();
        }

        /// <summary>
        /// Keeps source, sink and equality flag but drops the origin symbols and starts with empty
        /// messages.
        /// </summary>
        public static TypeConstraint StupidClone(TypeConstraint c)
        {
            return new TypeConstraint(c.SourceType, c.SinkType, c.MustBeEqual, Enumerable.Empty<ISymbol>());
        }

        public override string ToString()
        {
            return MustBeEqual
                ? String.Format("Source {0} = Sink {1}", SourceType, SinkType)
                : String.Format("Source {0} <: Sink {1}", SourceType, SinkType);
        }

        private static TypeConstraint CreateByConstraints(ITypeSymbol sourceType, ITypeSymbol sinkType, bool mustBeEqual, IEnumerable<TypeConstraint> originatingConstraints)
        {
            // A derived constraint inherits all originating symbols, with duplicates removed by
            // Distinct.
            return new TypeConstraint(sourceType, sinkType, mustBeEqual, originatingConstraints.SelectMany(c => c.ToBeRemovedSymbols).Distinct());
        }

        public static void AddByLink(List<TypeConstraint> constraints, ILinkSymbol link)
        {
            var sourceType = link.DataSource.SourceType;
            // A link whose source or sink has no resolved type yet adds no constraint.
            if (sourceType == null)
                return;

            var sinkType = link.DataSink.SinkType;
            if (sinkType == null)
                return;

            // Reference links demand equal types, others only subtyping; the link itself is the
            // sole origin symbol.
            var constraint = new TypeConstraint(sourceType, sinkType, mustBeEqual: link.IsReference, symbols: link.YieldReturn());
            constraints.AddMeaningFullConstraint(constraint);
        }

        public static void AddByConstraints(List<TypeConstraint> constraints, ITypeSymbol sourceType, ITypeSymbol sinkType, bool mustBeEqual, IEnumerable<TypeConstraint> originatingConstraints)
        {
            constraints.AddMeaningFullConstraint(CreateByConstraints(sourceType, sinkType, mustBeEqual, originatingConstraints));
        }

        public static ImmutableArray<TypeConstraint> AddByImport(ITypeParameterSymbol parameter, IEnumerable<ITypeSymbol> supertypes)
        {
            // MoveToImmutable requires the builder's count to equal this capacity, the supertype
            // count, exactly.
            var constraints = ImmutableArray.CreateBuilder<TypeConstraint>(supertypes.Count());
            foreach (var supertype in supertypes)
                constraints.AddMeaningFullConstraint(new TypeConstraint(parameter, supertype, mustBeEqual: false, symbols: Enumerable.Empty<ISymbol>()));

            return constraints.MoveToImmutable();
        }

        /// <summary>
        /// Applies the mappings to clones of source and sink, keeps the equality flag, and appends
        /// unconditionally; a non-null node becomes the sole origin symbol.
        /// </summary>
        public static void AddBySubstitution(IList<TypeConstraint> constraints, TypeConstraint constraint, ImmutableArray<TypeMapping> mappings, ISymbol node)
        {
            var sourceType = constraint.SourceType.CreateCloneBySubstitution(mappings);
            var sinkType = constraint.SinkType.CreateCloneBySubstitution(mappings);
            var newConstraint = new TypeConstraint(sourceType, sinkType, constraint.MustBeEqual, node.YieldReturnIfNotNull());
            constraints.Add(newConstraint);
        }

        /// <summary>
        /// Same steps as the ImmutableArray overload, with the mappings given as a read-only
        /// dictionary.
        /// </summary>
        public static void AddBySubstitution(IList<TypeConstraint> constraints, TypeConstraint constraint, IReadOnlyDictionary<ITypeSymbol, ITypeSymbol> mappings, ISymbol node)
        {
            var sourceType = constraint.SourceType.CreateCloneBySubstitution(mappings);
            var sinkType = constraint.SinkType.CreateCloneBySubstitution(mappings);
            var newConstraint = new TypeConstraint(sourceType, sinkType, constraint.MustBeEqual, node.YieldReturnIfNotNull());
            constraints.Add(newConstraint);
        }

        public IConcreteTypeSymbol GetConcreteTypeWhenBaked()
        {
            // Returns the source type if it is concrete, otherwise the sink; if neither is
            // concrete the cast throws InvalidCastException.
            return (IConcreteTypeSymbol)(SourceType is IConcreteTypeSymbol ? SourceType : SinkType);
        }
    }
}
