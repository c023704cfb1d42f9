/*
 * Turns a process node into a region node when its Update operation takes a custom-region-typed
 * input. FilterPins drops that input from the pins, and GetPatchDescriptions describes the region
 * body as Create, Update and Dispose sub-patches. GetConstraints then ties the border control
 * point types to the type named in the custom region attribute and gives the sub-patches their
 * delegate types.
 */
using VL.Model;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using VL.AppServices.CompilerServices.CustomRegion;
using VL.Core;
using VL.Core.Utils;

namespace VL.Lang.Symbols
{
    sealed class CustomRegionLifting : INodeLifting
    {
        public string Name => "Custom Region";

        /// <summary>
        /// The supported kinds come from the first input of custom region type. No such input gives
        /// None, and an attribute with SupportedBorderControlPoints gives the mapped flags. Every
        /// other case falls back to Border alone.
        /// </summary>
        public ControlPointKind GetSupportedBorderControlPoints(INodeDefinitionSymbol definition, IPlatformTypes platformTypes)
        {
            var customRegionParameter = definition.Inputs.FirstOrDefault(p => p.Type.IsCustomRegion());
            if (customRegionParameter is null)
                return ControlPointKind.None;

            var customRegionAttribute = customRegionParameter.GetCustomRegionAttribute();
            if (customRegionAttribute?.SupportedBorderControlPoints is { } supportedBorderControlPoints)
                return ToControlPointKind(supportedBorderControlPoints);

            return ControlPointKind.Border;

            // Each flag is copied across on its own, so Border | Splicer in the attribute becomes
            // ControlPointKind.Border | ControlPointKind.Splicer, and an empty set stays None.
            ControlPointKind ToControlPointKind(SupportedBorderControlPoints x)
            {
                var kind = ControlPointKind.None;
                if (x.HasFlag(SupportedBorderControlPoints.Border))
                    kind |= ControlPointKind.Border;
                if (x.HasFlag(SupportedBorderControlPoints.Accumulator))
                    kind |= ControlPointKind.Accumulator;
                if (x.HasFlag(SupportedBorderControlPoints.Splicer))
                    kind |= ControlPointKind.Splicer;
                return kind;
            }
        }

        /// <summary>
        /// Only offered for process definitions that are not already regions and that have an
        /// operation named NameAndVersion.Update with at least one custom-region-typed input.
        /// </summary>
        public bool IsApplicable(INodeDefinitionSymbol definition)
        {
            return definition.Region is null
                && definition is IProcessDefinitionSymbol processDef
                && processDef.Operations.Any(o => o.Name == NameAndVersion.Update && o.Inputs.Any(p => p.Type.IsCustomRegion()));
        }

        public void AddIfApplicable(INodeDefinitionSymbol definition, ImmutableArray<INodeLifting>.Builder alreadyApplicable)
        {
            if (IsApplicable(definition))
                alreadyApplicable.Add(this);
        }

        /// <summary>
        /// Only the application's kind is checked, so any application flagged ApplicationRegion
        /// counts as lifted, whatever the definition.
        /// </summary>
        public bool IsApplied(INodeDefinitionSymbol definition, Model.INode application) => 
            application.Kind.HasFlagFast(Model.ElementKind.ApplicationRegion);

        public void FilterPins(IPlatformTypes platformTypes, INodeDefinitionSymbol definition, Dictionary<string, PatchedNodePinSymbol> userInputs, Dictionary<string, PatchedNodePinSymbol> userOutputs, ref ImmutableArray<IPinDefinitionSymbol> inputs, ref ImmutableArray<IPinDefinitionSymbol> outputs)
        {
            // Only the first custom-region input is removed, and returning right after RemoveAt
            // stops the loop from walking indices that have shifted. When no input matches, the
            // loop ends and an exception is thrown.
            for (int i = 0; i < inputs.Length; i++)
            {
                if (inputs[i].Type.IsCustomRegion())
                {
                    inputs = inputs.RemoveAt(i);
                    return;
                }
            }
            throw new Exception();
        }

        /// <summary>
        /// For a stateful region the three sub-patches have the master as parent, and only the
        /// master is yielded. Otherwise each sub-patch is yielded on its own with no parent, though
        /// it is still added to the master's children. Update is the default, and all three share
        /// the fragment id Update.
        /// </summary>
        public IEnumerable<Model.IPatch> GetPatchDescriptions(INodeDefinitionSymbol definition, Model.INode application)
        {
            var isStateful = application.Kind.HasFlagFast(Model.ElementKind.StatefulRegion);
            var master = new MutableModel.Patch(Model.ElementKind.MasterPatchFlag, null);
            var region = definition.Inputs.Where(p => p.Type.IsCustomRegion()).First();

            string[] patches;
            patches = new string[] { "Create", "Update", "Dispose" };
            foreach (var patchName in patches)
            {
                var patch = new MutableModel.Patch(Model.ElementKind.SubPatchFlag, isStateful ? master : null, patchName)
                {
                    IsDefault = patchName == "Update",
                    FragmentId = "Update"
                };
                master.Children.Add(patch);

                if (!isStateful)
                    yield return patch;
            }

            if (isStateful)
                yield return master;
        }

