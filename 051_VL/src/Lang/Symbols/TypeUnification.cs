using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Collections.Immutable;
using VL.Core;
using VL.Core.Utils;
using VL.Lang.Helper;
using VL.Lang.Properties;
using VL.Model;

namespace VL.Lang.Symbols
{
    public class TypeUnification
    {
        public readonly List<TypeConstraint> AllConstraints;
        public readonly Stack<TypeMapping> Mappings = new Stack<TypeMapping>();
        public readonly List<TypeConstraint> InvalidConstraints = new List<TypeConstraint>();
        public readonly List<TypeConstraint> ConstraintsToKeep = new List<TypeConstraint>();
        readonly bool JustTrying;
        readonly bool KeepConstraints;
        public bool GetRidOfSimpleConstraints;
        public bool SkipFinalStep;
        public readonly HashSet<ITypeParameterSymbol> LeftTypeParameters;
        readonly ImmutableArray<ITypeParameterSymbol> ExplicitTypeParameters;
        Dictionary<ITypeSymbol, ITypeSymbol> FTypeMap;
        Dictionary<ITypeSymbol, ITypeSymbol> FSafeTypeMap;
        List<Action> AddMessagesOnToBeRemovedSymbols_Actions = new List<Action>();

        public TypeUnification(IEnumerable<TypeConstraint> constraints, bool justTrying, bool keepConstraints, IEnumerable<ITypeParameterSymbol> parameters = null, bool getRidOfSimpleConstraints = false, bool skipFinalStep = false, ImmutableArray<ITypeParameterSymbol>? explicitTypeParameters = null, Scope scope = null)
        {
            JustTrying = justTrying;
            KeepConstraints = keepConstraints;
            GetRidOfSimpleConstraints = getRidOfSimpleConstraints;
            SkipFinalStep = skipFinalStep;
            ExplicitTypeParameters = (explicitTypeParameters ?? ImmutableArray<ITypeParameterSymbol>.Empty);
            AllConstraints = constraints.Select(c => c.Clone()).ToList();
            LeftTypeParameters = parameters != null ? parameters.ToHashSet() : null;
            Scope = scope;
            DoUnify();
        }

        public Scope Scope { get; }

        public static bool CanUnify(List<TypeConstraint> constraints, bool allowAdditionalConstraints = true, Scope scope = null)
        {
            var unification = new TypeUnification(constraints, justTrying: true, keepConstraints: true, scope: scope);
            if (unification.InvalidConstraints.Count == 0)
            {
                if (allowAdditionalConstraints)
                    return true;
                else
                {
                    return unification.Mappings.Count == 0 &&
                           unification.AllConstraints.Count == 0;
                }
            }
            return false;
        }

        public static bool TryToUnify(Scope scope, ITypeSymbol sourceType, ITypeSymbol sinkType, out IReadOnlyDictionary<ITypeSymbol, ITypeSymbol> typeMap)
        {
            if (sourceType.Equals(sinkType))
            {
                typeMap = Dictionaries<ITypeSymbol, ITypeSymbol>.Empty;
                return true;
            }

            using (var buffer = Pooled.GetList<TypeConstraint>())
            using (var tv = Pooled.GetHashSet<ITypeParameterSymbol>())
            {
                var constraint = new TypeConstraint(sourceType, sinkType, TypeConstraintRelation.Subtype, ImmutableHashSet<ISymbol>.Empty, ConstraintReason.UserLink);
                buffer.Value.Add(constraint);
                sourceType.GetAllTypeVars(true, tv.Value);
                sinkType.GetAllTypeVars(true, tv.Value);
                foreach (var item in tv.Value)
                    buffer.Value.AddRange(item.TypeConstraints);

                var unification = new TypeUnification(buffer.Value, justTrying: true, keepConstraints: false, scope: scope);
                if (unification.InvalidConstraints.Count == 0)
                {
                    typeMap = unification.TypeMap;
                    return true;
                }

                typeMap = null;
                return false;
            }
        }

        public INodeDefinitionSymbol Unify(INodeDefinitionSymbol rawNode)
        {
            return rawNode.CreateCloneBySubstitution(TypeMap);
        }

        public ITypeSymbol Unify(ITypeSymbol type)
        {
            if (type == null)
                return null;

            return type.CreateCloneBySubstitution(TypeMap);
        }

        void ReportInvalidConstraint(TypeConstraint c, Func<string> getWhat, Func<string> getWhy, Func<string> getHow, MessageSeverity severity = MessageSeverity.Error)
        {
            AllConstraints.RemoveReference(c);
            InvalidConstraints.AddDistinctConstraint(ref c);

            AddMessagesOnToBeRemovedSymbols_Actions.Add(() =>
            {
                var message = new VL.Lang.Message(severity, getWhat(), getWhy(), getHow(), "");
                if (c.ToBeRemovedSymbols.Count > 0)
                    foreach (var sym in c.ToBeRemovedSymbols)
                        c.Messages = c.Messages.Add(message.WithElementId(sym.UniqueId));
                else
                    c.Messages = c.Messages.Add(message);
            });
        }

