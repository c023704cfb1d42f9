/*
 * Solves a list of type constraints, each a source/sink pair that is either an equality or a
 * subtype requirement, by inferring types for type parameters. DoUnify loops and, on each pass,
 * takes the first rule that applies. The rules, in order, are: check concrete pairs, force
 * equalities, merge several lower bounds into one supertype, merge several upper bounds into one
 * subtype, pair a lower with an upper bound, and finally substitute a constraint not worth
 * keeping. Every substitution goes through the immutability and shape checks, is recorded as a
 * TypeMapping on the Mappings stack, and rewrites both the remaining constraints and the earlier
 * mappings. Failures add messages to the constraints and collect them in InvalidConstraints.
 * Outside trying mode, leftover constraints end up attached to their type parameters after the
 * loop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VL.Lang.Symbols;
using VL.Model;

namespace VL.Lang
{
    public class TypeUnification
    {
        /// <summary>
        /// All constraints of which it still has to be proven in solvable
        /// </summary>
        public List<TypeConstraint> AllConstraints;

        /// <summary>
        /// While solving all constraints, TypeParameters get assigned types,
        /// the assignment is registered by typemappings and saved here
        /// </summary>
        public Stack<TypeMapping> Mappings = new Stack<TypeMapping>();

        /// <summary>
        /// constraints that could not be solved and thus invalid
        /// the calling instance may want to register messages a the nodes that caused the constraints that are invalid
        /// </summary>
        public List<TypeConstraint> InvalidConstraints = new List<TypeConstraint>();

        /// <summary>
        /// list of constraints referring to type parameters in a way that is not substitutable
        /// if this is empty in the end, the resulting constraints are a correct type unification.
        /// </summary>
        public List<TypeConstraint> ConstraintsToKeep = new List<TypeConstraint>();

        /// <summary>
        /// When true, solving stops at the first reported failure, and the post-processing is
        /// skipped (forwarding mappings and attaching constraints to type parameters).
        /// </summary>
        bool JustTrying;
        /// <summary>
        /// Gates IsWorthKeeping. It also decides whether a mapping that fails the substitutability
        /// check is parked in ConstraintsToKeep instead of being reported as error 6.
        /// </summary>
        bool KeepConstraints;

        public TypeUnification(List<TypeConstraint> constraints, bool justTrying, bool keepConstraints)
        {
            // ToList copies only the list, so removals do not touch the caller's list. The
            // TypeConstraint objects are shared, though, and substitution reassigns their
            // SourceType and SinkType.
            this.AllConstraints = constraints.ToList();

            JustTrying = justTrying;
            KeepConstraints = keepConstraints;
        }

        //------------------------ methods to be called from outside ------------------------

        public static bool CanUnify(List<TypeConstraint> constraints)
        {
            // Runs in trying mode with keeping enabled. The answer is just whether anything was
            // reported invalid, but the constraint objects passed in still receive substitutions
            // and messages.
            var tu = new TypeUnification(constraints, true, true);
            tu.DoUnify();
            return tu.InvalidConstraints.Count == 0;
        }




        //------------------------ error handling ------------------------


        private void ReportInvalidConstraint(TypeConstraint c, string text, MessageSeverity severity = MessageSeverity.Error)
        {
            // One message is added per symbol in ToBeRemovedSymbols, each pointing at that
            // symbol's element. A constraint with no such symbols is listed as invalid without any
            // message.
            foreach (var toBeRemovedSymbol in c.ToBeRemovedSymbols)
            {
                c.Messages.Add(new Message<ElementId>(toBeRemovedSymbol.Element, severity, text));
            }

            UnificationHelpers.AddDistinctConstraint(InvalidConstraints, c);
        }

        private void ReportInvalidConstraints(IEnumerable<TypeConstraint> cs, string text, MessageSeverity severity = MessageSeverity.Error)
        {
            foreach (var c in cs)
            {
                ReportInvalidConstraint(c, text, severity);
            }
        }


        //------------------------ keep constraints ------------------------

        private bool IsWorthKeeping(TypeConstraint c)//if c is not one of these Cases, it shouldnt be kept.
        {
            // Takes the source when it is concrete, otherwise the sink. If neither side is
            // concrete, t is null and both type tests fail, so the constraint is not worth
            // keeping.
            var t = (c.SourceType is IConcreteTypeSymbol ? c.SourceType : c.SinkType) as IConcreteTypeSymbol;
            // With KeepConstraints off, nothing is worth keeping, so the final rule of DoUnify
            // substitutes every remaining constraint.
            return KeepConstraints && ((t is PatchedProductTypeSymbol && !t.IsValueType) || (t is IInterfaceTypeSymbol));
        }

        //------------------------------------------------------------------------

        public void DoUnify()
        {
            // Each pass applies one rule and then continues, so the next pass starts again at the
            // concrete-pair rule and sees any constraints the substitution made concrete. The loop
            // ends when no rule applies or, in trying mode, on failure.
            while (true)
            {
                //------------------------ Concrete Types ------------------------

                //only concrete type identifiers left, we are done
                TypeConstraint firstReadyConstraint = AllConstraints.FirstOrDefault(c => c.SourceType is IConcreteTypeSymbol && c.SinkType is IConcreteTypeSymbol);
                // This rule runs whenever any concrete/concrete pair exists, so every later rule
                // only sees constraints that involve a type parameter.
                if (firstReadyConstraint != null)//concrete types left
                {
                    // The pair is removed before checking. A match is discarded, and a mismatch is
                    // reported; outside trying mode the loop then moves on to the other
                    // constraints.
                    AllConstraints.Remove(firstReadyConstraint);

                    IConcreteTypeSymbol source = firstReadyConstraint.SourceType as IConcreteTypeSymbol;
                    IConcreteTypeSymbol sink = firstReadyConstraint.SinkType as IConcreteTypeSymbol;

                    // Equality constraints need the two types to be equal. All others require the
                    // source to fit under the sink, as error 2's text says.
                    if (firstReadyConstraint.MustBeEqual)
                    {
                        if (UnificationHelpers.CouldBeEqualTo(source, sink, AllConstraints, firstReadyConstraint.YieldReturn()))
                        {
                            continue;
                        }

                        ReportInvalidConstraint(firstReadyConstraint, "Type inference error 1: types dont match: " + sink + ", " + source, MessageSeverity.Error);
                        if (JustTrying)
                        {
                            break;
                        }
                    }
                    else
                    {
                        if (UnificationHelpers.CouldMatchSuperType(source, sink, AllConstraints, firstReadyConstraint.YieldReturn()))
                        {
                            continue;
                        }

                        ReportInvalidConstraint(firstReadyConstraint, "Type inference error 2: " + source + " is no subtype of " + sink, MessageSeverity.Error);
                        if (JustTrying)
                        {
                            break;
                        }
                    }
                }
                else
                {
                    //------------------------ Equality Constraint Involving a TypeParameter and other Type ------------------------

                    //force inference at equations between one type parameter and non-type parameter,eg TypeParameter0==List<Int32>
                    TypeConstraint equality = AllConstraints.FirstOrDefault(c => c.MustBeEqual);
                    // Every concrete/concrete pair is gone by now, so at least one side of this
                    // equality is expected to be a type parameter, e.g. TypeParameter0 ==
                    // List<Int32>.
                    if (equality != null)
                    {
                        AllConstraints.Remove(equality);

                        // If both sides are type parameters, the source is chosen and the sink
                        // becomes otherType.
                        var TypeParameter = equality.SourceType is ITypeParameterSymbol ? equality.SourceType as ITypeParameterSymbol : equality.SinkType as ITypeParameterSymbol;
                        var otherType = equality.SourceType.Equals(TypeParameter) ? equality.SinkType : equality.SourceType;

                        CheckImmutabilityAndTypeClasses_Then_Substitute(TypeParameter, otherType, equality.YieldReturn());
                        if (JustTrying && InvalidConstraints.Any())
                        {
                            break;
                        }

                        continue;
                    }

                    //force inference at equations between two type parameters, eg TypeParameter3==TypeParameter0
                    var eqTypeVars = AllConstraints.FirstOrDefault(c1 => c1.SourceType is ITypeParameterSymbol && c1.SinkType is ITypeParameterSymbol);
                    // Equalities were all consumed by the previous rule, so this pair of type
                    // parameters is a subtype constraint. It is still resolved by substituting the
                    // sink with the source, although the checks may swap the two.
                    if (eqTypeVars != null)
                    {
                        AllConstraints.Remove(eqTypeVars);

                        CheckImmutabilityAndTypeClasses_Then_Substitute(eqTypeVars.SinkType as ITypeParameterSymbol, eqTypeVars.SourceType, eqTypeVars.YieldReturn());
                        if (JustTrying && InvalidConstraints.Any())
                        {
                            break;
                        }

                        continue;
                    }

                    //------------------------ Super and Subtype Constraints Involving Type Parameters ------------------------

                    //check if there is a TypeVar Sink that can be queried by lower-type equation
                    var lowersinglevarsinks = AllConstraints //constraints with type var sink
                            .Where(c => c.SinkType is ITypeParameterSymbol)
                            .Select(c => new
                            {
                                tv = c.SinkType as ITypeParameterSymbol,//where TypeVar sink
                                cs = AllConstraints.Where(c2 => c2.SinkType == c.SinkType)//the all constraints for it
                            })
                            .Where(x => x.cs.Many());//smaller than 2 means it can only be queried from one side
                                                     //(and a query from one side may (EliminateDoubleConstraint) just not be there)

                    var sourceConstraints = lowersinglevarsinks.FirstOrDefault();
                    // The whole group is removed and replaced by a single constraint whose source
                    // is a common supertype of all the lower bounds.
                    if (sourceConstraints != null)
                    {
                        var typevar = sourceConstraints.tv;

                        var constraints = sourceConstraints.cs.ToArray();
                        var responsibleConstraints = new List<TypeConstraint>();

                        foreach (var c in constraints)
                        {
                            AllConstraints.Remove(c);
                            responsibleConstraints.Add(c);
                        }

                        // Starts from the first lower bound. Each further bound either widens sup,
                        // is already covered by it, or makes the code search sup's supertypes.
                        var sup = constraints.First().SourceType as IConcreteTypeSymbol;

                        bool succeeded = true;
                        // Example: with lower bounds A and B, both deriving from C, sup starts as
                        // A. Neither A nor B fits under the other, so sups holds the supertypes of
                        // A that B fits under. For [C, Object] the result is C, and for [Object,
                        // C] Object is skipped and C is still chosen.
                        foreach (var type in constraints.Skip(1).Select(c => c.SourceType).Cast<IConcreteTypeSymbol>())
                        {
                            if (UnificationHelpers.CouldMatchSuperType(sup, type, AllConstraints, responsibleConstraints))
                            {
                                sup = type;
                            }
                            else if (!UnificationHelpers.CouldMatchSuperType(type, sup, AllConstraints, responsibleConstraints))
                            {
                                var sups = sup.AllSuperTypes
                                    .Where(t => UnificationHelpers.CouldMatchSuperType(type, t, AllConstraints, responsibleConstraints))
                                    .Distinct()
                                    .ToArray();
                                if (sups.Length == 0)
                                {
                                    // The group was already removed, so outside trying mode its
                                    // constraints are simply dropped after being reported, and no
                                    // replacement is added.
                                    succeeded = false;
                                    ReportInvalidConstraints(responsibleConstraints,
                                        "Type inference error 4: no common supertype found for " + type + " and " + sup, MessageSeverity.Error);
                                    if (JustTrying)
                                    {
                                        return;
                                    }
                                    else
                                    {
                                        break;
                                    }

                                }
                                else if (sups.Length > 1)
                                {
                                    if (sups[0].Equals(SymbolHost.GSymbolHost.Object))//omit Object -> yeah object is a baseclass, but it should only be textured on in this case
                                    {
                                        sup = sups[1];
                                    }
                                    else
                                    {
                                        sup = sups[0];
                                    }
                                }
                                else
                                {
                                    sup = sups[0];
                                }
                            }
                        }

                        if (succeeded)
                        {
                            // The added constraint is a subtype constraint sup → typevar, not an
                            // equality. It carries the whole group as its responsible constraints,
                            // so later errors are reported on all of them.
                            TypeConstraint.AddByConstraints(AllConstraints, sup, typevar, false, responsibleConstraints);
                        }

                        continue;
                    }

                    //check if there is a TypeVar Source that can be queried by upper-type equation
                    var uppersinglevarsource = AllConstraints //constraints with type var source
                            .Where(c => c.SourceType is ITypeParameterSymbol)
                            .Select(c => new
                            {
                                tv = c.SourceType as ITypeParameterSymbol,//where TypeVar sink
                                cs = AllConstraints.Where(c2 => c2.SourceType == c.SourceType)//the all constraints for it
                            })
                            .Where(x => x.cs.Many());//smaller than 2 means it can only be queried from one side
                                                     //(and a query from one side may (EliminateDoubleConstraint) just not be there)

                    sourceConstraints = uppersinglevarsource.FirstOrDefault();
                    if (sourceConstraints != null)
                    {
                        var typevar = sourceConstraints.tv;
                        var constraints = sourceConstraints.cs.ToArray();
                        var responsibleConstraints = new List<TypeConstraint>();

                        foreach (var c in constraints)
                        {
                            AllConstraints.Remove(c);
                            responsibleConstraints.Add(c);
                        }

                        // Starts from Object and narrows to the most specific upper bound.
                        // Example: with sinks IA and IB where IB derives from IA, sub becomes IA
                        // and then IB.
                        var sub = SymbolHost.GSymbolHost.Object as IConcreteTypeSymbol;

                        bool succeeded = true;
                        // OfType drops sinks that are not concrete instead of failing on them.
                        foreach (var type in constraints.Select(c => c.SinkType).OfType<IConcreteTypeSymbol>())
                        {
                            if (UnificationHelpers.CouldMatchSuperType(type, sub, AllConstraints, responsibleConstraints))
                            {
                                sub = type;
                            }
                            else if (!UnificationHelpers.CouldMatchSuperType(sub, type, AllConstraints, responsibleConstraints))
                            {
                                // Two unrelated upper bounds are rejected immediately; unlike the
                                // lower-bound rule, no common subtype is searched for.
                                succeeded = false;
                                ReportInvalidConstraints(responsibleConstraints,
                                    "Type inference error 3: No common subtype found for " + sub + " and " + type, MessageSeverity.Error);
                                if (JustTrying)
                                {
                                    return;
                                }
                                else
                                {
                                    break;
                                }
                            }
                        }

                        if (succeeded)
                        {
                            // Replaces the group with the single constraint typevar → sub.
                            TypeConstraint.AddByConstraints(AllConstraints, typevar, sub, false, responsibleConstraints);
                        }

                        continue;
                    }

                    //------------------------ Remaining TypeVar Constraints ------------------------

                    //sources to a certain sink
                    var constraintsBySource = AllConstraints.Where(c => c.SourceType is ITypeParameterSymbol);

                    bool foundOpposite = false;
                    // ToArray takes a snapshot, because constraints are removed from
                    // AllConstraints inside the loop.
                    foreach (var cBySource in constraintsBySource.ToArray())
                    {
                        var tv = cBySource.SourceType as ITypeParameterSymbol;
                        var cBySink = AllConstraints.SingleOrDefault(x => x.SinkType.Equals(tv));
                        if (cBySink != null)
                        {
                            foundOpposite = true;

                            AllConstraints.Remove(cBySink);
                            AllConstraints.Remove(cBySource);

                            // The source of the constraint where tv is the sink is its lower
                            // bound, and the sink of the constraint where tv is the source is its
                            // upper bound. Example: with A → T and T → C where A fits under C, T
                            // is substituted by A.
                            var lowerBound = cBySink.SourceType as IConcreteTypeSymbol;
                            var upperBound = cBySource.SinkType as IConcreteTypeSymbol;

                            var responsibleConstraints = new TypeConstraint[] { cBySource, cBySink };

                            if (UnificationHelpers.CouldMatchSuperType(lowerBound, upperBound, AllConstraints, responsibleConstraints))
                            {
                                CheckImmutabilityAndTypeClasses_Then_Substitute(tv, lowerBound, responsibleConstraints);
                                if (JustTrying && InvalidConstraints.Any())
                                {
                                    return;
                                }

                                // The break leaves the foreach after one successful substitution,
                                // and the while loop restarts from the first rule.
                                break;
                            }

                            // Outside trying mode the foreach goes on with the next candidate.
                            // foundOpposite stays true, so the final rule is skipped on this pass.
                            ReportInvalidConstraints(responsibleConstraints, "Type inference error 7: " + tv + " can't have lower bound " + lowerBound + " and upper bound " + upperBound, MessageSeverity.Error);
                            if (JustTrying)
                            {
                                return;
                            }
                        }
                    }

                    // No type parameter had both bounds, so the remaining constraints are
                    // one-sided.
                    if (!foundOpposite)
                    {
                        //------------------------- Constraint that could not be Solved --------------------------

                        //if we get here we did not succeed and all there are are constraints we can keep maybe indicating an unsolved problem
                        TypeConstraint preferedConstraint = AllConstraints.FirstOrDefault(c => !IsWorthKeeping(c));
                        if (preferedConstraint != null)
                        {
                            AllConstraints.Remove(preferedConstraint);
                            var tv = (preferedConstraint.SourceType is ITypeParameterSymbol ? preferedConstraint.SourceType : preferedConstraint.SinkType) as ITypeParameterSymbol;
                            var nonTv = (preferedConstraint.SourceType is IConcreteTypeSymbol ? preferedConstraint.SourceType : preferedConstraint.SinkType) as IConcreteTypeSymbol;

                            CheckImmutabilityAndTypeClasses_Then_Substitute(tv, nonTv, preferedConstraint.YieldReturn());
                            if (JustTrying && InvalidConstraints.Any())
                            {
                                break;
                            }
                        }
                        else
                        {
                            // Only constraints worth keeping are left, or none at all, so solving
                            // ends.
                            break;
                        }
                    }
                }
            }

            //prevent citcularly defined type variables
            if (!JustTrying)
            {
                //help if TypeVar are assigned by other Typevars, make it forwarded
                foreach (TypeMapping mapping in Mappings)
                {
                    //if substitution is in terms of a keepd type variable, make it the variable to substitute
                    //      t -> constraints        
                    // =>   s -> (t,constraints)    for (s->t)

                    if (mapping.SubstTo is ITypeParameterSymbol)
                    {
                        // Forwards a single step: with s → t and t → List<Int32>, the first
                        // mapping becomes s → List<Int32>. Constraints whose source is t are then
                        // removed. Stack enumeration starts at the most recently pushed mapping.
                        var forwardMapping = Mappings.FirstOrDefault(m => m.SubstFrom.Equals(mapping.SubstTo));
                        if (forwardMapping != null)
                        {
                            mapping.SubstTo = forwardMapping.SubstTo;
                            AllConstraints.RemoveAll(c => c.SourceType.Equals(forwardMapping.SubstFrom));
                        }
                    }
                }
            }

            //remaining constraints are kept at their type parameters, to be evaluated later
            if (!JustTrying)
            {
                // Each leftover and kept constraint is appended to the constraints of its
                // TypeParameterSymbol, preferring the source side. A constraint with neither side
                // of that class is skipped.
                foreach (var c in AllConstraints.Concat(ConstraintsToKeep))
                {
                    var TypeParameter = (c.SourceType is TypeParameterSymbol ? c.SourceType as TypeParameterSymbol : c.SinkType as TypeParameterSymbol);
                    if (TypeParameter != null)
                    {
                        // The result of Add is stored back into the property.
                        TypeParameter.TypeConstraints = TypeParameter.TypeConstraints.Add(c);

                        var tpar = TypeParameter as TypeParameterSymbol;
                        if (tpar.MustBeImmutable)
                        {
                            // An immutable type parameter passes the requirement on to every type
                            // variable found in the other side of its constraint.
                            var allTypeVars = (tpar.Equals(c.SourceType) ? c.SinkType : c.SourceType).GetAllTypeVars(true).Cast<TypeParameterSymbol>();
                            foreach (var item in allTypeVars)
                                item.MustBeImmutable = true;
                        }
                    }
                }
            }
        }

        private void CheckImmutabilityAndTypeClasses_Then_Substitute(ITypeParameterSymbol typeParameter, ITypeSymbol otherType, IEnumerable<TypeConstraint> responsibleConstraints)
        {
            // The non-short-circuit & makes both checks run, so both can report. Both can also
            // swap the by-ref pair, and the shape check sees the pair as the immutability check
            // left it.
            Boolean result = true;
            //Switch occurences
            result = result &
                CheckImmutability(ref typeParameter, ref otherType, responsibleConstraints) &
                CheckTypeShapeConstraint(ref typeParameter, ref otherType, responsibleConstraints);

            // The mapping is built after any swap, so the parameter carrying a flag becomes the
            // target (SubstTo) that survives.
            TypeMapping mapping = new TypeMapping(typeParameter, otherType);

            if (result)
            {
                // A substitution that would be recursive is parked in ConstraintsToKeep when
                // keeping is enabled; otherwise it is reported as error 6.
                if (CheckSubstitutability(mapping, responsibleConstraints))
                {
                    this.Substitute(mapping);
                }
                else if (KeepConstraints)
                {
                    TypeConstraint.AddByConstraints(ConstraintsToKeep, typeParameter, otherType, false, responsibleConstraints);
                }
                else
                {
                    ReportInvalidConstraints(responsibleConstraints, "Type inference error 6: Replacing " + mapping.SubstFrom + " with " + mapping.SubstTo + " is not supported", MessageSeverity.Error);
                }
            }
            else
            {
                // After a failed check, every constraint mentioning the type parameter anywhere
                // inside either side is dropped, so the loop does not pick it up again.
                this.AllConstraints.RemoveAll(c => c.SinkType.GetAllTypeVars(false).Concat(c.SourceType.GetAllTypeVars(false)).Contains(typeParameter));
            }
        }

        //Is creating this here a good idea. Feels a bit like part of an orthogonal concern
        static bool CheckSubstitutability(TypeMapping mapping, IEnumerable<TypeConstraint> responsibleConstraints)
        {
            // Occurs check: T → List<T> is rejected because the target contains the parameter
            // being replaced.
            return !mapping.SubstTo.GetAllTypeVars(false).Contains(mapping.SubstFrom); //no recursive maps
        }

        private bool CheckImmutability(ref ITypeParameterSymbol tPar, ref ITypeSymbol other, IEnumerable<TypeConstraint> responsibleConstraints)
        {
            // Between two type parameters, if tPar must be immutable the pair is swapped. The
            // other parameter is then replaced by tPar, so the immutability flag stays on the
            // parameter that remains.
            var otherTypeVar = other as ITypeParameterSymbol;
            if (otherTypeVar != null)
            {
                var typeParameter = tPar;

                tPar = typeParameter.MustBeImmutable ? otherTypeVar : typeParameter;
                other = typeParameter.MustBeImmutable ? typeParameter : otherTypeVar;
            }
            else
            {
                var nonTv = other as IConcreteTypeSymbol;
                var typeParameter = tPar;
                // For a concrete type, an immutable parameter accepts only types for which
                // IsImmutable holds; anything else is reported as error 5.
                if (typeParameter.MustBeImmutable && !nonTv.IsImmutable())
                {
                    ReportInvalidConstraints(responsibleConstraints, "Type inference error 5: " + typeParameter + " must be immutable, but " + nonTv + " is not", MessageSeverity.Error);
                    return false;
                }
            }
            return true;
        }

        private bool CheckTypeShapeConstraint(ref ITypeParameterSymbol tPar, ref ITypeSymbol other, IEnumerable<TypeConstraint> responsibleConstraints)
        {
            var otherTypeVar = other as ITypeParameterSymbol;
            if (otherTypeVar != null)
            {
                // Two type parameters can't be unified when one must be a value type and the other
                // a reference type.
                if ((tPar.MustBeValueType && otherTypeVar.MustBeReferenceType) || (tPar.MustBeReferenceType && otherTypeVar.MustBeValueType))
                {
                    ReportInvalidConstraints(responsibleConstraints, "Type inference error 9: " + (tPar.MustBeValueType ? tPar : otherTypeVar) + " must be a value type, but " + (tPar.MustBeValueType ? otherTypeVar : tPar) + " must be a reference type", MessageSeverity.Error);
                    return false;
                }

                var typeParameter = tPar;
                // If tPar carries either shape flag, the pair is swapped so that tPar remains as
                // the target.
                bool forward = typeParameter.MustBeValueType || typeParameter.MustBeReferenceType;

                tPar = forward ? otherTypeVar : typeParameter;
                other = forward ? typeParameter : otherTypeVar;
            }
            else
            {
                var nonTv = other as IConcreteTypeSymbol;
                var typeParameter = tPar;
                // A concrete type must satisfy the parameter's value-type or reference-type
                // requirement; errors 8 and 10 name the side that failed.
                if (typeParameter.MustBeValueType && !nonTv.IsValueType)
                {
                    ReportInvalidConstraints(responsibleConstraints, "Type inference error 8: " + typeParameter + " must be a value type, but " + nonTv + " is not", MessageSeverity.Error);
                    return false;
                }
                if (typeParameter.MustBeReferenceType && nonTv.IsValueType)
                {
                    ReportInvalidConstraints(responsibleConstraints, "Type inference error 10: " + typeParameter + " must be a reference type, but " + nonTv + " is not", MessageSeverity.Error);
                    return false;
                }
            }

            return true;
        }

        private void Substitute(TypeMapping mapping)
        {
            // Applies the mapping to the remaining constraints and to the targets of earlier
            // mappings. The mapping is then pushed unless the stack already contains it.
            Substitute(AllConstraints, mapping, JustTrying);
            Substitute(Mappings, mapping, JustTrying);

            if (!Mappings.Contains(mapping))
                Mappings.Push(mapping);
        }

        private static void Substitute(List<TypeConstraint> constraints, TypeMapping map, bool justTrying)
        {
            if (justTrying)
            {
                foreach (var constraint in constraints)
                {
                    constraint.SourceType = constraint.SourceType.CreateCloneBySubstitution(map);
                    constraint.SinkType = constraint.SinkType.CreateCloneBySubstitution(map);
                }
            }
            else
            {
                foreach (var constraint in constraints)
                {
                    constraint.SourceType = constraint.SourceType.CreateCloneBySubstitution(map);
                    constraint.SinkType = constraint.SinkType.CreateCloneBySubstitution(map);
                }
            }

            //clean for identity constraints (result of substitution of a type parameter)
            foreach (var c in constraints.ToArray())
            {
                if (c.SinkType.Equals(c.SourceType))
                {
                    constraints.Remove(c);
                }
            }
        }

        private static void Substitute(Stack<TypeMapping> mappings, TypeMapping map, bool justTrying)
        {
            if (justTrying)
            {
                // Keeps earlier mappings expressed in terms of the remaining parameters. Example:
                // T0 → List<T1> followed by T1 → Int32 turns the first mapping into T0 →
                // List<Int32>.
                foreach (var constraint in mappings)
                {
                    constraint.SubstTo = constraint.SubstTo.CreateCloneBySubstitution(map);
                }
            }
            else
            {
                foreach (var constraint in mappings)
                {
                    // Outside trying mode the source parameter is rewritten as well, and the
                    // result is cast back to ITypeParameterSymbol.
                    constraint.SubstFrom = (ITypeParameterSymbol)constraint.SubstFrom.CreateCloneBySubstitution(map);
                    constraint.SubstTo = constraint.SubstTo.CreateCloneBySubstitution(map);
                }
            }
        }



    }
}
