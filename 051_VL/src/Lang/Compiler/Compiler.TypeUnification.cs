/*
 * Holds type constraints, each saying a source type is a subtype of or equal to a sink type, and
 * the helpers that gather them during unification. Constraints come from links, from a type
 * parameter's imported supertypes, from substituting mappings into an existing constraint, or from
 * comparing two concrete types argument by argument. AddMeaningFullConstraint drops constraints
 * whose source and sink are the same and merges duplicates. CouldBeEqualTo and
 * CouldEqualSpecificSuperType add constraints for type-parameter arguments to allConstraints as
 * they meet them. They gather the constraints from nested concrete comparisons in a local list and
 * add that list only when every argument matches. CouldMatchSuperType tries the source type and
 * then each of its supertypes.
 */
using VL.Lang.Symbols;
using System;
using System.Linq;
using System.Collections.Generic;

namespace VL.Lang.Compiler
{
    /// <summary>
    /// A single unification requirement between two types, with the symbols it stems from and the
    /// messages collected for it.
    /// </summary>
    public class TypeConstraint 
    {

        // In SourceType <: SinkType and very important sourcetype "may not" be equal to sinktype
        // But if this is false then source type has to be equal to sink type
        public Symbols.Type SourceType;
        public Symbols.Type SinkType;
        /// <summary>
        /// When two constraints are merged, this flag is ORed, so an equality requirement wins over
        /// a subtype one.
        /// </summary>
        public bool MustBeEqual;

        /// <summary>
        /// Symbols tied to this constraint; merging constraints concatenates these sequences.
        /// </summary>
        public IEnumerable<Symbols.Symbol> ToBeRemovedSymbols;

        public Messages<Symbols.Symbol> Messages;

        public TypeConstraint(Symbols.Type sourceType, Symbols.Type sinkType, bool mustBeEqual, IEnumerable<Symbols.Symbol> symbols)
        {
            this.SourceType = sourceType;
            this.SinkType = sinkType;
            this.MustBeEqual = mustBeEqual;
            // ToList evaluates the passed sequence once here, so a lazy query is not re-run on
            // later reads.
            this.ToBeRemovedSymbols = symbols.ToList();
            this.Messages = new Messages<Symbol>();
        }

        /// <summary>
        /// Keeps source, sink and flag but starts with no symbols and a new, empty message list.
        /// </summary>
        public static TypeConstraint StupidClone(TypeConstraint c)
        {
            return new TypeConstraint(c.SourceType, c.SinkType, c.MustBeEqual, Enumerable.Empty<Symbol>());
        }

        public override string ToString()
        {
            if (MustBeEqual) return string.Format("Source {0} = Sink {1}", SourceType, SinkType);
            return string.Format("Source {0} <: Sink {1}", SourceType, SinkType);
        }
        /// <summary>
        /// The symbols are the distinct union of all originating constraints' symbols, e.g.
        /// originating sets {a, b} and {b, c} give {a, b, c}.
        /// </summary>
        static TypeConstraint CreateByConstraints(Symbols.Type sourceType, Symbols.Type sinkType, bool mustBeEqual, IEnumerable<TypeConstraint> originatingConstraints)
        {
            return new TypeConstraint(sourceType, sinkType, mustBeEqual, originatingConstraints.SelectMany(c => c.ToBeRemovedSymbols).Distinct());
        }

        /// <summary>
        /// Adds nothing when either end of the link has no type; otherwise adds a subtype
        /// constraint whose only symbol is the link.
        /// </summary>
        public static void AddByLink(List<TypeConstraint> constraints, Link link)
        {

            var source = link.DataSource.Type;
            if (source == null) return;

            var sink = link.DataSink.Type;
            if (sink == null) return;

            var c = new TypeConstraint(source, sink, false, link.YieldReturn());
            
            UnificationHelpers.AddMeaningFullConstraint(constraints, c);
        }

        public static void AddByConstraints(
            List<TypeConstraint> constraints,
            Symbols.Type sourceType, Symbols.Type sinkType, bool mustBeEqual, IEnumerable<TypeConstraint> originatingConstraints)
        {
            UnificationHelpers.AddMeaningFullConstraint(constraints, CreateByConstraints(sourceType, sinkType, mustBeEqual, originatingConstraints));
        }