        /// <summary>
        /// Given a type from the attribute, each control point's outer type must equal a clone of
        /// it, built for that point with unused type variables substituted by object. A splicer's
        /// inner type must equal the clone's splice target, and any other point's inner type equals
        /// its outer type. Without such a type, outer and inner types are simply made equal.
        /// </summary>
        public IEnumerable<TypeConstraint> GetConstraints(BuildContext context, PatchedNodeSymbol node)
        {
            var type = GetTypeFromAttribute(context.Resolver, node);
            if (type is not null)
            {
                using var typeParameters = type.GetAllTypeVars();
                foreach (var cp in node.ControlPoints)
                {
                    var mappings = TypeExtensions.CreateMappings(typeParameters.Value.Where(t => t.IsUnused), node, substituteUnusedWithObject: true);
                    var clone = type.CreateCloneBySubstitution(mappings);
                    yield return new TypeConstraint(cp.OuterType, clone, TypeConstraintRelation.Equal, cp, ConstraintReason.BorderCP);
                    if (cp.IsSplicer)
                    {
                        var both = GetSpliceTarget(clone);
                        yield return new TypeConstraint(both, cp.InnerType, TypeConstraintRelation.Equal, cp, ConstraintReason.BorderCP);
                    }
                    else
                    {
                        yield return new TypeConstraint(cp.OuterType, cp.InnerType, TypeConstraintRelation.Equal, cp, ConstraintReason.BorderCP);
                    }
                }
            }
            else
            {
                foreach (var cp in node.ControlPoints)
                {
                    yield return new TypeConstraint(cp.OuterType, cp.InnerType, TypeConstraintRelation.Equal, cp, ConstraintReason.BorderCP);
                }
            }

            // This is an iterator, so these delegate type assignments run only if the caller keeps
            // enumerating past the last constraint. They give the named Create, Update and Dispose
            // sub-patches the RegionPatchCreator, RegionPatchUpdator and RegionPatchDisposer
            // types.
            var patch = node.Patches.SingleOrDefault();
            if (patch is not null)
            {
                var createPatch = patch.Patches.FirstOrDefault(p => p.Name == "Create");
                if (createPatch != null)
                    createPatch.DelegateType = (IConcreteTypeSymbol)node.DocSymbols.PlatformTypes.GetTypeSymbol(typeof(RegionPatchCreator));

                var updatePatch = patch.Patches.FirstOrDefault(p => p.Name == "Update");
                if (updatePatch != null)
                    updatePatch.DelegateType = (IConcreteTypeSymbol)node.DocSymbols.PlatformTypes.GetTypeSymbol(typeof(RegionPatchUpdator));

                var disposePatch = patch.Patches.FirstOrDefault(p => p.Name == "Dispose");
                if (disposePatch != null)
                    disposePatch.DelegateType = (IConcreteTypeSymbol)node.DocSymbols.PlatformTypes.GetTypeSymbol(typeof(RegionPatchDisposer));
            }
        }

        /// <summary>
        /// Returns null at the first missing step: no custom-region input on the raw definition, no
        /// attribute, no TypeConstraint string, or a string FromClosedTypeString cannot parse.
        /// Otherwise it returns the parsed reference resolved through the resolver.
        /// </summary>
        ITypeSymbol GetTypeFromAttribute(Resolver resolver, PatchedNodeSymbol node)
        {
            var regionParameter = node.RawNodeDefinition.Inputs.FirstOrDefault(p => p.Type.IsCustomRegion());
            if (regionParameter is null)
                return null;

            var customRegionAttribute = regionParameter.GetCustomRegionAttribute();
            if (customRegionAttribute is null)
                return null;

            var roots = customRegionAttribute.TypeConstraint;
            if (roots is null)
                return null;

            var typeConstraint = Model.TypeReferenceHelpers.FromClosedTypeString(roots);
            if (typeConstraint is null)
                return null;

            return Model.TypeReferenceHelpers.Resolve(typeConstraint, resolver).ResolvedSymbol;
        }

        /// <summary>
        /// Follows the last type argument down to a type with no arguments. A type with arguments
        /// [A, B], where B has argument [C], gives C, and a type without arguments is returned as
        /// is.
        /// </summary>
        internal static ITypeSymbol GetSpliceTarget(ITypeSymbol type)
        {
            if (type is IConcreteTypeSymbol cts && cts.Arguments.Any())
                return GetSpliceTarget(cts.Arguments.Last());

            return type;
        }
    }
}
