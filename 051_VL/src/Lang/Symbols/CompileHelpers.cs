/*
 * Helpers for the symbol compiler. They derive a stable name for a model element, collect the
 * abstract or virtual operations reachable through a set of types and their supertypes, and gather
 * node-definition parameters through nested patches, regions and fragments. They also report an
 * error when a ref-like type is used as a type argument. The file also declares the node-lifting
 * contract and the Apply lifting. That lifting appends a boolean "Apply" input to compatible
 * atomic nodes, and its IsApplied later recognises a node by that pin being the last input.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using VL.Core;
using VL.Core.Diagnostics;
using VL.Core.Logging;
using VL.Core.Utils;
using VL.Model;

namespace VL.Lang.Symbols
{
    static class CompileHelpers
    {
        /// <summary>
        /// The serialized id wins whenever it is set. Otherwise a hot-swap id is used as a decimal
        /// string, and the element identity's string is the last fallback.
        /// </summary>
        public static string GetStableNameBasedOnId(this IElement element)
        {
            if (element.SerializedId is { } id)
                return id;
            
            // Only positive hot-swap ids count, so a value of 0 or below falls through to the
            // identity.
            if (element.HotSwapId is var id2 && id2 > 0)
                return id2.ToString();

            return element.Identity.ToString();
        }

        /// <summary>
        /// Gets the overridable operations of this type and all its super types
        /// </summary>
        public static IEnumerable<IOperationDefinitionSymbol> GetOverridableOperations(IEnumerable<IConcreteTypeSymbol> types, IPlatformTypes platformTypes)
        {
            // The method is an iterator, so none of this runs until enumeration starts, and the
            // pooled sets are disposed when the enumerator finishes or is disposed.
            using var superTypesOfUsedTypes = Pooled.GetHashSet<IConcreteTypeSymbol>();

            var vlObject = platformTypes.IVLObject;

            // Walks depth-first over direct supertypes, stopping at IVLObject, which is never
            // added. A type already in the set is not walked again, so shared bases are visited
            // once.
            static void collectTypes(HashSet<IConcreteTypeSymbol> superTypes, IConcreteTypeSymbol type, ref IConcreteTypeSymbol vlObject)
            {
                if (type != vlObject && superTypes.Add(type))
                {
                    foreach (var baseType in type.DirectSuperTypes)
                    {
                        collectTypes(superTypes, baseType, ref vlObject);
                    }
                }
            }

            foreach (var t in types)
            {
                collectTypes(superTypesOfUsedTypes.Value, t, ref vlObject);
            }

            // Also collect types that derive from VLObject directly (as we don't require an explicit base type like `Object`)
            collectTypes(superTypesOfUsedTypes.Value, platformTypes.Object, ref vlObject);

            // Records the operation names already yielded, so an operation declared again further
            // up or down the hierarchy is not returned twice.
            using var overridenOps = Pooled.GetHashSet<NameAndVersion>();

            foreach (var type in superTypesOfUsedTypes.Value)
            {
                foreach (var op in type.OperationDefinitions)
                {
                    // Operations that are neither abstract nor virtual are skipped. For a repeated
                    // name only the first one met is yielded, and the set's enumeration order
                    // decides which one that is.
                    if ((!op.IsAbstract && !op.IsVirtual) || !overridenOps.Value.Add(op.Name))
                        continue;
                    yield return op;
                }
            }
        }

        /// <summary>
        /// Gathers into set every node definition a patch needs as a parameter. Sub-patches are
        /// visited first, then each flooded symbol, and unused nodes and fragments are skipped.
        /// Atomic nodes add their own parameters and descend into region patches. Custom-region
        /// nodes compute their own set, store it on their delegate type and also pass it up.
        /// Fragments descend only into the region sub-patch whose FragmentId equals the fragment's
        /// name.
        /// </summary>
        public static void CollectNodeParameters(PatchSymbol patch, HashSet<INodeDefinitionSymbol> set)
        {
            foreach (var subPatch in patch.Patches)
            {
                CollectNodeParameters(subPatch, set);
            }

            foreach (var symbol in patch.FloodedSymbols)
            {
                if (symbol is INodeSymbol n)
                {
                    if (n.IsUnused)
                        continue;

                    if (n.IsAtomic)
                    {
                        // Adds the definition itself or its parameters, following the
                        // open-adaptive rule in GetAllNodeVars.
                        GetAllNodeVars(n.NodeDefinition, set);

                        if (n is PatchedNodeSymbol region && region.IsRegion)
                        {
                            foreach (var subpatch in region.Patches)
                            {
                                CollectNodeParameters(subpatch, set);
                            }
                        }
                    }
                    else if (n is PatchedNodeSymbol pn)
                    {
                        // Only non-atomic patched nodes carrying a CustomRegionLifting2 get a
                        // lambda delegate type whose parameters must be recorded here.
                        if (pn.AppliedLiftings.Any(l => l is CustomRegionLifting2) && !symbol.IsUnused)
                        {
                            // For custom regions we scan the parameters of the single patch
                            var regionPatch = pn.Patches.ElementAtOrDefault(0);
                            if (regionPatch != null)
                            {
                                // Assignment of NodeParameters happens only when the delegate type
                                // is a mutable concrete type symbol. Otherwise nothing is
                                // collected for this node.
                                if (regionPatch.DelegateType is Mutable.ConcreteTypeSymbol t)
                                {
                                    // Collect all parameters
                                    var nodeParameters = Pooled.GetHashSet<INodeDefinitionSymbol>();
                                    // Every patch of the node is scanned, not only the first one
                                    // checked above.
                                    foreach (var subpatch in pn.Patches)
                                    {
                                        CollectNodeParameters(subpatch, nodeParameters.Value);
                                    }
                                    // Add them to parent as they're required to create this lambda
                                    set.AddRange(nodeParameters.Value);
                                    // Converts the collected set into the delegate type's
                                    // immutable NodeParameters.
                                    t.NodeParameters = nodeParameters.ToImmutableArrayAndFree();
                                }
                            }
                        }
                    }
                }
                else if (symbol is IFragmentSymbol f)
                {
                    // We entered a fragment
                    if (f.IsUnused)
                        continue;

                    GetAllNodeVars(f.Operation, set);

                    // Only a region process has sub-patches that belong to individual fragments.
                    if (f.Process is PatchedNodeSymbol region && region.IsRegion)
                    {
                        // Find the corresponding sub-patch
                        var regionPatch = region.Kind.IsAnyMasterPatchRegion() && region.Patches.Length > 0
                            ? ImmutableArray<PatchSymbol>.CastUp(region.Patches[0].Patches)
                            : region.Patches;
                        // Master-patch regions nest the fragment patches one level deeper, inside
                        // their first patch. If a master-patch region has no patches, its
                        // region.Patches array is used instead.
                        foreach (var subpatch in regionPatch)
                        {
                            if (subpatch.PatchDescription is VL.MutableModel.Patch desc
                                && desc.FragmentId == f.Name)
                            {
                                CollectNodeParameters(subpatch, set);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// An open adaptive leaf is added itself. Otherwise all of its NodeParameters are added as
        /// soon as any one of them is an open adaptive leaf. For parameters [A, B] where only A is
        /// an open leaf, both A and B are added.
        /// </summary>
        private static void GetAllNodeVars(INodeDefinitionSymbol nodeDefinition, HashSet<INodeDefinitionSymbol> set)
        {
            if (nodeDefinition.IsOpenAdaptiveLeave())
            {
                set.Add(nodeDefinition);
            }
            else
            {
                if (nodeDefinition.NodeParameters.Any(n => n.IsOpenAdaptiveLeave()))
                {
                    set.AddRange(nodeDefinition.NodeParameters);
                }
            }
        }

        /// <summary>
        /// Reports all errors when a ref-like type is used as a type argument
        /// </summary>
        /// <returns>True if an error was found</returns>
        public static bool ReportInstantiationErrors(ITypeSymbol type, UniqueId location = default, MessageCollectionContext context = null, bool isRoot = true)
        {
            // The root type may itself be ref-like. Only its type arguments are checked, each as a
            // non-root. A non-root concrete type that is not ref-like counts as fine, and its own
            // arguments are not inspected.
            if (type is IConcreteTypeSymbol concrete)
            {
                if (isRoot)
                {
                    // Any stops at the first failing argument, so at most one message is reported
                    // per call.
                    return concrete.Arguments.Any(a => ReportInstantiationErrors(a, location, context, isRoot: false));
                }
                else
                {
                    if (concrete.IsRefLikeType)
                    {
                        // With a null context nothing is reported, but the result is still true.
                        context?.Report(
                            new Message(
                                location, 
                                MessageSeverity.Error, 
                                $"The type {concrete} may not be used as a type argument."));
                        return true;
                    }
                }
            }
            else if (type is ITypeParameterSymbol param)
            {
                // A type parameter counts as an error when one of its constraints has a concrete
                // sink type that is itself ref-like.
                foreach (var constraint in param.TypeConstraints)
                {
                    if (constraint.SinkType is IConcreteTypeSymbol baseType && ReportInstantiationErrors(baseType, location, context, isRoot: false))
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Reports all errors when a ref-like type is used as a type argument
        /// </summary>
        /// <returns>True if an error was found</returns>
        public static bool ReportInstantiationErrors(INodeDefinitionSymbol node, UniqueId location = default, MessageCollectionContext context = null)
        {
            // Each type argument of the node is checked as a non-root, stopping at the first one
            // that reports an error.
            foreach (var typeArgument in node.TypeArguments)
            {
                if (ReportInstantiationErrors(typeArgument, location, context, isRoot: false))
                    return true;
            }

            return false;
        }
    }

    interface INodeLifting
    {
        /// <summary>
        /// The name of the lifing function
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Add this lifting to the list if applicable.
        /// </summary>
        void AddIfApplicable(INodeDefinitionSymbol definition, ImmutableArray<INodeLifting>.Builder alreadyApplicable);

        /// <summary>
        /// Checks if this lifting was applied to a node.
        /// </summary>
        bool IsApplied(INodeDefinitionSymbol definition, INode application);

        /// <summary>
        /// Modifies the sets of pins according to this lifting.
        /// </summary>
        void FilterPins(IPlatformTypes platformTypes, INodeDefinitionSymbol definition, Dictionary<string, PatchedNodePinSymbol> userInputs, Dictionary<string, PatchedNodePinSymbol> userOutputs, ref ImmutableArray<IPinDefinitionSymbol> inputs, ref ImmutableArray<IPinDefinitionSymbol> outputs);

        /// <summary>
        /// Lists the patch descriptions this lifting contributes for a node application.
        /// ApplyNodeLifting contributes none.
        /// </summary>
        IEnumerable<IPatch> GetPatchDescriptions(INodeDefinitionSymbol definition, INode application);

        /// <summary>
        /// Lists the type constraints this lifting adds while building a patched node.
        /// ApplyNodeLifting adds none.
        /// </summary>
        IEnumerable<TypeConstraint> GetConstraints(BuildContext context, PatchedNodeSymbol node);

        /// <summary>
        /// Returns the supported border control points
        /// </summary>
        ControlPointKind GetSupportedBorderControlPoints(INodeDefinitionSymbol definition, IPlatformTypes platformTypes);
    }

    sealed class ApplyNodeLifting : INodeLifting
    {
        /// <summary>
        /// The Apply lifting offers no border control points.
        /// </summary>
        public ControlPointKind GetSupportedBorderControlPoints(INodeDefinitionSymbol definition, IPlatformTypes platformTypes) => ControlPointKind.None;

        /// <summary>
        /// If false, the Apply function requires an explicit set "Apply" pin to true
        /// </summary>
        readonly bool FApplyByDefault;

        /// <summary>
        /// The flag becomes the default value of the Apply pin that FilterPins appends.
        /// </summary>
        public ApplyNodeLifting(bool applyByDefault)
        {
            FApplyByDefault = applyByDefault;
        }

        public string Name => "Apply";

        public void AddIfApplicable(INodeDefinitionSymbol definition, ImmutableArray<INodeLifting>.Builder alreadyApplicable)
        {
            if (IsApplicable(definition))
                alreadyApplicable.Add(this);
        }

        /// <summary>
        /// Returns true if the node has at most one output and  no explicitly named "Apply" input
        /// </summary>
        public bool IsApplicable(INodeDefinitionSymbol definition)
        {
            // Only atomic definitions qualify.
            if (!definition.IsAtomic)
                return false;

            if (definition.Region is not null)
            {
                // A region that has any border control points cannot be lifted.
                if (definition.Region.SupportedBorderControlPoints != ControlPointKind.None)
                    return false;
            }

            var inputs = definition.Inputs;
            // An existing input already named "Apply" would clash with the pin this lifting
            // appends.
            if (inputs.Any(p => p.Name == "Apply"))
                return false;

            var outputs = definition.Outputs;
            // Nodes without outputs always qualify once the earlier checks pass.
            if (outputs.Length == 0)
                return true;

            if (outputs.Length > 1)
                return false;

            // We only add an explicit apply function if it has the same type as the input & output.
            if (outputs.Length == 1)
            {
                // The single-output case requires at least one input, and only the first input is
                // compared.
                if (inputs.Length == 0)
                    return false;

                // With input Int32 and output Int32 the check passes. An output type that the
                // first input cannot be assigned to rejects the node.
                var matchingTypeInputExists = inputs[0].Type.IsAssignableTo(outputs[0].Type);
                if (!matchingTypeInputExists)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Recognises an applied node by its last input being named "Apply", which matches
        /// FilterPins appending the pin at the end.
        /// </summary>
        public bool IsApplied(INodeDefinitionSymbol definition, INode application)
        {
            // If the node has an Apply input it's a regular apply
            var lastInput = application.Inputs.LastOrDefault();
            return lastInput is not null && lastInput.Name == "Apply";
        }

        public void FilterPins(IPlatformTypes platformTypes, INodeDefinitionSymbol definition, Dictionary<string, PatchedNodePinSymbol> userInputs, Dictionary<string, PatchedNodePinSymbol> userOutputs,
            ref ImmutableArray<IPinDefinitionSymbol> inputs, ref ImmutableArray<IPinDefinitionSymbol> outputs)
        {
            // The pin is a Boolean of kind ApplyPin, owned by the dummy operation definition and
            // tagged with the definition's name as its FragmentId. Its compile-time default comes
            // from FApplyByDefault.
            var applyPin = new Mutable.PinDefinitionSymbol(Dummy.OperationDefinitionSymbol, ElementKind.ApplyPin, "Apply", platformTypes.Boolean)
            {
                Value = CompileTimeValue.From(FApplyByDefault),
                FragmentId = definition.Name
            };
            // The pin is appended after all existing inputs. IsApplied depends on that position.
            inputs = inputs.Add(applyPin);
        }

        public IEnumerable<IPatch> GetPatchDescriptions(INodeDefinitionSymbol definition, INode application)
        {
            return Enumerable.Empty<IPatch>();
        }

        public IEnumerable<TypeConstraint> GetConstraints(BuildContext context, PatchedNodeSymbol node)
        {
            return Enumerable.Empty<TypeConstraint>();
        }
    }
}
