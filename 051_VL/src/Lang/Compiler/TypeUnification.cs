/*
 * Solves a list of subtype and equality constraints between types by repeatedly applying the first
 * rule that makes progress. It substitutes type variables as it goes and records each substitution
 * as a TypeMapping. Unify names the type variables and runs the solver on the shared constraint
 * objects. It then copies the messages of failed constraints onto the type, drops substitutions of
 * variables whose symbols are marked for removal, and applies the rest to the patch. CanUnify runs
 * the same solver in trial mode, which stops at the first error and clones types instead of
 * rewriting them. Every substitution is applied to both the remaining constraints and the earlier
 * mappings.
 */
using QuickGraph;
using QuickGraph.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using VL.Lang.Symbols;
using VL.Core;
using Type = VL.Lang.Symbols.Type;

namespace VL.Lang.Compiler
{
    public class TypeUnification
    {
        /// <summary>
        /// Working copy made by ToList in the constructor, so removals do not affect the caller's
        /// list; the TypeConstraint objects themselves are shared, and their SourceType and
        /// SinkType get reassigned during substitution.
        /// </summary>
        List<TypeConstraint> AllConstraints;
        /// <summary>
        /// Every substitution made so far, newest on top; Substitute rewrites older entries
        /// whenever a later variable is replaced.
        /// </summary>
        Stack<TypeMapping> Mappings;
        /// <summary>
        /// Failed constraints, each stored once; CanUnify succeeds only while this stays empty, and
        /// Unify reads their messages.
        /// </summary>
        List<TypeConstraint> InvalidConstraints;
        /// <summary>
        /// Bounds that failed the occurs check while KeepConstraints is set; at the end of a full
        /// run they are attached to their type parameters together with the leftovers.
        /// </summary>
        List<TypeConstraint> ConstraintsToKeep;

        /// <summary>
        /// In trial mode DoUnify returns at the first reported error, substitution assigns clones
        /// instead of rewriting types in place, and nothing is attached to type parameters at the
        /// end.
        /// </summary>
        bool JustTrying;
        /// <summary>
        /// Gates both IsWorthKeeping and the fallback of storing non-substitutable bounds in
        /// ConstraintsToKeep instead of reporting them.
        /// </summary>
        bool KeepConstraints;

        public TypeUnification(List<TypeConstraint> constraints, bool justTrying, bool keepConstraints)
        {
            InvalidConstraints = new List<TypeConstraint>();
            Mappings = new Stack<TypeMapping>();
            ConstraintsToKeep = new List<TypeConstraint>();
            AllConstraints = constraints.ToList();
            JustTrying = justTrying;
            KeepConstraints = keepConstraints;
        }

        public static bool CanUnify(List<TypeConstraint> constraints)
        {
            // Trial run with KeepConstraints set, so a substitution rejected by the occurs check
            // is set aside rather than counted as an error.
            var up = new TypeUnification(constraints, true, true);
            up.DoUnify();
            return up.InvalidConstraints.Count == 0;
        }

        void ReportInvalidConstraint(TypeConstraint c, string text, MessageSeverity severity = MessageSeverity.Error)
        {
            // Each symbol slated for removal gets the message; the constraint is recorded once
            // even when it is reported repeatedly.
            foreach (Symbol s in c.ToBeRemovedSymbols)
                c.Messages.Add(new Message<Symbol>(s, severity, text));
            UnificationHelpers.AddDistinctConstraint(InvalidConstraints, c);
        }

        void ReportInvalidConstraints(IEnumerable<TypeConstraint> cs, string text, MessageSeverity severity = MessageSeverity.Error)
        {
            foreach (var c in cs)
                ReportInvalidConstraint(c, text, severity);
        }

