/*
 * Extension helpers for type unification: they build and merge TypeConstraint lists and test
 * whether one concrete type could equal, or flow into, another. AddByLink turns a patched link
 * into a constraint, passing through AddMeaningFullConstraint and AddDistinctConstraint, which
 * drop trivial constraints and merge duplicates. CouldMatchSuperType tries the source type and
 * then each of its supertypes against the sink through CouldEqualSpecificSuperType, which compares
 * arguments by the variance of the definition's parameters and recurses into CouldBeEqualTo or
 * back into CouldMatchSuperType. Each comparison gathers constraints in a local list and copies
 * them into the caller's list only on success, so a failed attempt leaves that list unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VL.Lang.Symbols;
using VL.Utils;


namespace VL.Lang
{
    public static class UnificationHelpers
    {
       /// <summary>
       /// Walks the constraints of the parameter depth-first; the set holds the parameters on the
       /// current path, so meeting one again reports a dependency and also ends recursion on
       /// cycles.
       /// </summary>
       public static bool TypeParameterDependsOnItself(this ITypeParameterSymbol parameter, HashSet<ITypeParameterSymbol> set = null)
       {
            // The set holds only the current path: the parameter is removed again at the end, so
            // sibling constraints that reach the same parameter are not mistaken for a cycle.
            set = set ?? new HashSet<ITypeParameterSymbol>();
            if (!set.Add(parameter))
                return true;

            // Constraints are searched without recursing into constraints here, because this
            // method does that recursion itself, through the set.
            var result = parameter.TypeConstraints
                .SelectMany(c => c.GetConcreteTypeWhenBaked().GetAllTypeVars(recurseIntoConstraints: false))
                .Any(typevar => typevar.TypeParameterDependsOnItself(set));
            set.Remove(parameter);
            return result;
        }

        internal static void AddDistinctConstraint(this IList<TypeConstraint> constraints, TypeConstraint c)
        {
            // A constraint counts as a duplicate when both its sink and source types are equal;
            // the existing entry is updated in place and the new object is dropped.
            var existing = constraints.FirstOrDefault(c1 => c1.SinkType.Equals(c.SinkType) && c1.SourceType.Equals(c.SourceType));
            if (existing != null)
            {
                // Equality wins when merging: if either constraint requires equality, the merged
                // one does too.
                existing.MustBeEqual = existing.MustBeEqual || c.MustBeEqual;
                existing.ToBeRemovedSymbols = existing.ToBeRemovedSymbols.Concat(c.ToBeRemovedSymbols);
                existing.Messages.AddRange(c.Messages);
            }
            else
            {
                constraints.Add(c);
            }
        }

        internal static void AddMeaningFullConstraint(this IList<TypeConstraint> constraints, TypeConstraint c)
        {
            // A constraint whose sink equals its source is always satisfied, so it is skipped.
            if (c.SinkType.Equals(c.SourceType))
                return;

            constraints.AddDistinctConstraint(c);
        }

        internal static void AddByLink(this IList<TypeConstraint> constraints, PatchedLinkSymbol link)
        {
            // Both ends of the link must be patched data hubs with a known instanced type; if
            // either is missing, no constraint is added.
            var sourceType = (link.DataSource as IPatchedDataHubSymbol)?.InstancedSourceType;
            if (sourceType == null)
                return;

            var sinkType = (link.DataSink as IPatchedDataHubSymbol)?.InstancedSinkType;
            if (sinkType == null)
                return;

            // The link's IsReference flag is passed, and the link itself is passed as a
            // one-element sequence.
            var c = new TypeConstraint(sourceType, sinkType, link.IsReference, link.YieldReturn());
            constraints.AddMeaningFullConstraint(c);
        }

        internal static bool CouldBeEqualTo(this IConcreteTypeSymbol concreteType, IConcreteTypeSymbol otherConcreteType,
            List<TypeConstraint> allConstraints, IEnumerable<TypeConstraint> responsibleConstraints)
        {
            // Reference identity is a shortcut; otherwise both types need the same immutability
            // and the same non-null definition.
            if (concreteType == otherConcreteType)
                return true;

            if (concreteType.HasImmutableDefinition != otherConcreteType.HasImmutableDefinition)
                return false;

            var def = concreteType.Definition;
            if (def == null || def != otherConcreteType.Definition)
                return false;

            List<TypeConstraint> constraints = new List<TypeConstraint>();

            // Both types share one definition, so their argument lists are read in parallel by
            // index.
            for (int i = 0; i < concreteType.Arguments.Count; i++)
            {
                var argument = concreteType.Arguments[i];
                var otherArgument = otherConcreteType.Arguments[i];

                // If either side is a type parameter, a constraint is recorded, with the flag set
                // to true, instead of failing.
                if (argument is ITypeParameterSymbol || otherArgument is ITypeParameterSymbol)
                {
                    // Handle a source argument (concreteType.Arguments) that could be a typevar
                    TypeConstraint.AddByConstraints(constraints, argument, otherArgument, true, responsibleConstraints);
                }
                else
                {
                    var arg1 = (IConcreteTypeSymbol)argument;
                    var arg2 = (IConcreteTypeSymbol)otherArgument;

                    // Nested arguments recurse into the local list, so a failure deeper down
                    // discards all constraints from this comparison.
                    if (!CouldBeEqualTo(arg1, arg2, constraints, responsibleConstraints))
                        return false;
                }
            }

            // Reached only when every argument matched; only then are the gathered constraints
            // handed to the caller.
            allConstraints.AddRange(constraints);
            return true;
        }

        internal static bool CouldEqualSpecificSuperType(this IConcreteTypeSymbol sourceType, IConcreteTypeSymbol sinkType,
            List<TypeConstraint> allConstraints, IEnumerable<TypeConstraint> responibleConstraints)
        {
            // Unlike CouldBeEqualTo, immutability is checked one way only: a mutable source may
            // flow into an immutable sink, but not the reverse.
            if (sourceType == sinkType)
                return true;

            // a----> IEnumerable--> List--> Dictionary--> b
            //  IEnumerable[ISegment<Node>] ----> IList[ISegment<?>]
            //                                 ISegment<Node80> ----> ISegment<?>
            //                                          Node80 ----> ?
            //                                Node80 == Node80 = true


            if (sourceType.HasImmutableDefinition && !sinkType.HasImmutableDefinition)
                return false;

            var def = sourceType.Definition;
            if (def == null || def != sinkType.Definition)
                return false;

            List<TypeConstraint> constraints = new List<TypeConstraint>();

            for (int i = 0; i < sourceType.Arguments.Count; i++)
            {
                var argument = sourceType.Arguments[i];
                var otherArgument = sinkType.Arguments[i];
                // The variance of the definition's parameter at this position decides how the two
                // arguments are compared.
                var parameter = def.Parameters[i];

                // argument or otherArgument is a typevar 
                if (argument is ITypeParameterSymbol || otherArgument is ITypeParameterSymbol)
                {
                    if (parameter.IsCoVariant || parameter.IsContraVariant)
                    {
                        // Covariance keeps the direction (source argument flows into sink
                        // argument); contravariance swaps it. For IEnumerable<Node80> into
                        // IEnumerable<T>, the source is Node80 and the sink is T.
                        var source = parameter.IsCoVariant ? argument : otherArgument;
                        var sink = parameter.IsCoVariant ? otherArgument : argument;

                        // To generate the correct boxings we have to recognize structs
                        // To do so the sourceType maybe have to be baked
                        if (source is IConcreteTypeSymbol con)
                        {
                            // Possible Result: MustBeEqual = false, because it generates an Unbaked Typevar. (might be fixed with Bake-Approach)
                            // This is only the case currently
                            if (con.IsValueType)
                                TypeConstraint.AddByConstraints(constraints, source, sink, true, responibleConstraints);

                            // Result: MustBeEqual = true. all the rest are references.
                            else
                                TypeConstraint.AddByConstraints(constraints, source, sink, false, responibleConstraints);
                        }

                        // Result: MustBeEqual = true, because it is only a placeholder
                        else
                            TypeConstraint.AddByConstraints(constraints, source, sink, true, responibleConstraints);

                    }
                    else
                    {
                        // An invariant parameter with a type parameter on either side yields a
                        // constraint with the flag set to true.
                        TypeConstraint.AddByConstraints(constraints, argument, otherArgument, true, responibleConstraints);
                    }
                }
                else if (parameter.IsCoVariant || parameter.IsContraVariant)
                {
                    // Both arguments are concrete here, so the casts hold; source and sink are
                    // again chosen by variance.
                    var source = (IConcreteTypeSymbol)(parameter.IsCoVariant ? argument : otherArgument);
                    var sink = (IConcreteTypeSymbol)(parameter.IsCoVariant ? otherArgument : argument);

                    // To generate the correct boxings we have to recognize structs
                    // To do so the sourceType maybe have to be baked
                    if (source.IsValueType)
                    {
                        // Variance does not apply to value types in .NET, so a struct argument
                        // must match exactly rather than through a supertype.
                        if (!CouldBeEqualTo(source, sink, constraints, responibleConstraints))
                            return false;
                    }
                    else if (!CouldMatchSuperType(source, sink, constraints, responibleConstraints))
                    {
                        // Reference-type arguments may match through any supertype of the source,
                        // which recurses back through CouldMatchSuperType.
                        return false;
                    }
                }
                else
                {
                    // both arguments are concreteTypes or both are ConcreteTypeVars
                    var arg1 = (IConcreteTypeSymbol)argument;
                    // Invariant concrete arguments must be able to be equal.
                    var arg2 = (IConcreteTypeSymbol)otherArgument;

                    if (!CouldBeEqualTo(arg1, arg2, constraints, responibleConstraints))
                        return false;
                }
            }

            // As in CouldBeEqualTo, constraints reach the caller only after every argument
            // succeeded.
            allConstraints.AddRange(constraints);
            return true;
        }

        // Check if one SuperType of sourceType matches sinkType
        // For example List<T> and whith super type IList<T>
        internal static bool CouldMatchSuperType(this IConcreteTypeSymbol sourceType, IConcreteTypeSymbol sinkType,
            List<TypeConstraint> allConstraints, IEnumerable<TypeConstraint> responsibleConstraints)
        {
            // The source type itself is tried first, then each supertype; Any stops at the first
            // match, and only that candidate adds constraints to the caller's list.
            return Enumerable.Concat(sourceType.YieldReturn(), sourceType.AllSuperTypes)
                .Any(source => source.CouldEqualSpecificSuperType(sinkType, allConstraints, responsibleConstraints));
        }

        internal static bool CouldMatchSuperTypeButForgetConstraints(this IConcreteTypeSymbol sourceType, IConcreteTypeSymbol sinkType)
        {
            // The gathered constraints are discarded and no responsible constraints are passed, so
            // only the yes or no answer matters.
            var dummy = new List<TypeConstraint>();
            return sourceType.CouldMatchSuperType(sinkType, dummy, Enumerable.Empty<TypeConstraint>());
        }
    }
}