        /// <summary>
        /// Returns a new list with one constraint "parameter &lt;: supertype" per supertype, each
        /// carrying the parameter as its symbol; repeated supertypes merge and a supertype equal to
        /// the parameter is dropped.
        /// </summary>
        public static List<TypeConstraint> AddByImport(
            TypeParameter parameter,
            IEnumerable<Symbols.Type> supertypes)
        {
            var newConstraints = new List<TypeConstraint>();
            foreach (var type in supertypes)
            {
                var c = new TypeConstraint(parameter, type, false, new Symbols.TypeParameter[] { parameter });
                UnificationHelpers.AddMeaningFullConstraint(newConstraints, c);
            }
            return newConstraints;
        }
        /// <summary>
        /// Substitutes the mappings into both sides and adds the result directly, so unlike the
        /// other Add methods it keeps trivial and duplicate constraints.
        /// </summary>
        public static void AddBySubstitution(
            List<TypeConstraint> constraints,
            TypeConstraint constraint,
            IEnumerable<TypeMapping> mappings,
            NodeInNode node)
        {
            var sourceType = constraint.SourceType.CreateCloneBySubstitution(mappings);
            var sinkType = constraint.SinkType.CreateCloneBySubstitution(mappings);
            // Takes the source when it is a type parameter, otherwise the sink, whatever kind of
            // type the sink is.
            var typeParam = sourceType as Symbols.TypeParameter != null ? sourceType : sinkType;

            var c = new TypeConstraint(sourceType, sinkType, constraint.MustBeEqual, typeParam.YieldReturn());
            constraints.Add(c);
        }


        /// <summary>
        /// Prefers the source when it is concrete; otherwise the sink is cast, and that cast throws
        /// if the sink is a non-null type other than ConcreteType.
        /// </summary>
        public ConcreteType GetConcreteTypeWhenBaked()
        {
            return (ConcreteType)(SourceType is ConcreteType ? SourceType : SinkType);
        }
    }

    public static class UnificationHelpers
    {
        /// <summary>
        /// Returns true when a type parameter can reach itself through the type variables of its
        /// baked constraints. The set records the parameters on the current path, so a cycle ends
        /// the recursion.
        /// </summary>
        public static bool TypeParameterDependsOnItself(this Symbols.TypeParameter parameter, HashSet<Symbols.TypeParameter> set = null)
        {
            // Callers pass no set; the recursion shares one set down each path.
            set = set ?? new HashSet<Symbols.TypeParameter>();
            if (set.Add(parameter) == false)
                return true; // We went in a loop, so it's always depending on itself

            // Each constraint's concrete side is scanned for type variables, and each of them is
            // checked recursively against the same path set.
            var result = parameter.TypeConstraints.SaveEnumerable()
                .SelectMany(c => c.GetConcreteTypeWhenBaked().GetAllTypeVars(false, null))
                .Any(typevar => typevar.TypeParameterDependsOnItself(set));
            // Removing the parameter on the way back means only the current path counts, so a
            // parameter reached through two separate branches is not taken for a cycle.
            set.Remove(parameter);
            return result;
        }

        // Simplified version of AddMeaningFullConstraint
        internal static void AddDistinctConstraint(this  List<TypeConstraint> constraints, TypeConstraint c)
        {
            // An existing constraint matches when both its sink and its source compare equal with
            // == to the new one's.
            var oldConstraint = constraints.FirstOrDefault(c1 => (c1.SinkType == c.SinkType && c1.SourceType == c.SourceType));
            if (oldConstraint != null)
            {
                // Merging ORs the flag and concatenates symbols and messages; for example, an
                // existing A <: B merged with A = B becomes A = B.
                oldConstraint.MustBeEqual = oldConstraint.MustBeEqual || c.MustBeEqual;
                oldConstraint.ToBeRemovedSymbols = oldConstraint.ToBeRemovedSymbols.Concat(c.ToBeRemovedSymbols);
                oldConstraint.Messages.AddRange(c.Messages);
            }
            else
            {
                constraints.Add(c);
            }
        }

        internal static void AddMeaningFullConstraint(this List<TypeConstraint> constraints, TypeConstraint c)
        {
            // For example, a constraint T <: T adds nothing.
            if (c.SinkType == c.SourceType) return; // Not interesting at all
            constraints.AddDistinctConstraint(c);
        }

        /// <summary>
        /// Decides whether two concrete types could be the same type. Unresolved type-parameter
        /// arguments become equality constraints, so a true result holds only if those constraints
        /// can be satisfied later.
        /// </summary>
        internal static bool CouldBeEqualTo(
            this ConcreteType concreteType,
            ConcreteType otherConcreteType,
            List<TypeConstraint> allConstraints,
            IEnumerable<TypeConstraint> responsibleConstraints)
        {
            // Same object
            if (concreteType == otherConcreteType) return true;
            // Mutability of two types does not fit
            if (concreteType.HasImmutableDefinition != otherConcreteType.HasImmutableDefinition) return false;

            //Definition
            var definition = concreteType.Definition;
            var otherDefinition = otherConcreteType.Definition;

            // A null definition never matches, even when both sides have one.
            if (definition == null || definition != otherDefinition) return false;

            List<TypeConstraint> localNewConstraints = new List<TypeConstraint>();

            // Same definition is taken to mean the same argument count on both sides.
            for (int i = 0; i < concreteType.Arguments.Length; i++)
            {
                var typeArgument = concreteType.Arguments[i];
                var otherTypeArgument = otherConcreteType.Arguments[i];

                // A type-parameter argument cannot be decided here, so an equality constraint is
                // recorded and the pair counts as matching.
                if (typeArgument is TypeParameter || otherTypeArgument is TypeParameter)
                {
                    TypeConstraint.AddByConstraints(allConstraints, typeArgument, otherTypeArgument, true, responsibleConstraints);
                }
                else if (!(typeArgument as ConcreteType).CouldBeEqualTo((ConcreteType)otherTypeArgument, localNewConstraints, responsibleConstraints))
                    return false;
            }

            // Nested concrete comparisons wrote into the local list, which is added only once
            // every argument has passed.
            allConstraints.AddRange(localNewConstraints);

            return true;
        }