        public static void Unify(SymbolHost host, List<TypeConstraint> allConstraints, ConcreteType type, Patch patch, bool keepConstraints)
        {
            var counter = 0;
            var tvs = new HashSet<TypeParameter>();
            foreach (TypeConstraint c in allConstraints)
            {
                // Passing the shared set collects each variable once, even if it appears in many
                // constraints.
                c.SourceType.GetAllTypeVars(true, tvs);
                c.SinkType.GetAllTypeVars(true, tvs);
            }
            foreach (TypeParameter tv in tvs)
            {
                // Names follow the HashSet's enumeration order: t0, t1, t2 and so on.
                tv.Name = string.Format("t{0}", counter);
                counter++;
            }

            var tu = new TypeUnification(allConstraints, false, keepConstraints);
            tu.DoUnify();
            // Distinct removes equal mappings; the list is edited below while the stack stays
            // untouched.
            var mappings = tu.Mappings.Distinct().ToList();
            foreach (var c in tu.InvalidConstraints)
            {
                // Every message of every failed constraint reaches the type; errors are also
                // pushed to their location as unused.
                foreach (var m in c.Messages.All)
                {
                    type.Messages.Add(m);
                    if (m.Severity == MessageSeverity.Error) Helpers.PushToUnused(m.Location, m.Severity, m.Text);
                    foreach (Symbol s in c.ToBeRemovedSymbols)
                    {
                        // A type parameter that is to be removed must not be replaced in the
                        // patch, so all mappings from it are dropped; ToList lets the loop remove
                        // from the list it walks.
                        if (s is TypeParameter)
                            foreach (var map in mappings.ToList())
                                if (map.SubstFrom == s)
                                    mappings.Remove(map);
                        Helpers.PushToUnused(s, m.Text);
                    }
                }
            }

            // Only the surviving substitutions are written into the patch.
            if (mappings.Count > 0)
            {
                PreCompiler.ReplaceTypes(patch, mappings.ToArray());
            }
        }

        /// <summary>
        /// Picks the concrete side, source first; the constraint is kept only when KeepConstraints
        /// is set and that side is a non-value product type or an interface. If neither side is
        /// concrete, type is null and the result is false.
        /// </summary>
        bool IsWorthKeeping(TypeConstraint c)
        {
            var type = (c.SourceType is ConcreteType ? c.SourceType : c.SinkType) as ConcreteType;
            var isImplicitlyImmuableType = (type is ProductType && !type.IsValueType) || type is InterfaceType;
            return KeepConstraints && isImplicitlyImmuableType;
        }

