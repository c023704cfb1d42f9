/*
 * Supplies the list operations and type-matching checks used while solving type constraints.
 * CouldBeEqualTo and CouldMatchSuperType compare concrete types structurally. Where a type
 * variable sits in a generic argument, they emit new constraints instead of failing. Those
 * constraints are gathered in a pooled scratch list and appended to the caller's list through
 * AddDistinctConstraint only after the whole comparison succeeds, so a failed attempt adds
 * nothing. HasImplicitConversion and FindCommonSource build on these checks to accept wrapping
 * conversions and to pick a type that every sink accepts.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using VL.Core.Utils;
using static VL.Lang.Symbols.ConstraintReason;

namespace VL.Lang.Symbols
{
    public static class UnificationHelpers
    {
        /// <summary>
        /// Removes the first element that is the very same instance as item. List.Remove would use
        /// TypeConstraint.Equals and could remove a different but equal constraint. Returns false
        /// when no instance matches.
        /// </summary>
        public static bool RemoveReference<T>(this List<T> input, T item)
        {
            for (var i = 0; i < input.Count; i++)
            {
                var c = input[i];
                if (object.ReferenceEquals(c, item))
                {
                    input.RemoveAt(i);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Keeps the relation with the greater underlying value, the same rule
        /// AddDistinctConstraint uses when merging.
        /// </summary>
        public static TypeConstraintRelation CombineRelation(TypeConstraintRelation a, TypeConstraintRelation b)
        {
            return (TypeConstraintRelation)Math.Max((int)a, (int)b);
        }

        /// <summary>
        /// Folds all relations with that rule. An empty sequence yields the relation whose value is
        /// 0.
        /// </summary>
        public static TypeConstraintRelation CombinedRelation(this IEnumerable<TypeConstraint> rs)
        {
            var r = 0;
            foreach (var c in rs)
            {
                r = Math.Max(r, (int)c.Relation);
            }
            return (TypeConstraintRelation)r;
        }

        public static bool TypeParameterDependsOnItself(this ITypeParameterSymbol parameter)
        {
            // kickOff skips the self-equality test on the first call, so the answer is true only
            // if a path through sink types leads back to the parameter.
            return TypeParameterDependsOn(parameter, parameter, kickOff: true);
        }

        /// <summary>
        /// Walks the type variables in the sink types of the parameter's constraints, depth-first.
        /// set records visited parameters so that cycles end with false instead of recursing
        /// forever. Example: T has a constraint whose sink mentions U, and U has one whose sink is
        /// T. Asking whether T depends on itself visits T, then U, then reaches T, where the
        /// equality test fires before the visited check and returns true.
        /// </summary>
        public static bool TypeParameterDependsOn(this ITypeParameterSymbol parameter, ISymbol other, bool kickOff = false, HashSet<ITypeParameterSymbol> set = null)
        {
            if (set == null)
                set = new HashSet<ITypeParameterSymbol>();
            if (!kickOff && parameter.Equals(other))
                return true;
            if (!set.Add(parameter))
                return false;

            foreach (var c in parameter.TypeConstraints)
            {
                using (var types = c.SinkType.GetAllTypeVars(false))
                {
                    foreach (var p in types.Value)
                    {
                        if (p.TypeParameterDependsOn(other, set: set))
                            return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// An Equal constraint between identical types, or between two nulls, adds no information
        /// and is dropped.
        /// </summary>
        internal static void AddDistinctConstraint(this List<TypeConstraint> constraints, ITypeSymbol sourceType, ITypeSymbol sinkType, TypeConstraintRelation relation, ISymbol symbol, ConstraintReason reason)
        {
            if (relation == TypeConstraintRelation.Equal && Object.Equals(sourceType, sinkType))
                return;

            var c = new TypeConstraint(sourceType, sinkType, relation, symbol, reason);
            AddDistinctConstraint(constraints, ref c);
        }

        /// <summary>
        /// Overload for callers that do not need the merged instance back.
        /// </summary>
        internal static bool AddDistinctConstraint(this List<TypeConstraint> constraints, TypeConstraint c)
        {
            return AddDistinctConstraint(constraints, ref c);
        }

        /// <summary>
        /// Constraints stay unique by source and sink, whatever their relation. On a match, the
        /// existing one absorbs c's symbols and messages, keeps the greater relation, and ORs the
        /// two reasons with StemsFromManyConstraints; c is then redirected to it. Returns true when
        /// something was added or the relation or reason changed. Returns false otherwise, even if
        /// symbols or messages were merged.
        /// </summary>
        internal static bool AddDistinctConstraint(this List<TypeConstraint> constraints, ref TypeConstraint c)
        {
            foreach (var b in constraints)
            {
                if (b.SinkType.Equals(c.SinkType) && b.SourceType.Equals(c.SourceType))
                {
                    b.ToBeRemovedSymbols = AddRange(b.ToBeRemovedSymbols, c.ToBeRemovedSymbols);
                    b.Messages = b.Messages.AddRange(c.Messages);
                    
                    var r = (TypeConstraintRelation)Math.Max((int)b.Relation, (int)c.Relation);
                    var s = b.Reason | c.Reason | StemsFromManyConstraints;

                    c = b; // Return the constraint to the caller

                    if (r != b.Relation || s != b.Reason)
                    {
                        b.Relation = r;
                        b.Reason = s;
                        return true;
                    }
                    return false;
                }
            }

            constraints.Add(c);
            return true;
        }

        /// <summary>
        /// Builds a new set from input plus the items of input2. input itself stays unchanged, and
        /// duplicates collapse in the set.
        /// </summary>
        public static ImmutableHashSet<T> AddRange<T>(ImmutableHashSet<T> input, IEnumerable<T> input2)
        {
            var builder = input.ToBuilder();
            foreach (var s in input2)
                builder.Add(s);
            return builder.ToImmutable();
        }

        /// <summary>
        /// Structural equality test that may succeed by emitting Equal constraints for
        /// type-variable arguments. Both types need the same uninstantiated, unspecialized
        /// definition, matching containing types when bound to a type, and equal argument counts;
        /// concrete arguments recurse. Nested calls collect into the local list, which reaches
        /// allConstraints only on success.
        /// </summary>
        internal static bool CouldBeEqualTo(this IConcreteTypeSymbol concreteType, IConcreteTypeSymbol otherConcreteType, List<TypeConstraint> allConstraints, IEnumerable<TypeConstraint> responsibleConstraints)
        {
            if (concreteType.Equals(otherConcreteType))
                return true;

            var unwrappedConcreteType = concreteType.UninstantiateAndUnspecialize();
            // Without an unwrapped definition there is nothing to compare against, so only the
            // exact equality above could have matched.
            if (unwrappedConcreteType == null || !unwrappedConcreteType.Equals(otherConcreteType.UninstantiateAndUnspecialize()))
                return false;

            using var constrains = Pooled.GetList<TypeConstraint>();
            if (concreteType.IsBoundToType)
            {
                // The types might be covariant there might be a minimal solution
                if (!concreteType.ContainingType.CouldBeEqualTo(otherConcreteType.ContainingType, constrains.Value, responsibleConstraints))
                    return false;
            }

            if (concreteType.Arguments.Length != otherConcreteType.Arguments.Length)
                return false;

            for (int i = 0; i < concreteType.Arguments.Length; i++)
            {
                var arg1 = concreteType.Arguments[i];
                var arg2 = otherConcreteType.Arguments[i];
                if (!Object.Equals(arg1, arg2))
                {
                    if (arg1 is ITypeParameterSymbol || arg2 is ITypeParameterSymbol)
                    {
                        // At least one is a type variable
                        TypeConstraint.AddByConstraints(constrains.Value, arg1, arg2, TypeConstraintRelation.Equal, responsibleConstraints);
                    }
                    else
                    {
                        if (!((IConcreteTypeSymbol)arg1).CouldBeEqualTo((IConcreteTypeSymbol)arg2, constrains.Value, responsibleConstraints))
                            return false;
                    }
                }
            }

            // Commits the gathered constraints only now, after every argument has matched.
            foreach (var c in constrains.Value)
                AddDistinctConstraint(allConstraints, c);

            return true;
        }

        /// <summary>
        /// True only when every bit of Fixable is present in the reason, not merely some of them.
        /// </summary>
        internal static bool StemsFromUserLinkOrTypeAnnotation(this TypeConstraint constraint)
        {
            return (constraint.Reason & ConstraintReason.Fixable) == ConstraintReason.Fixable;
        }

        /// <summary>
        /// Only Fixable constraints may be satisfied by a conversion. Precondition: both sides are
        /// concrete types, since the casts throw otherwise.
        /// </summary>
        internal static bool HasImplicitConversion(this TypeConstraint constraint, List<TypeConstraint> allConstraints)
        {
            if (!constraint.StemsFromUserLinkOrTypeAnnotation())
                return false;
            var source = (IConcreteTypeSymbol)constraint.SourceType;
            var sink = (IConcreteTypeSymbol)constraint.SinkType;
            return HasImplicitConversion(source, sink, allConstraints, [constraint]);
        }

        /// <summary>
        /// Tries, in order, primitive assignment, wrapping into Optional, wrapping into Nullable,
        /// and wrapping into a monadic value that accepts the source. The source must not already
        /// be of that wrapper kind. If the wrapper's first argument is a type variable, it is bound
        /// to the source by an Equal constraint; otherwise it is checked as a supertype of the
        /// source. Example: source Int32 and sink Nullable&lt;T&gt; add Int32 = T and require T to
        /// be a value type.
        /// </summary>
        private static bool HasImplicitConversion(IConcreteTypeSymbol source, IConcreteTypeSymbol sink, List<TypeConstraint> allConstraints, TypeConstraint[] responsibleConstraints)
        {
            if (PrimitiveTypeAssignmentHelpers.IsAssignableTo(source, sink))
                return true;

            if (sink.IsOptional() && !source.IsOptional())
            {
                var arg = sink.Arguments[0];
                // The argument might be a type variable, add the constraint for it
                if (arg is ITypeParameterSymbol parameter)
                {
                    TypeConstraint.AddByConstraints(allConstraints, source, parameter, TypeConstraintRelation.Equal, responsibleConstraints);
                    return true;
                }
                return CouldMatchSuperType(source, (IConcreteTypeSymbol)arg, allConstraints, responsibleConstraints);
            }

            if (sink.IsNullable() && !source.IsNullable())
            {
                var arg = sink.Arguments[0];
                if (arg is ITypeParameterSymbol p)
                {
                    // A frozen parameter keeps its flags, and only the constraint is added.
                    if (p is TypeParameterSymbol parameter && !parameter.IsFrozen)
                        parameter.MustBeValueType = true;
                    TypeConstraint.AddByConstraints(allConstraints, source, arg, TypeConstraintRelation.Equal, responsibleConstraints);
                    return true;
                }
                else
                {
                    return CouldMatchSuperType(source, (IConcreteTypeSymbol)arg, allConstraints, responsibleConstraints);
                }
            }

            if (sink.IsMonadicValueAndAccepts(source) && !source.IsMonadicValue())
            {
                var arg = sink.Arguments[0];
                if (arg is ITypeParameterSymbol p)
                {
                    TypeConstraint.AddByConstraints(allConstraints, source, p, TypeConstraintRelation.Equal, responsibleConstraints);
                    return true;
                }
                else
                {
                    return CouldMatchSuperType(source, (IConcreteTypeSymbol)arg, allConstraints, responsibleConstraints);
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the first constraint sink type that all of the sinks accept, or null if none
        /// does. A strict pass without conversions runs first, and the conversion pass runs only
        /// when every constraint is Fixable. tmpList is cleared per candidate, so constraints from
        /// a rejected candidate never reach allConstraints. Example: with sinks Animal and Cat,
        /// where Cat derives from Animal, Animal fails against Cat, while Cat matches both and is
        /// returned.
        /// </summary>
        internal static IConcreteTypeSymbol FindCommonSource(IEnumerable<TypeConstraint> constraints, List<TypeConstraint> allConstraints)
        {
            using var tmpList = Pooled.GetList<TypeConstraint>();
            using var constraintTypes = Pooled.ToPooledList(constraints.Select(c => (IConcreteTypeSymbol)c.SinkType));

            foreach (var c in constraints)
            {
                var sourceType = (IConcreteTypeSymbol)c.SinkType;
                tmpList.Value.Clear(); // We could take more than one solution

                if (IsAssignableToAll(sourceType, constraintTypes.Value, tmpList.Value, allowImplicitConversion: false))
                {
                    foreach (var f in tmpList.Value)
                        AddDistinctConstraint(allConstraints, f);
                    return sourceType;
                }
            }

            // Now with implicit conversion
            if (constraints.All(c => c.StemsFromUserLinkOrTypeAnnotation()))
            {
                foreach (var c in constraints)
                {
                    var sourceType = (IConcreteTypeSymbol)c.SinkType;
                    tmpList.Value.Clear(); // We could take more than one solution

                    if (IsAssignableToAll(sourceType, constraintTypes.Value, tmpList.Value, allowImplicitConversion: true))
                    {
                        foreach (var f in tmpList.Value)
                            AddDistinctConstraint(allConstraints, f);
                        return sourceType;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Checks source against each sink in turn, falling back to implicit conversion when
        /// allowed. An empty sinks list yields true. Constraints made along the way stay in
        /// allConstraints even if a later sink fails, which is why FindCommonSource passes a
        /// scratch list.
        /// </summary>
        internal static bool IsAssignableToAll(IConcreteTypeSymbol source, List<IConcreteTypeSymbol> sinks, List<TypeConstraint> allConstraints, bool allowImplicitConversion)
        {
            var constraintTypes = sinks;

            foreach (var s in constraintTypes)
            {
                // No responsible constraints are passed, so constraints made here carry empty
                // symbol sets.
                if (!source.CouldMatchSuperType(s, allConstraints, []))
                {
                    if (!allowImplicitConversion || !HasImplicitConversion(source, s, allConstraints, []))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Asks whether sourceType, or one of its supertypes, can match sinkType once the emitted
        /// constraints hold. The nested function tests one candidate structurally, honoring
        /// variance, and commits its local constraints only on success. The outer part then climbs
        /// DirectSuperTypes recursively.
        /// </summary>
        internal static bool CouldMatchSuperType(this IConcreteTypeSymbol sourceType, IConcreteTypeSymbol sinkType, List<TypeConstraint> allConstraints, IEnumerable<TypeConstraint> responsibleConstraints)
        {
            bool TryCouldMatchSuperType(IConcreteTypeSymbol sourceType)
            {
                if (sourceType.Equals(sinkType))
                    return true;

                var x = sourceType.UninstantiateAndUnspecialize();
                if (x == null || !x.Equals(sinkType.UninstantiateAndUnspecialize()))
                    return false;

                using var constrains = Pooled.GetList<TypeConstraint>();
                if (sourceType.IsBoundToType)
                {
                    // The types might be covariant there might be a minimal solution
                    if (!sourceType.ContainingType.CouldBeEqualTo(sinkType.ContainingType, constrains.Value, responsibleConstraints))
                        return false;
                }

                if (sourceType.Arguments.Length != sinkType.Arguments.Length)
                    return false;

                for (int i = 0; i < sourceType.Arguments.Length; i++)
                {
                    var arg1 = sourceType.Arguments[i];
                    var arg2 = sinkType.Arguments[i];
                    if (Object.Equals(arg1, arg2))
                        continue;

                    // Variance comes from the definition's type parameter at the same position.
                    var p = x.Parameters[i];

                    if (arg1 is ITypeParameterSymbol || arg2 is ITypeParameterSymbol)
                    {
                        // At least one is a type variable

                        if (p.IsCoVariant || p.IsContraVariant)
                        {
                            // A covariant argument keeps its direction and a contravariant one
                            // swaps it. The constraint runs from the narrower to the wider
                            // argument, with EqualIfValueType instead of Equal.
                            var source = p.IsCoVariant ? arg1 : arg2;
                            var sink = p.IsCoVariant ? arg2 : arg1;
                            TypeConstraint.AddByConstraints(constrains.Value, source, sink, TypeConstraintRelation.EqualIfValueType, responsibleConstraints);
                        }
                        else
                            TypeConstraint.AddByConstraints(constrains.Value, arg1, arg2, TypeConstraintRelation.Equal, responsibleConstraints);
                    }
                    else
                    {
                        // Could still be covariant
                        if (p.IsCoVariant || p.IsContraVariant)
                        {
                            var subType = (IConcreteTypeSymbol)(p.IsCoVariant ? arg1 : arg2);
                            var superType = (IConcreteTypeSymbol)(p.IsCoVariant ? arg2 : arg1);
                            // Variance does not apply to value-type arguments, so those must be
                            // equal. Example: IEnumerable<Cat> against IEnumerable<Animal>
                            // recurses as Cat to Animal. IEnumerable<int> against
                            // IEnumerable<object> needs int to equal object and fails.
                            if (subType.IsValueType)
                            {
                                if (!subType.CouldBeEqualTo(superType, constrains.Value, responsibleConstraints))
                                    return false;
                            }
                            else
                            {
                                if (!subType.CouldMatchSuperType(superType, constrains.Value, responsibleConstraints))
                                    return false;
                            }
                        }
                        else if (!((IConcreteTypeSymbol)arg1).CouldBeEqualTo((IConcreteTypeSymbol)arg2, constrains.Value, responsibleConstraints))
                            return false;
                    }
                }

                foreach (var c in constrains.Value)
                    AddDistinctConstraint(allConstraints, c);

                return true;
            }

            if (TryCouldMatchSuperType(sourceType))
                return true;

            // A sealed sink has no subtypes, so once the direct match fails, no supertype of the
            // source can match it.
            if (sinkType.IsSealed)
                return false;

            // Depth-first over the inheritance graph; the first supertype that matches wins, and
            // only its constraints are committed.
            foreach (IConcreteTypeSymbol superType in sourceType.DirectSuperTypes)
            {
                if (superType.CouldMatchSuperType(sinkType, allConstraints, responsibleConstraints))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Copies the requirement flags that are set on other. Flags are only turned on here, never
        /// cleared, so requirements already on parameter survive.
        /// </summary>
        internal static void InheritContraintsFrom(this TypeParameterSymbol parameter, ITypeParameterSymbol other)
        {
            if (other.MustBeValueType)
                parameter.MustBeValueType = true;

            if (other.MustBeUnmanaged)
                parameter.MustBeUnmanaged = true;

            if (other.MustBeReferenceType)
                parameter.MustBeReferenceType = true;

            if (other.MustHaveDefaultConstructor)
                parameter.MustHaveDefaultConstructor = true;
        }
    }
}