        void ReportInvalidConstraints(IEnumerable<TypeConstraint> cs, Func<string> getWhat, Func<string> getWhy, Func<string> getHow, MessageSeverity severity = MessageSeverity.Error)
        {
            foreach (var c in cs)
                ReportInvalidConstraint(c, getWhat, getWhy, getHow, severity);
        }

        static bool IsRecursive(ITypeParameterSymbol typeParameter, ITypeSymbol type)
        {
            return type is IConcreteTypeSymbol concrete && IsRecursive(typeParameter, concrete);
        }

        static bool IsRecursive(ITypeParameterSymbol typeParameter, IConcreteTypeSymbol type)
        {
            foreach (var arg in type.Arguments)
            {
                if (arg is ITypeParameterSymbol argADTypeVar)
                {
                    if (argADTypeVar == typeParameter)
                        return true;
                }
                else if (arg is IConcreteTypeSymbol argADType)
                {
                    if (IsRecursive(typeParameter, argADType))
                        return true;
                }
            }
            return false;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Dictionary<ITypeSymbol, ITypeSymbol> TypeMap => FTypeMap ?? (FTypeMap = GetTypeMap());

        public Dictionary<ITypeSymbol, ITypeSymbol> GetTypeMap()
        {
            var substitutions = new Dictionary<ITypeSymbol, ITypeSymbol>();
            foreach (var s in Mappings)
            {
                if (!substitutions.ContainsKey(s.SubstFrom))
                    substitutions.Add(s.SubstFrom, s.SubstTo);
            }
            return substitutions;
        }

        void KeepConstraint(TypeConstraint c)
        {
            AllConstraints.RemoveReference(c);
            ConstraintsToKeep.AddDistinctConstraint(c);
        }

        void DropConstraint(TypeConstraint c)
        {
            AllConstraints.RemoveReference(c);
        }

        public void DoUnify()
        {
            void ComputeFromSourcesAndSubstitute(Vertex<ITypeSymbol> x)
            {
                var typeParameter = x.Value as ITypeParameterSymbol;
                IConcreteTypeSymbol type = null;


                var cs = x.Incoming.Select(e => e.Tag as TypeConstraint);
                if (x.Incoming.Count > 1 && cs.All(c => c.StemsFromUserLinkOrTypeAnnotation()))
                {
                    type = PrimitiveTypeAssignmentHelpers.FindCommonSink(x.Incoming.Select(e => e.From.Value)) as IConcreteTypeSymbol;
                    if (type != null)
                    {
                        CheckImmutabilityAndTypeClasses_Then_Substitute(typeParameter, type, cs);
                        return;
                    }
                }

                foreach (var e in x.Incoming)
                {
                    var sourceType = e.From.Value as IConcreteTypeSymbol;
                    if (sourceType == null)
                        continue;

                    if (type == null)
                        type = sourceType;
                    else
                    {
                        var c = e.Tag as TypeConstraint;

                        if (c.Relation == TypeConstraintRelation.Equal || (c.Relation == TypeConstraintRelation.EqualIfValueType && !sourceType.IsValueType))
                        {
                            if (type.CouldMatchSuperType(sourceType, AllConstraints, cs))
                                type = sourceType;
                            else if (!sourceType.CouldMatchSuperType(type, AllConstraints, cs))
                            {
                                type = type.GetAllSuperTypes().FirstOrDefault(t => sourceType.CouldMatchSuperType(t, AllConstraints, cs)) ?? Dummy.TypeSymbol;
                            }
                        }
                        else if (!type.CouldBeEqualTo(sourceType, AllConstraints, cs))
                        {
                            ReportInvalidConstraint(
                                c,
                                () => $"types dont match: {LookupForMessage(type)}, {LookupForMessage(sourceType)}",
                                () => "",
                                () => "");
                            return;
                        }
                    }
                }

                CheckImmutabilityAndTypeClasses_Then_Substitute(typeParameter, type, cs);
                return;
            }

            using var gl = PooledUtils.GetGraph<ITypeSymbol, ITypeSymbol>();
            using var buffer = Pooled.GetList<TypeConstraint>();
            var graph = gl.Value;
            while (AllConstraints.Count > 0 && !(JustTrying && InvalidConstraints.Count > 0))
            {
                {
                    var index = AllConstraints.FindIndex(c => c.Relation == TypeConstraintRelation.Equal && (c.SourceType is ITypeParameterSymbol || c.SinkType is ITypeParameterSymbol));
                    if (index >= 0)
                    {
                        var c = AllConstraints[index];
                        AllConstraints.RemoveAt(index);

                        var typeParameter = c.SourceType is ITypeParameterSymbol ? (ITypeParameterSymbol)c.SourceType : (ITypeParameterSymbol)c.SinkType;
                        var type = c.SourceType == typeParameter ? c.SinkType : c.SourceType;

                        CheckImmutabilityAndTypeClasses_Then_Substitute(typeParameter, type, new[] { c });
                        continue;
                    }
                }

                // resolve constraints between an explicit and an internal type parameter
                {
                    var index = AllConstraints.FindIndex(c =>
                    {
                        return c.SourceType is ITypeParameterSymbol ctx &&
                               c.SinkType is ITypeParameterSymbol dep &&
                               dep.IsExplicit != ctx.IsExplicit;
                    });
                    if (index >= 0)
                    {
                        var c = AllConstraints[index];
                        AllConstraints.RemoveAt(index);

                        CheckImmutabilityAndTypeClasses_Then_Substitute((ITypeParameterSymbol)c.SourceType, c.SinkType, new[] { c });
                        continue;
                    }
                }

                // change value type based constraints into classical equal constraints even if open types are involved                
                bool isAllValueType = false;
                foreach (var c in AllConstraints)
                {
                    if (c.Relation == TypeConstraintRelation.EqualIfValueType)
                    {
                        // If one of the types is sure to be a value type make it a strong constraint
                        if (c.SourceType is IConcreteTypeSymbol source && source.IsValueType ||
                            c.SinkType is IConcreteTypeSymbol sink && sink.IsValueType)
                        {
                            c.Relation = TypeConstraintRelation.Equal;
                            isAllValueType = true;
                        }
                        // Otherwise keep trying to not exclude open types like value list etc.
                    }
                }
                if (isAllValueType)
                    continue;

                // pick the first concrete constraint and report an error if they dont match
                {
                    var index = AllConstraints.FindIndex(c => c.SourceType is IConcreteTypeSymbol && c.SinkType is IConcreteTypeSymbol);
                    if (index >= 0)
                    {
                        var c = AllConstraints[index];
                        AllConstraints.RemoveAt(index);

                        var concreteSource = c.SourceType as IConcreteTypeSymbol;
                        var concreteSink = c.SinkType as IConcreteTypeSymbol;

                        if (c.Relation == TypeConstraintRelation.Equal || (c.Relation == TypeConstraintRelation.EqualIfValueType && (concreteSource.IsValueType || concreteSink.IsValueType)))
                        {
                            if (!concreteSource.CouldBeEqualTo(concreteSink, AllConstraints, c.YieldReturn()) && 
                                !c.HasImplicitConversion(AllConstraints))
                            {
                                ReportInvalidConstraint(
                                    c,
                                    () => $"types dont match: {LookupForMessage(concreteSink)}, {LookupForMessage(concreteSource)}",
                                    () => "",
                                    () => "");
                            }
                        }
                        else
                        {
                            if (!concreteSource.CouldMatchSuperType(concreteSink, AllConstraints, c.YieldReturn())
                                && !c.HasImplicitConversion(AllConstraints))
                            {                               
                                ReportInvalidConstraint(
                                    c,
                                    () => string.Format(Lang.Properties.M.TypeIsNoSubtypeOfWhat, LookupForMessage(concreteSource), LookupForMessage(concreteSink)),
                                    () => Lang.Properties.M.TypeIsNoSubtypeOfWhy,
                                    () => Lang.Properties.M.TypeIsNoSubtypeOfHow);
                            }
                        }

                        continue;
                    }
                }


                RebuildConstraintGraph(AllConstraints, graph);

                // connect type parameters that have cyclic edges
                bool anyCycle = false;
                var components = GraphHelper.GetStronglyConnectedComponents(graph);
                foreach (var component in components)
                {
                    foreach (var v in component)
                    {
                        foreach (var e in v.Outgoing)
                        {
                            if (component.Contains(e.To))
                            {
                                (e.Tag as TypeConstraint).Relation = TypeConstraintRelation.Equal;
                                anyCycle = true;
                            }
                        }
                    }
                }
                GraphHelper.Release(components);
                if (anyCycle)
                    continue;

#if true
                // If we have a value type source to a type argument that is used elsewhere switch it into a strong constraint
                {
                    var v = graph.Vertices.FirstOrDefault(x => x.Value is ITypeParameterSymbol { IsExplicit: false } &&
                                                               x.Incoming.Any(e => e.From.Value is IConcreteTypeSymbol { IsValueType: true }) &&
                                                               x.Outgoing.Any(e => e.Tag is TypeConstraint { Relation: TypeConstraintRelation.EqualIfValueType, SinkType: IConcreteTypeSymbol }));
                    if (v != null)
                    {
                        // Switch to a strong constraints
                        foreach (var e in v.Outgoing)
                        {
                            var c = e.Tag as TypeConstraint;
                            if (c.Relation == TypeConstraintRelation.EqualIfValueType)
                                c.Relation = TypeConstraintRelation.Equal;
                        }

                        continue;
                    }
                }
#endif

                // If we have a value type argument make it a strong constraint
                {
                    var v = graph.Vertices.FirstOrDefault(x => x.Value is ITypeParameterSymbol { IsExplicit: false } &&
                                                               x.Incoming.Count > 1 &&
                                                               x.Incoming.Any(e => e.Tag is TypeConstraint { Relation: TypeConstraintRelation.EqualIfValueType }));
                    if (v != null)
                    {
                        foreach (var e in v.Incoming)
                        {
                            // Switch to a strong constraints
                            var c = e.Tag as TypeConstraint;
                            if (c.Relation != TypeConstraintRelation.Equal)
                            {
                                // If we have a reference type feed in equalifvaluetype make it a real subtype constraint
                                if (c.SourceType is IConcreteTypeSymbol { IsValueType: false })
                                    c.Relation = TypeConstraintRelation.Subtype;
                                else
                                    c.Relation = TypeConstraintRelation.Equal;
                            }
                                
                        }

                        continue;
                    }
                }

                // If we have a node without a minimum substitute it
                {
                    var v = graph.Vertices.Where(x => x.Value is ITypeParameterSymbol { IsExplicit: false } &&
                                                      x.Incoming.Count > 0 &&
                                                      x.Incoming.All(e => e.From.Value is IConcreteTypeSymbol))
                                          .OrderByDescending(x => x.Incoming.Sum(e => e.From.Value is IConcreteTypeSymbol concrete 
                                                                      ? (concrete.IsOpen() 
                                                                          ? 128 
                                                                          : concrete.Arguments.Length) 
                                                                      : 0))
                                          .FirstOrDefault();
                    if (v != null)
                    {
                        ComputeFromSourcesAndSubstitute(v);
                        continue;
                    }
                }

                // If we have a node whose sinks are all type parameters substitute those by the node
                {
                    var v = graph.Vertices.Where(x => x.Value is ITypeParameterSymbol { IsExplicit: false } &&
                                                      x.Outgoing.Count > 0 &&
                                                      x.Outgoing.All(e => e.To.Value is ITypeParameterSymbol))
                                          .FirstOrDefault();
                    if (v != null)
                    {
                        var typeParameter = v.Value as ITypeParameterSymbol;
                        var constraints = v.Outgoing.Select(e => e.Tag as TypeConstraint).ToArray();
                        foreach (var constraint in constraints)
                        {
                            var other = constraint.SourceType == typeParameter ? constraint.SinkType : constraint.SourceType;
                            var otherTP = other as ITypeParameterSymbol;
                            AllConstraints.RemoveReference(constraint);
                            CheckImmutabilityAndTypeClasses_Then_Substitute(otherTP, typeParameter, new[] { constraint });
                        }
                        continue;
                    }
                }

#if true
                // If we have a node with several concrete sources compute its type from those sources
                {
                    var v = graph.Vertices.Where(x => x.Value is ITypeParameterSymbol { IsExplicit: false } &&
                                                      x.Incoming.Count() > 1 &&
                                                      x.Incoming.Count(e => e.From.Value is IConcreteTypeSymbol) > 1)
                                .OrderByDescending(x => x.Incoming.Sum(e => e.From.Value is IConcreteTypeSymbol concrete
                                    ? concrete.IsOpen()
                                          ? 128
                                          : concrete.Arguments.Length
                                    : 0))
                            .FirstOrDefault();
                    if (v != null)
                    {
                        ComputeFromSourcesAndSubstitute(v);
                        continue;
                    }
                }
#endif

#if true
                // If we have a node that is unbound substitute it
                {
                    var edge = AllConstraints.FindIndex(c => c.SinkType is ITypeParameterSymbol { IsExplicit: false });
                    if (edge >= 0)
                    {
                        var constraint = AllConstraints[edge];
                        AllConstraints.RemoveAt(edge);
                        var typeParameter = (ITypeParameterSymbol)constraint.SinkType;
                        CheckImmutabilityAndTypeClasses_Then_Substitute(typeParameter, constraint.SourceType, new[] { constraint });
                        continue;
                    }
                }
#endif

                // If we have equalifvaluetype just use the default constraint in the end
                {
                    var constraint = AllConstraints.FirstOrDefault(c => c.Relation == TypeConstraintRelation.EqualIfValueType);
                    if (constraint != null)
                    {
                        constraint.Relation = TypeConstraintRelation.Equal;
                        continue;
                    }
                }

                if (SkipFinalStep)
                    return;

                // If we have a node that has a single sink substitute it with the sink
                {
                    var v = graph.Vertices.Where(x => x.Value is ITypeParameterSymbol { IsExplicit: false } &&
                                                      x.Outgoing.Count > 0 &&
                                                      x.Outgoing.All(e => e.To.Value is IConcreteTypeSymbol))
                                .OrderByDescending(x => x.Outgoing.Sum(e => e.To.Value.IsOpen() ? 128 : 1))
                                .FirstOrDefault();
                    if (v != null)
                    {
                        var typeParameter = v.Value as ITypeParameterSymbol;
                        var constraints = v.Outgoing.Select(e => e.Tag as TypeConstraint).ToArray();
                        var constraintToKeep = UnificationHelpers.FindCommonSource(constraints, AllConstraints);
                        // We found a common source, so we can substitute the type parameter with the source and merge the constraints
                        if (constraintToKeep != null && constraints.Length > 1)
                        {
                            foreach (var c in constraints)
                                AllConstraints.RemoveReference(c);
                            var newC = new TypeConstraint(
                                typeParameter,
                                constraintToKeep,
                                constraints.CombinedRelation(),
                                constraints.SelectMany(c => c.ToBeRemovedSymbols).ToImmutableHashSet(),
                                ConstraintReason.StemsFromManyConstraints);

                            constraints = new TypeConstraint[] { newC };
                            if (AllConstraints.AddDistinctConstraint(ref newC))
                            {
                                // If the new constraint is already in the list and it was added the variable contains the old one
                                constraints[0] = newC;
                            }
                        }

                        using var subTypeConstraints = Pooled.GetList<TypeConstraint>();
                        using var exactOtherTypes = Pooled.GetList<TypeConstraint>();
                        using var toKeep = Pooled.GetList<TypeConstraint>();

                        foreach (var c in constraints)
                        {
                            if (c.SinkType is IConcreteTypeSymbol concrete && concrete.IsAllowedInTypeConstraint)
                            {
                                if (!concrete.IsAbstract && !IsRecursive(typeParameter, c.SinkType))
                                    exactOtherTypes.Value.Add(c);
                                else
                                    toKeep.Value.Add(c);
                            }
                            else
                                subTypeConstraints.Value.Add(c);
                        }

                        bool removeTypeConstraints = false;
                        {
                            if (ExplicitTypeParameters.Any())
                                removeTypeConstraints = false;
                            else
                            {
                                if (typeParameter.IsUnused)
                                    removeTypeConstraints = true;
                                else if (KeepConstraints)
                                    removeTypeConstraints = true;
                                else
                                    removeTypeConstraints = constraints.Length > 1;

                                if (removeTypeConstraints && constraints.Length == 1)
                                {
                                    var add = constraints[0];
                                    if (GetRidOfSimpleConstraints)
                                        removeTypeConstraints = false;
                                    else if (typeParameter.IsUnused && (add.Reason.HasFlag(ConstraintReason.UserLink) || add.Reason.HasFlag(ConstraintReason.StemsFromManyConstraints)))
                                        removeTypeConstraints = false;
                                    else if (subTypeConstraints.Value.Count == 1)
                                        removeTypeConstraints = false;
                                }

                            }
                        }


                        if (removeTypeConstraints)
                        {
                            if (exactOtherTypes.Value.Count == 1)
                            {
                                CheckImmutabilityAndTypeClasses_Then_Substitute(typeParameter, exactOtherTypes.Value[0].SinkType, constraints);
                                continue;
                            }
                            else if (exactOtherTypes.Value.Count > 1)
                            {
                                foreach (var c in exactOtherTypes.Value)
                                {
                                    ReportInvalidConstraint(
                                        c,
                                        () => "Can't decide which type to use. " + LookupForMessage(c.SinkType as IConcreteTypeSymbol) + " didn't unify with other sinks.",
                                        () => "",
                                        () => "");
                                }
                            }

                            foreach (var c in toKeep.Value)
                            {
                                KeepConstraint(c);
                            }

                            foreach (var c in subTypeConstraints.Value)
                            {
                                ReportInvalidConstraint(
                                   c,
                                   () => "There can't be a subtype of " + LookupForMessage(c.SinkType as IConcreteTypeSymbol) + ".",
                                   () => "",
                                   () => "");
                            }

                            continue;
                        }
                        else
                        {
                            if (constraints.Length > 1)
                            {
                                foreach (var c in constraints)
                                {
                                    ReportInvalidConstraint(
                                       c,
                                       () => "Can't decide which type to use. " + LookupForMessage(c.SinkType as IConcreteTypeSymbol) + " didn't unify with other sinks.",
                                       () => "",
                                       () => "");
                                }
                                continue;
                            }
                            else
                            {
                                var constraint = constraints.Single();

                                // only keep abstract type but without subtypes as constraints
                                if (typeParameter.MustHaveDefaultConstructor)
                                {
                                    if (constraint.SinkType is IConcreteTypeSymbol concrete && concrete.IsAbstract)
                                    {
                                        KeepConstraint(constraint);
                                        continue;
                                    }
                                }

                                if (KeepConstraints && !typeParameter.IsUnused && constraint.StemsFromUserLinkOrTypeAnnotation() && constraint.SinkType.IsObject())
                                {
                                    DropConstraint(constraint);
                                    continue;
                                }

                                CheckImmutabilityAndTypeClasses_Then_Substitute(typeParameter, constraint.SinkType, constraints);
                                continue;
                            }
                        }
                    }
                }

                // Keep constraints for all remaining explicit and abstract resp. interface 
                foreach (var c in AllConstraints.ToArray())
                {
                    if (c.SinkType is ITypeParameterSymbol typeParameter && typeParameter.IsExplicit)
                    {
                        if (c.SourceType is ITypeParameterSymbol sourceTypeParameter && sourceTypeParameter.IsExplicit)
                        {
                            KeepConstraint(c);
                        }
                        else
                        {
                            AllConstraints.RemoveReference(c);
                            CheckImmutabilityAndTypeClasses_Then_Substitute(typeParameter, c.SourceType, new[] { c });
                        }
                    }
                    else
                    {
                        KeepConstraint(c);

                        var sinkType = c.SinkType;
                        if (sinkType is IConcreteTypeSymbol concreteSink)
                        {
                            if (!concreteSink.IsAllowedInTypeConstraint)
                            {
                                //Report it.
                                ConstraintsToKeep.Remove(c);
                                if (!concreteSink.IsObject())
                                    ReportInvalidConstraint(
                                        c,
                                        () => "There can't be a subtype of " + LookupForMessage(concreteSink) + ".",
                                        () => "",
                                        () => "");
                            }
                            else
                            {
                                using (var typeVars = concreteSink.GetAllTypeVars(false))
                                {
                                    var invalidTypeVars = typeVars.Value.Where(tv => !ExplicitTypeParameters.Contains(tv)).ToArray();
                                    if (invalidTypeVars.Length > 0)
                                    {
                                        // Report it.
                                        ConstraintsToKeep.Remove(c);
                                        if (invalidTypeVars.Length == 1)
                                            ReportInvalidConstraint(
                                                   c,
                                                   () => LookupForMessage(invalidTypeVars[0]) + " is not an explicit type parameter.",
                                                   () => "As soon as you use explicit type parameters we only allow those.",
                                                   () => "You could just add the type parameter to the signature of the surrounding patch.");
                                        else
                                            ReportInvalidConstraint(
                                               c,
                                               () => "There are some type parameters that didn't get declared explicitly.",
                                               () => "",
                                               () => "");
                                    }
                                }
                            }
                        }
                        else if (c.SinkType is ITypeParameterSymbol dsttp)
                        {
                            // Never keep constraints for unused constraints or those that shouldn't appear in the signature
                            if (!ExplicitTypeParameters.Contains(dsttp) || dsttp.IsUnused)
                            {
                                ConstraintsToKeep.Remove(c);
                            }
                            else
                            {
                                if (dsttp.MustBeValueType)
                                {
                                    ConstraintsToKeep.Remove(c);
                                    ReportInvalidConstraint(
                                               c,
                                               () => $"{c.SinkType} must be a valuetype which is not valid in a type constraint.",
                                               () => "",
                                               () => "");
                                }
                            }
                        }                        
                    }
                }
                return;
            }
        }

        internal void SafeTypeMap()
        {
            FSafeTypeMap = GetTypeMap();
        }

        internal void UseSafeTypeMap()
        {
            if (FSafeTypeMap != null)
                FTypeMap = FSafeTypeMap;
        }

        public static void RebuildConstraintGraph(IEnumerable<TypeConstraint> constraints, Graph<ITypeSymbol, ITypeSymbol> graph)
        {
            graph.Clear();
            void VertexOf(ITypeSymbol t)
            {
                if (!graph.VertexMap.ContainsKey(t))
                    graph.AddVertex(t, t);
            }

            foreach (var c in constraints)
            {
                VertexOf(c.SourceType);
                VertexOf(c.SinkType);
            }

            foreach (var c in constraints)
            {
                var from = graph.VertexMap[c.SourceType];
                var to = graph.VertexMap[c.SinkType];
                graph.AddEdge(from, to, c);
            }
        }
        public static void RebuildCompressedConstraintGraph(IEnumerable<TypeConstraint> constraints, Graph<ITypeSymbol, ITypeSymbol> graph)
        {
            graph.Clear();
            void VertexOf(ITypeSymbol t)
            {
                if (!graph.VertexMap.ContainsKey(t))
                    graph.AddVertex(t, t);
            }

            using var sourceWrapper = Pooled.GetHashSet<ITypeParameterSymbol>();
            var sources = sourceWrapper.Value;
            using var sinkWrapper = Pooled.GetHashSet<ITypeParameterSymbol>();
            var sinks = sinkWrapper.Value;
            foreach (var c in constraints)
            {
                sources.Clear();
                sinks.Clear();
                c.SourceType.GetAllTypeVars(false, sources);
                c.SinkType.GetAllTypeVars(false, sinks);

                foreach (var x in sources)
                    VertexOf(x);

                foreach (var x in sinks)
                    VertexOf(x);

                if (sources.None())
                    VertexOf(c.SourceType);

                if (sinks.None())
                    VertexOf(c.SinkType);

                var from = !sources.None() ? sources : c.SourceType.YieldReturn();
                var to = !sinks.None() ? sinks : c.SinkType.YieldReturn();
                foreach (var f in from)
                {
                    var fromVertex = graph.VertexMap[f];
                    foreach (var t in to)
                    {
                        var toVertex = graph.VertexMap[t];
                        graph.AddEdge(fromVertex, toVertex, c);
                    }
                }
            }
        }

        public void NormalizeTypeParameters()
        {
            if (!JustTrying)
            {
                var cs = AllConstraints.Concat(ConstraintsToKeep).ToList();
                var typeParameters = Mappings
                    .Select(m => m.SubstTo)
                    .OfType<ITypeParameterSymbol>()
                    .Concat(cs.Select(c => c.SourceType).OfType<ITypeParameterSymbol>())
                    .Concat(cs.Select(c => c.SinkType).OfType<ITypeParameterSymbol>())
                    .ToHashSet();

                if (LeftTypeParameters != null)
                    typeParameters.AddRange(LeftTypeParameters);

                var constraintGroups = typeParameters
                    .OfType<TypeParameterSymbol>()
                    .Select(tp => (TP: tp, CS: cs.Where(c => c.SourceType == tp).ToImmutableArray()))
                    .OrderBy(x => x.CS.Length)
                    .ToImmutableArray();

                var uniqueNameprovider = new UniqueNameProvider("", ExplicitTypeParameters.Select(t => t.Name.ToString()));

                foreach (var item in constraintGroups)
                {
                    if (item.TP.IsExplicit)
                    {
                        item.TP.TypeConstraints = item.CS;
                    }
                    else
                    {
                        var uniqueName = item.TP.Name.StartsWith("TState") ? uniqueNameprovider.GetUniqueName("TState") : uniqueNameprovider.GetUniqueName("T");
                        var newTypeParameter = new TypeParameterSymbol(item.TP.Parent, uniqueName, item.TP.IsForeign)
                        {
                            IsUnused = item.TP.IsUnused
                        };

                        newTypeParameter.Copy(item.TP);
                        newTypeParameter.TypeConstraints = item.CS;

                        // Replace all occurences of the old type parameter with the new one
                        var subst = new TypeMapping(item.TP, newTypeParameter);
                        Substitute(cs, subst);
                        Substitute(Mappings, subst);
                        Mappings.Push(subst);
                        newTypeParameter.Freeze();
                    }
                }
            }
        }

        internal void InjectConstraints(IEnumerable<TypeConstraint> items)
        {
            var subst = GetTypeMap();
            foreach (var item in items)
            {
                item.SourceType = item.SourceType.CreateCloneBySubstitution(subst);
                item.SinkType = item.SinkType.CreateCloneBySubstitution(subst);
            }
            AllConstraints.AddRange(items);
        }

        bool CheckImmutabilityAndTypeClasses_Then_Substitute(ITypeParameterSymbol typeParameter, ITypeSymbol otherType, IEnumerable<TypeConstraint> responsibleConstraints)
        {
            bool isValid = true;

            if (ExplicitTypeParameters.Contains(typeParameter))
            {
                var otherTypeVar = otherType as TypeParameterSymbol;
                if (otherTypeVar != null)
                {
                    if (ExplicitTypeParameters.Contains(otherTypeVar))
                    {
                        ReportInvalidConstraints(
                            responsibleConstraints,
                            () => string.Format("Can't substitute explicit type parameter {0} with explicit type parameter {1}", LookupForMessage(typeParameter), LookupForMessage(otherType)),
                            () => "",
                            () => "");
                        return false;
                    }

                    // exchange typeParameter with otherTypeVar
                    var exch = otherTypeVar;
                    otherType = typeParameter;
                    typeParameter = exch;
                }
                else
                {
                    ReportInvalidConstraints(
                        responsibleConstraints,
                        () => string.Format("{1} is not compatible to {0}.", LookupForMessage(typeParameter), LookupForMessage(otherType)),
                        () => "",
                        () => "");
                    return false;
                }
            }

            // check the shape constraints of the type parameter
            if (isValid && CheckTypeShapeConstraint(typeParameter, otherType, responsibleConstraints))
            {
                if (!IsRecursive(typeParameter, otherType))
                {
                    var subst = new TypeMapping(typeParameter, otherType);
                    InheritVisibility(typeParameter, otherType);
                    Substitute(subst);
                    return true;
                }
                else
                {
                    ReportInvalidConstraints(
                        responsibleConstraints,
                        () => string.Format("Replacing {0} with {1} would not simplify anything", LookupForMessage(typeParameter), LookupForMessage(otherType)),
                        () => "",
                        () => "");
                    return false;
                }
            }            

            AllConstraints.RemoveAll(c =>
            {
                using var sourceTypeVars = c.SourceType.GetAllTypeVars(false);
                using var sinkTypeVars = c.SinkType.GetAllTypeVars(false);
                return sourceTypeVars.Value.Contains(typeParameter) ||
                       sinkTypeVars.Value.Contains(typeParameter);
            });

            return false;
        }

        private bool CheckTypeShapeConstraint(ITypeParameterSymbol typeParameter, ITypeSymbol otherType, IEnumerable<TypeConstraint> responsibleConstraints)
        {
            var tp = typeParameter;
            if (otherType is ITypeParameterSymbol otherTypeParameter)
            {
                if ((typeParameter.MustBeValueType && otherTypeParameter.MustBeReferenceType) || (typeParameter.MustBeReferenceType && otherTypeParameter.MustBeValueType))
                {
                    ReportInvalidConstraints(
                        responsibleConstraints,
                        () => string.Format("{0} must be a value type, but {1} must be a reference type", LookupForMessage(tp.MustBeValueType ? tp : otherTypeParameter), LookupForMessage(tp.MustBeValueType ? otherTypeParameter : tp)),
                        () => "",
                        () => "");
                    return false;
                }

                if (typeParameter.MustBeUnmanaged && otherTypeParameter.MustBeReferenceType)
                {
                    ReportInvalidConstraints(
                        responsibleConstraints,
                        () => string.Format("{0} must be an unmanaged type, but {1} must be a reference type", LookupForMessage(tp), LookupForMessage(otherTypeParameter)),
                        () => "",
                        () => "");
                    return false;
                }

                if (otherTypeParameter is TypeParameterSymbol otherTp && !otherTp.IsFrozen)
                {
                    // Inherit constraints to the other type parameter
                    otherTp.InheritContraintsFrom(tp);
                }
            }
            else
            {
                var otherConcreteType = otherType as IConcreteTypeSymbol;

                if (typeParameter.MustBeValueType && !otherConcreteType.IsValueType)
                {
                    ReportInvalidConstraints(
                        responsibleConstraints,
                        () => string.Format("{0} must be a value type, but {1} is not", LookupForMessage(tp), LookupForMessage(otherConcreteType)),
                        () => "",
                        () => "");
                    return false;
                }

                if (typeParameter.MustBeUnmanaged && !otherConcreteType.IsUnmanagedType)
                {
                    ReportInvalidConstraints(
                        responsibleConstraints,
                        () => string.Format("{0} must be an unmanaged type, but {1} is not", LookupForMessage(tp), LookupForMessage(otherConcreteType)),
                        () => "",
                        () => "");
                    return false;
                }

                if (typeParameter.MustBeReferenceType && otherConcreteType.IsValueType)
                {
                    ReportInvalidConstraints(
                        responsibleConstraints,
                        () => string.Format("{0} must be a reference type, but {1} is not", LookupForMessage(tp), LookupForMessage(otherConcreteType)),
                        () => "",
                        () => "");
                    return false;
                }

                if (typeParameter.MustHaveDefaultConstructor)
                {
                    if (otherConcreteType.OperationDefinitions.None(o => o.Name == NameAndVersion.Create && o.Inputs.Length == 0))
                    {
                        ReportInvalidConstraints(
                            responsibleConstraints,
                            () => string.Format("{0} must have a default constructor, but {1} has not", LookupForMessage(tp), LookupForMessage(otherConcreteType)),
                            () => "",
                            () => "");
                        return false;
                    }
                }
            }
            return true;
        }

        static void InheritVisibility(ITypeParameterSymbol typeParameter, ITypeSymbol otherType)
        {
            if (!typeParameter.IsUnused)
            {
                if (otherType is TypeParameterSymbol otherTypeVar && !otherTypeVar.IsFrozen)
                {
                    otherTypeVar.IsUnused = false;
                    return;
                }

                if (otherType is IConcreteTypeSymbol otherConcreteType)
                    foreach (var arg in otherConcreteType.Arguments)
                        InheritVisibility(typeParameter, arg);

            }
        }

        void Substitute(TypeMapping mapping)
        {
            Substitute(AllConstraints, mapping);
            Substitute(InvalidConstraints, mapping);
            Substitute(ConstraintsToKeep, mapping);
            Substitute(Mappings, mapping);
            if (!Mappings.Contains(mapping))
                Mappings.Push(mapping);
        }

        void Substitute(List<TypeConstraint> constraints, TypeMapping map)
        {
            TypeConstraint tempC;

            foreach (var c in constraints)
            {
                c.SourceType = c.SourceType.CreateCloneBySubstitution(map);
                c.SinkType = c.SinkType.CreateCloneBySubstitution(map);
            }

            using var wrapper = Pooled.GetHashSet<TypeConstraint>();
            var done = wrapper.Value;
            for (int i = constraints.Count - 1; i >= 0; i--)
            {
                var c = constraints[i];
                if (object.Equals(c.SourceType, c.SinkType))
                {
                    // remove type constraints who have become obsolete as a result of the substitution
                    constraints.RemoveAt(i);
                    continue;
                }

                if (done.TryGetValue(c, out tempC))
                {
                    tempC.ToBeRemovedSymbols = tempC.ToBeRemovedSymbols.Union(c.ToBeRemovedSymbols);
                    tempC.Reason |= ConstraintReason.StemsFromManyConstraints;
                    constraints.RemoveAt(i);
                }
                else
                {
                    done.Add(c);
                }
            }

            LeftTypeParameters?.Remove(map.SubstFrom);
        }

        void Substitute(Stack<TypeMapping> mappings, TypeMapping map)
        {
            foreach (var m in mappings)
            {
                m.SubstTo = m.SubstTo.CreateCloneBySubstitution(map);
            }
        }

        /// <summary>
        /// Adds the messages on to be removed symbols coloring the nodes that become obsolete as of the unification.
        /// </summary>
        internal void AddMessagesOnToBeRemovedSymbols()
        {
            foreach (var action in AddMessagesOnToBeRemovedSymbols_Actions)
                action();

            AddMessagesOnToBeRemovedSymbols_Actions.Clear();
        }

        private string LookupForMessage(ITypeSymbol t)
        {
            return t.CreateCloneBySubstitution(TypeMap).GetInfoString(Scope).ToString();
        }
    }
}