        /// <summary>
        /// Loops until no rule applies. Each pass tries the rules in a fixed order and restarts
        /// from the top after the first one that changes something, so earlier rules run to
        /// exhaustion before any later rule sees the constraints. By the time the upward rule runs,
        /// no constraint links two variables and none links two concrete types.
        /// </summary>
        public void DoUnify()
        {
            while (true)
            {
                // Simplify
                var cToSimplify = AllConstraints.FirstOrDefault(c => c.SourceType is ConcreteType && c.SinkType is ConcreteType);
                // Two concrete sides leave no variable to solve, so the constraint is checked and
                // discarded; the helpers get AllConstraints and this constraint as the responsible
                // one.
                if (cToSimplify != null)
                {
                    AllConstraints.Remove(cToSimplify);
                    var uc = cToSimplify.SourceType as ConcreteType;
                    var vc = cToSimplify.SinkType as ConcreteType;
                    // An equality needs matching types; otherwise the source must be a subtype of
                    // the sink, as the error 2 text states.
                    if (cToSimplify.MustBeEqual)
                    {
                        if (UnificationHelpers.CouldBeEqualTo(uc, vc, AllConstraints, cToSimplify.YieldReturn()))
                            continue;
                        ReportInvalidConstraint(cToSimplify, string.Format("Type inference error 1: types dont match: {0}, {1}", vc, uc), MessageSeverity.Error);
                        // In trial mode the first error ends the run; otherwise the loop continues
                        // with the remaining constraints so all errors surface.
                        if (JustTrying) return;
                    }
                    else
                    {
                        if (UnificationHelpers.CouldMatchSuperType(uc, vc, AllConstraints, cToSimplify.YieldReturn()))
                            continue;
                        ReportInvalidConstraint(cToSimplify, string.Format("Type inference error 2: {0} is no subtype of {1}", uc, vc), MessageSeverity.Error);
                        if (JustTrying) return;
                    }
                    continue;
                }

                // Eliminate
                var ccToEliminate = AllConstraints.FirstOrDefault(c => c.MustBeEqual);
                // Concrete pairs are gone, so an equality left here has a variable side; the
                // source is taken as the variable if it is one, and that variable is replaced by
                // the other side.
                if (ccToEliminate != null)
                {
                    AllConstraints.Remove(ccToEliminate);
                    var tv = ccToEliminate.SourceType is TypeParameter ? ccToEliminate.SourceType as TypeParameter : ccToEliminate.SinkType as TypeParameter;
                    var concreteTmp = ccToEliminate.SourceType == tv ? ccToEliminate.SinkType : ccToEliminate.SourceType;
                    CheckImmutabilityAndTypeClasses_Then_Substitute(tv, concreteTmp, ccToEliminate.YieldReturn());
                    if (JustTrying && InvalidConstraints.Any())
                        return;
                    continue;
                }

                // Eliminate type variable constraints
                var varConstraintToEli = AllConstraints.FirstOrDefault(c1 => c1.SourceType is TypeParameter && c1.SinkType is TypeParameter);
                // A subtype link between two variables is resolved as if it were an equality: the
                // sink variable is replaced by the source variable, unless the immutability or
                // shape checks swap them.
                if (varConstraintToEli != null)
                {
                    AllConstraints.Remove(varConstraintToEli);
                    CheckImmutabilityAndTypeClasses_Then_Substitute(varConstraintToEli.SinkType as TypeParameter, varConstraintToEli.SourceType, varConstraintToEli.YieldReturn());
                    if (JustTrying && InvalidConstraints.Any())
                        return;
                    continue;
                }

                // Eliminate upward constraints
                var varConToEli = AllConstraints.Where(c => c.SinkType is TypeParameter)
                                                .Select(c => new { tv = c.SinkType as TypeParameter, cs = AllConstraints.Where(c2 => c2.SinkType == c.SinkType) })
                                                .Where(x => x.cs.Many())
                                                .FirstOrDefault();
                // A variable that is the sink of two or more constraints must be a supertype of
                // all their sources, which are concrete because variable pairs were eliminated
                // above. The sources are folded into one bound m, which replaces them as a single
                // m -> tv constraint.
                if (varConToEli != null)
                {
                    var tv = varConToEli.tv;
                    var cs = varConToEli.cs.ToArray();

                    var responsibleConstraints = new List<TypeConstraint>();
                    foreach (var c in cs)
                    {
                        AllConstraints.Remove(c);
                        responsibleConstraints.Add(c);
                    }

                    var m = cs.First().SourceType as ConcreteType;
                    var success = true;
                    // Fold step: if m is a subtype of n, n takes over; if n is a subtype of m, m
                    // stays; otherwise a common supertype is searched. Example with sources Dog
                    // and Animal, where Dog derives from Animal: m = Dog, then
                    // CouldMatchSuperType(Dog, Animal) holds and m becomes Animal.
                    foreach (var n in cs.Skip(1).Select(c => c.SourceType).Cast<ConcreteType>())
                    {
                        if (UnificationHelpers.CouldMatchSuperType(m, n, AllConstraints, responsibleConstraints))
                            m = n;
                        else if (!UnificationHelpers.CouldMatchSuperType(n, m, AllConstraints, responsibleConstraints))
                        {
                            // Candidates are m's supertypes that n fits under, in the order
                            // AllSuperTypes gives them.
                            var commonSuperTypes = m.AllSuperTypes.Value.Where(t => UnificationHelpers.CouldMatchSuperType(n, t, AllConstraints, responsibleConstraints)).Distinct()
                                                                        .ToArray();
                            if (commonSuperTypes.Length == 0)
                            {
                                success = false;
                                ReportInvalidConstraints(responsibleConstraints, string.Format("Type inference error 4: no common supertype found for {0} and {1}", n, m), MessageSeverity.Error);
                                // Outside trial mode the fold stops with success false, so no
                                // replacement bound is added and the removed constraints stay
                                // removed.
                                if (!JustTrying) break;
                                else return;
                            }
                            else if (commonSuperTypes.Length > 1)
                            {
                                // With several candidates the first is used, except that Object
                                // yields to the next one, so a shared, more specific supertype is
                                // preferred.
                                if (commonSuperTypes[0].Equals(SymbolHost.GSymbolHost.Object)) // happens e.g. with two classes extending Object and implementing IDisposable
                                    m = commonSuperTypes[1];
                                else
                                    m = commonSuperTypes[0];
                            }
                            else
                                m = commonSuperTypes[0];
                        }
                    }
                    // The new bound is created as a subtype constraint, with all merged
                    // constraints recorded as responsible.
                    if (success)
                        TypeConstraint.AddByConstraints(AllConstraints, m, tv, false, responsibleConstraints);
                    continue;
                }

                // Eliminate dwonward constraints
                var varConToEliDownwards = AllConstraints.Where(c => c.SourceType is TypeParameter)
                                                .Select(c => new { tv = c.SourceType as TypeParameter, cs = AllConstraints.Where(c2 => c2.SourceType == c.SourceType) })
                                                .Where(x => x.cs.Many())
                                                .FirstOrDefault();
                // A variable that is the source of several constraints must be a subtype of every
                // sink. Starting at Object, m is narrowed to each sink that lies below it; for
                // example, sinks Animal then Dog give m = Animal, then m = Dog, and tv -> Dog
                // replaces them. Unlike the upward rule, two unrelated sinks are an error, with no
                // search for a common subtype.
                if (varConToEliDownwards != null)
                {
                    var tv = varConToEliDownwards.tv;
                    var cs = varConToEliDownwards.cs.ToArray();

                    var cs2 = new List<TypeConstraint>();
                    foreach (var c in cs)
                    {
                        AllConstraints.Remove(c);
                        cs2.Add(c);
                    }

                    var m = SymbolHost.GSymbolHost.Object;
                    {
                        var success = true;
                        foreach (var n in cs.Select(c => c.SinkType).OfType<ConcreteType>())
                        {
                            if (UnificationHelpers.CouldMatchSuperType(n, m, AllConstraints, cs2))
                                m = n;
                            else if (!UnificationHelpers.CouldMatchSuperType(m, n, AllConstraints, cs2))
                            {
                                success = false;
                                ReportInvalidConstraints(cs2, string.Format("Type inference error 3: No common subtype found for {0} and {1}", m, n), MessageSeverity.Error);
                                if (!JustTrying) break;
                                else return;
                            }
                        }
                        if (success)
                            TypeConstraint.AddByConstraints(AllConstraints, tv, m, false, cs2);
                    }

                    continue;
                }

                // Try upwards simplification by combining two constraint types with intersection type
                var intersecConstraintPairs = AllConstraints.Where(c => c.SourceType is TypeParameter).ToArray();
                bool progressMade = false;
                foreach (TypeConstraint c in intersecConstraintPairs)
                {
                    var intersecTV = c.SourceType as TypeParameter;
                    var match = AllConstraints.Where(c1 => c1.SinkType == intersecTV).SingleOrDefault();
                    if (match != null)
                    {
                        progressMade = true;
                        AllConstraints.Remove(match);
                        AllConstraints.Remove(c);
                        var lowerBound = match.SourceType as ConcreteType;
                        var upperBound = c.SinkType as ConcreteType;
                        var cs = new TypeConstraint[] { c, match };
                        if (UnificationHelpers.CouldMatchSuperType(lowerBound, upperBound, AllConstraints, cs))
                        {
                            CheckImmutabilityAndTypeClasses_Then_Substitute(intersecTV, lowerBound, cs);
                            if (JustTrying && InvalidConstraints.Any())
                                return;
                            // The snapshot array is stale after a substitution, so the scan stops
                            // and the outer loop starts over.
                            break;
                        }
                        else
                        {
                            // After an error the scan goes on through the snapshot; progressMade
                            // is already set, so the outer loop restarts either way.
                            ReportInvalidConstraints(cs, string.Format("Type inference error 7: {0} can't have lower bound {1} and upper bound {2}", intersecTV, lowerBound, upperBound), MessageSeverity.Error);
                            if (JustTrying)
                                return;

                        }
                    }
                }

                // Substitute constraints that are not worth keeping
                if (!progressMade)
                {
                    // Reached only when the intersection scan found no pair, so each remaining
                    // constraint is a single bound between one variable and one concrete type. The
                    // first one not worth keeping is resolved by substituting the variable with
                    // its concrete bound; once all remaining ones are worth keeping, the loop
                    // ends.
                    var worthKeepInvalidBounds = AllConstraints.FirstOrDefault(c => !IsWorthKeeping(c));
                    if (worthKeepInvalidBounds != null)
                    {
                        AllConstraints.Remove(worthKeepInvalidBounds);
                        var tv = (worthKeepInvalidBounds.SourceType is TypeParameter ? worthKeepInvalidBounds.SourceType : worthKeepInvalidBounds.SinkType) as TypeParameter;
                        var concrete = (worthKeepInvalidBounds.SourceType is ConcreteType ? worthKeepInvalidBounds.SourceType : worthKeepInvalidBounds.SinkType) as ConcreteType;
                        CheckImmutabilityAndTypeClasses_Then_Substitute(tv, concrete, worthKeepInvalidBounds.YieldReturn());
                        if (JustTrying && InvalidConstraints.Any())
                            return;
                        continue;
                    }
                    else
                    {
                        // no more progress.. handle leftovers!
                        break;
                    }
                }
            }

            // A full run hands leftover and kept constraints to the type parameter on their
            // variable side, source first, creating its list on first use.
            if (!JustTrying)
            {
                foreach (var c in AllConstraints.Concat(ConstraintsToKeep))
                {
                    var to = c.SourceType is TypeParameter ? c.SourceType as TypeParameter : c.SinkType as TypeParameter;
                    if (to != null)
                    {
                        if (to.TypeConstraints == null)
                        {
                            // Assuming there will be one constraint at most... generics might create multiples
                            to.TypeConstraints = new List<TypeConstraint>(1);
                        }
                        to.TypeConstraints.Add(c);

                        // A variable that must be immutable passes that requirement on to every
                        // type variable on the other side of the constraint.
                        if (to.MustBeImmutable)
                            foreach (var tv in (to == c.SourceType ? c.SinkType : c.SourceType).GetAllTypeVars(true))
                                tv.MustBeImmutable = true;
                    }
                }
            }
        }