        /// <summary>
        /// Decides whether source could be used where sink is expected, given both share a
        /// definition. A mutable source may fit an immutable sink, but not the reverse.
        /// </summary>
        internal static bool CouldEqualSpecificSuperType(
            this ConcreteType sourceType,
            ConcreteType sinkType,
            List<TypeConstraint> allConstraints,
            IEnumerable<TypeConstraint> responibleConstraints)
        {

            if (sourceType == sinkType) return true;
            if (sourceType.HasImmutableDefinition == true && sinkType.HasImmutableDefinition == false) return false;

            var definition = sourceType.Definition;
            var otherDefinition = sinkType.Definition;

            if (definition == null || otherDefinition != definition) return false;

            List<TypeConstraint> newConstraints = new List<TypeConstraint>();

            for (int i = 0; i < sourceType.Arguments.Length; i++)
            {
                var typeArgument = sourceType.Arguments[i];
                var otherTypeArgument = sinkType.Arguments[i];
                var parameter = definition.Parameters[i];

                if (typeArgument is TypeParameter || otherTypeArgument is TypeParameter)
                {
                    // Under variance the constraint's direction follows the parameter: for
                    // covariant Box<X> into Box<Y> it is X <: Y, for contravariant it becomes Y <:
                    // X.
                    if (parameter.IsCoVariant || parameter.IsContraVariant)
                    {
                        var source = parameter.IsCoVariant ? typeArgument : otherTypeArgument;
                        var sink = parameter.IsCoVariant ? otherTypeArgument : typeArgument;

                        var sourceConstructor = source as ConcreteType;
                        if (sourceConstructor != null)
                        {
                            if (sourceConstructor.IsValueType)
                            {
                                // ValueTypes still have to be equal
                                TypeConstraint.AddByConstraints(allConstraints, source, sink, true, responibleConstraints);
                            }
                            else
                            {
                                TypeConstraint.AddByConstraints(allConstraints, source, sink, false, responibleConstraints);
                            }
                        }
                        else
                        {
                            // When the source side is not a ConcreteType, for instance a type
                            // parameter, equality is required as well.
                            TypeConstraint.AddByConstraints(allConstraints, source, sink, true, responibleConstraints);
                        }

                    }
                    else // Invariant
                    {
                        // Invariant parameters need equal arguments, whether the type parameter is
                        // on either side.
                        TypeConstraint.AddByConstraints(allConstraints, typeArgument, otherTypeArgument, true, responibleConstraints);
                    }
                }

                else if (parameter.IsCoVariant || parameter.IsContraVariant)
                {
                    // Both arguments are concrete here; a reference-type source is checked through
                    // CouldMatchSuperType, so one of its supertypes may satisfy the sink.
                    var source = (ConcreteType)(parameter.IsCoVariant ? typeArgument : otherTypeArgument);
                    var sink = (ConcreteType)(parameter.IsCoVariant ? otherTypeArgument : typeArgument);

                    if (source.IsValueType)
                    {
                        if (!source.CouldBeEqualTo(sink, newConstraints, responibleConstraints))
                            return false;
                    }
                    else
                    {
                        if (!source.CouldMatchSuperType(sink, newConstraints, responibleConstraints))
                            return false;
                    }
                }

                else if (!(typeArgument as ConcreteType).CouldBeEqualTo((ConcreteType)otherTypeArgument, newConstraints, responibleConstraints))
                {
                    // A mismatching invariant concrete argument rejects the whole pair before any
                    // local constraints are added.
                    return false;
                }

            }

            // Only reached when every argument passed, so failed comparisons leave their nested
            // constraints out.
            allConstraints.AddRange(newConstraints);
            return true;
        }

        internal static bool CouldMatchSuperType(
            this ConcreteType sourceType,
            ConcreteType sinkType,
            List<TypeConstraint> allConstraints,
            IEnumerable<TypeConstraint> responsibleConstraints)
        {
            // Candidates are the source itself and then its supertypes, in that order; Any stops
            // at the first one that fits.
            return sourceType.YieldReturn().Concat(sourceType.AllSuperTypes.Value)
                .Any(source => source.CouldEqualSpecificSuperType(sinkType, allConstraints, responsibleConstraints));
        }


        /// <summary>
        /// Runs the match with a throwaway list and no responsible constraints, so only the yes/no
        /// answer remains.
        /// </summary>
        internal static bool CouldMatchSuperTypeButForgetConstraints(this ConcreteType sourceType, ConcreteType sinkType)
        {
            List<TypeConstraint> constraints = new List<TypeConstraint>();
            return CouldMatchSuperType(sourceType, sinkType, constraints, Enumerable.Empty<TypeConstraint>());
        }

    }
}
