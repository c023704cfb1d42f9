/*
 * Models one relation between a source type and a sink type, along with the reason it arose, the
 * symbols tied to it and any attached messages. Instances are mutable. When a duplicate is added
 * to a list through AddDistinctConstraint, the existing instance absorbs the newcomer's symbols,
 * messages, relation and reason. Equality looks only at source, sink and relation.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

namespace VL.Lang.Symbols
{
    public class TypeConstraint : IEquatable<TypeConstraint>
    {
        public ITypeSymbol SourceType;
        public ITypeSymbol SinkType;
        public TypeConstraintRelation Relation;
        public ConstraintReason Reason;
        /// <summary>
        /// Symbols carried along with the constraint. Merging and CreateByConstraints union these
        /// sets, so a derived constraint holds the symbols of every constraint it came from.
        /// </summary>
        public ImmutableHashSet<ISymbol> ToBeRemovedSymbols;
        public Messages Messages;

        /// <summary>
        /// Shared rendering used by ToString, which leaves parameter constraints and the smell flag
        /// out of the type strings.
        /// </summary>
        private static readonly SymbolRendering FRendering = SymbolRendering.DefaultRendering
            .WithoutFlag(SymbolRendering.Flags.ShowParameterConstraints)
            .WithoutFlag(SymbolRendering.Flags.IncludeSmell)
            .WithToToBeIncludedParents(0);

        public TypeConstraint(ITypeSymbol sourceType, ITypeSymbol sinkType, TypeConstraintRelation relation, ImmutableHashSet<ISymbol> symbols, ConstraintReason reason)
        {
            this.SourceType = sourceType;
            this.SinkType = sinkType;
            this.Relation = relation;
            this.ToBeRemovedSymbols = symbols;
            this.Messages = VL.Lang.Messages.Empty;
            this.Reason = reason;
        }

        /// <summary>
        /// A null symbol yields an empty set rather than a set holding null.
        /// </summary>
        public TypeConstraint(ITypeSymbol sourceType, ITypeSymbol sinkType, TypeConstraintRelation relation, ISymbol symbol, ConstraintReason reason)
            : this(sourceType, sinkType, relation, symbol != null ? ImmutableHashSet.Create(symbol) : ImmutableHashSet<ISymbol>.Empty, reason)
        {
        }

        /// <summary>
        /// Shares the same immutable symbol set and adds the Cloned flag to the reason. Messages
        /// start empty again because the constructor resets them.
        /// </summary>
        public TypeConstraint Clone()
        {
            return new TypeConstraint(SourceType, SinkType, Relation, ToBeRemovedSymbols, Reason | ConstraintReason.Cloned);
        }

        public override string ToString()
        {
            string sourceType = SourceType.GetInfoString(FRendering);
            string sinkType = SinkType.GetInfoString(FRendering);
            // Example: a Fixable Subtype constraint from A to B renders as "FIXABLE: " followed by
            // the reason, then "A <: B". A relation outside the three handled cases throws.
            var smell = Reason.HasFlag(ConstraintReason.Fixable) ? "FIXABLE: " : "";
            switch (Relation)
            {
                case TypeConstraintRelation.Subtype:
                    return $"{smell}{Reason}  {sourceType} <: {sinkType} ";
                case TypeConstraintRelation.EqualIfValueType:
                    return $"{smell}{Reason}  {sourceType} <:= {sinkType} ";
                case TypeConstraintRelation.Equal:
                    return $"{smell}{Reason}  {sourceType} = {sinkType}";
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Unions the to-be-removed symbols of every originating constraint and marks the reason
        /// StemsFromManyConstraints. The origins' relations and messages are not carried over.
        /// </summary>
        static TypeConstraint CreateByConstraints(ITypeSymbol sourceType, ITypeSymbol sinkType, TypeConstraintRelation relation, IEnumerable<TypeConstraint> originatingConstraints)
        {
            return new TypeConstraint(sourceType, sinkType, relation, 
                originatingConstraints.SelectMany(c => c.ToBeRemovedSymbols).ToImmutableHashSet(), 
                ConstraintReason.StemsFromManyConstraints);
        }

        /// <summary>
        /// Returns the instance now held in the list. That is either the new constraint or an
        /// existing one with the same source and sink that absorbed it.
        /// </summary>
        public static TypeConstraint AddByConstraints(List<TypeConstraint> constraints, ITypeSymbol sourceType, ITypeSymbol sinkType, TypeConstraintRelation relation, IEnumerable<TypeConstraint> originatingConstraints)
        {
            var c = TypeConstraint.CreateByConstraints(sourceType, sinkType, relation, originatingConstraints);
            constraints.AddDistinctConstraint(ref c);
            return c;
        }

        public bool Equals(TypeConstraint other)
        {
            if (other == null)
                return false;
            // Reason, symbols and messages are ignored, so constraints that differ only in origin
            // compare equal.
            return SourceType.Equals(other.SourceType) && SinkType.Equals(other.SinkType) && Relation == other.Relation;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as TypeConstraint);
        }

        public override int GetHashCode()
        {
            // Relation is left out of the hash. This stays consistent with Equals, since equal
            // constraints always share source and sink.
            return SourceType.GetHashCode() ^ SinkType.GetHashCode();
        }
    }
}