        /// <summary>
        /// Both checks run, since &amp;= on bool evaluates its right side even after a failure, so
        /// every violation is reported. Each check may swap the two arguments through ref when both
        /// are variables; the shape check works on the pair as the immutability check left it. The
        /// mapping is built from the final pair.
        /// </summary>
        private void CheckImmutabilityAndTypeClasses_Then_Substitute(TypeParameter typeParameter, Type otherType, IEnumerable<TypeConstraint> responsibleConstraints)
        {
            var success = true;
            success &= CheckImmutability(ref typeParameter, ref otherType, responsibleConstraints);
            success &= CheckTypeShapeConstraint(ref typeParameter, ref otherType, responsibleConstraints);
            var mapping = new TypeMapping(typeParameter, otherType);
            if (success)
            {
                // When the occurs check fails, the bound goes to ConstraintsToKeep if
                // KeepConstraints allows it; otherwise it is reported.
                if (CheckSubstitutability(mapping, responsibleConstraints))
                {
                    Substitute(mapping);
                    return;
                }
                else
                    if (KeepConstraints)
                    {
                        TypeConstraint.AddByConstraints(ConstraintsToKeep, typeParameter, otherType, false, responsibleConstraints);
                        return;
                    }
                    else
                    {
                        ReportInvalidConstraints(responsibleConstraints, string.Format("Type inference error 6: Replacing {0} with {1} is not supported", mapping.SubstFrom, mapping.SubstTo), MessageSeverity.Error);
                        return;
                    }
            }
            // Failure: Exclude whole constraint set.. to avoid variable bloat
            AllConstraints.RemoveAll(c => c.SourceType.GetAllTypeVars(false).Concat(c.SinkType.GetAllTypeVars(false)).Contains(typeParameter));
        }

        /// <summary>
        /// Occurs check: rejects mapping a variable to a type that contains it, such as t0 :=
        /// List&lt;t0&gt;.
        /// </summary>
        private static bool CheckSubstitutability(TypeMapping mapping, IEnumerable<TypeConstraint> responsibleConstraints)
        {
            return !mapping.SubstTo.GetAllTypeVars(false).Contains(mapping.SubstFrom);
        }

        /// <summary>
        /// For two variables, the one that must be immutable ends up as otherType, so it survives
        /// and the other variable is replaced by it; this case never fails. Against a concrete
        /// type, the check fails when the variable must be immutable and the type is not.
        /// </summary>
        bool CheckImmutability(ref TypeParameter typeParameter, ref Type otherType, IEnumerable<TypeConstraint> responsibleConstraints)
        {
            var other = otherType as TypeParameter;
            if (other != null)
            {
                var tmp = typeParameter;
                typeParameter = tmp.MustBeImmutable ? other : tmp;
                otherType = tmp.MustBeImmutable ? tmp : other;
            }
            else
            {
                var other2 = otherType as ConcreteType;
                if (typeParameter.MustBeImmutable && !other2.IsImmutable())
                {
                    ReportInvalidConstraints(responsibleConstraints, string.Format("Type inference error 5: {0} must be immutable, but {1} is not", typeParameter, other2), MessageSeverity.Error);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Two variables with opposite value/reference requirements conflict. Otherwise, if
        /// typeParameter carries a requirement, the two are swapped so the constrained variable
        /// becomes the replacement; if only other carries one, it already is the replacement.
        /// Against a concrete type, the requirement is checked against IsValueType.
        /// </summary>
        bool CheckTypeShapeConstraint(ref TypeParameter typeParameter, ref Type otherType, IEnumerable<TypeConstraint> responsibleConstraints)
        {
            var other = otherType as TypeParameter;
            if (other != null)
            {
                if ((typeParameter.MustBeValueType && other.MustBeReferenceType) || (typeParameter.MustBeReferenceType && other.MustBeValueType))
                {
                    ReportInvalidConstraints(responsibleConstraints, string.Format("Type inference error 9: {0} must be a value type, but {1} must be a reference type", typeParameter.MustBeValueType ? typeParameter : other, typeParameter.MustBeValueType ? other : typeParameter), MessageSeverity.Error);
                    return false;
                }

                var tmp = typeParameter;

                // Concretization candidates
                if (tmp.MustBeValueType)
                {
                    typeParameter = other;
                    otherType = tmp;
                }
                else if (tmp.MustBeReferenceType)
                {
                    typeParameter = other;
                    otherType = tmp;
                }
                // No concretization candidates
                else
                {
                    typeParameter = tmp;
                    otherType = other;
                }
            }
            else
            {
                var other2 = otherType as ConcreteType;
                if (typeParameter.MustBeValueType && !other2.IsValueType)
                {
                    ReportInvalidConstraints(responsibleConstraints, string.Format("Type inference error 8: {0} must be a value type, but {1} is not", typeParameter, other2), MessageSeverity.Error);
                    return false;
                }
                if (typeParameter.MustBeReferenceType && other2.IsValueType)
                {
                    ReportInvalidConstraints(responsibleConstraints, string.Format("Type inference error 10: {0} must be a reference type, but {1} is not", typeParameter, other2), MessageSeverity.Error);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Rewrites the pending constraints and earlier mappings first, then pushes the mapping
        /// unless an equal one is already stacked.
        /// </summary>
        void Substitute(TypeMapping mapping)
        {
            Substitute(AllConstraints, mapping, JustTrying);
            Substitute(Mappings, mapping, JustTrying);
            if (!Mappings.Contains(mapping))
                Mappings.Push(mapping);
        }

        /// <summary>
        /// Trial mode assigns substituted clones, while the full run substitutes in place; either
        /// way both sides of each constraint are reassigned.
        /// </summary>
        static void Substitute(List<TypeConstraint> constraints, TypeMapping map, bool justTrying)
        {
            // First clone
            if (justTrying)
            {
                foreach (TypeConstraint c in constraints)
                {
                    c.SourceType = c.SourceType.CreateCloneBySubstitution(map);
                    c.SinkType = c.SinkType.CreateCloneBySubstitution(map);
                }
            }
            // Just replace in graph, clone at end
            else
            {
                foreach (TypeConstraint c in constraints)
                {
                    c.SourceType = c.SourceType.Substitute(map.SubstFrom, map.SubstTo);
                    c.SinkType = c.SinkType.Substitute(map.SubstFrom, map.SubstTo);
                }
            }

            // Constraints whose two sides became equal are trivially satisfied and removed; for
            // example, t0 -> Int32 becomes Int32 -> Int32 after t0 := Int32. ToArray allows
            // removing while iterating.
            foreach (TypeConstraint c in constraints.ToArray())
                if (c.SinkType.Equals(c.SourceType))
                    constraints.Remove(c);
        }

        /// <summary>
        /// Mappings get the same rewrite, so t1 := List&lt;t0&gt; becomes t1 := List&lt;Int32&gt;
        /// after t0 := Int32; mappings are not pruned here.
        /// </summary>
        static void Substitute(Stack<TypeMapping> mappings, TypeMapping map, bool justTrying)
        {
            if (justTrying)
            {
                foreach (TypeMapping m in mappings)
                {
                    m.SubstFrom = m.SubstFrom.CreateCloneBySubstitution(map);
                    m.SubstTo = m.SubstTo.CreateCloneBySubstitution(map);
                }
            }
            else
            {
                foreach (TypeMapping m in mappings)
                {
                    m.SubstFrom = m.SubstFrom.Substitute(map.SubstFrom, map.SubstTo);
                    m.SubstTo = m.SubstTo.Substitute(map.SubstFrom, map.SubstTo);
                }
            }
        }
    }
}
