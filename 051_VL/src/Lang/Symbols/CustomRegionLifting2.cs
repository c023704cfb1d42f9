/*
 * Turns a process node into a region node when its state type derives from IRegionT with a
 * concrete type argument; that argument is the patch inlay type, whose operations become
 * sub-patches. GetPatchDescriptions builds one master patch holding Create, one sub-patch per
 * inlay operation with its pins, and Dispose. GetConstraints gives that master a hidden class
 * deriving from the inlay type and Disposable, constrains the border control point types, and
 * binds each sub-patch pin to the matching inlay operation pin.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using VL.AppServices.CompilerServices.CustomRegion;
using VL.Core;
using VL.Core.Utils;
using VL.Model;
using VL.MutableModel;
using Patch = VL.MutableModel.Patch;
using Pin = VL.MutableModel.Pin;

namespace VL.Lang.Symbols
{
    sealed class CustomRegionLifting2 : INodeLifting
    {
        public string Name => "Custom Region 2";

        /// <summary>
        /// A missing attribute, or one without SupportedBorderControlPoints, yields Border;
        /// otherwise the attribute's flags are mapped one by one.
        /// </summary>
        public ControlPointKind GetSupportedBorderControlPoints(INodeDefinitionSymbol definition, IPlatformTypes platformTypes)
        {
            var customRegionAttribute = GetCustomRegionAttribute(definition);
            if (customRegionAttribute?.SupportedBorderControlPoints is { } supportedBorderControlPoints)
                return ToControlPointKind(supportedBorderControlPoints);

            return ControlPointKind.Border;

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
        /// Requires a process definition that is not already a region and whose state type has a
        /// direct supertype uninstantiating to IRegionT with a concrete first argument, plus an
        /// operation whose name part is Update. GetPatchInlayType and GetConstraints rely on that
        /// supertype being there.
        /// </summary>
        public bool IsApplicable(INodeDefinitionSymbol definition)
        {
            return definition.Region is null
                && definition is IProcessDefinitionSymbol processDef
                && processDef.StateType.DirectSuperTypes.Any(
                    t => t.Uninstantiate() == IPlatformTypes.Instance.IRegionT && t.Arguments.ElementAtOrDefault(0) is IConcreteTypeSymbol) 
                && processDef.Operations.Any(o => o.Name.NamePart == "Update");
        }

        public void AddIfApplicable(INodeDefinitionSymbol definition, ImmutableArray<INodeLifting>.Builder alreadyApplicable)
        {
            if (IsApplicable(definition))
                alreadyApplicable.Add(this);
        }

        public bool IsApplied(INodeDefinitionSymbol definition, Model.INode application) =>
            application.Kind.HasFlagFast(Model.ElementKind.ApplicationRegion);

        /// <summary>
        /// Left empty, so this lifting keeps every input and output pin.
        /// </summary>
        public void FilterPins(IPlatformTypes platformTypes, INodeDefinitionSymbol definition, Dictionary<string, PatchedNodePinSymbol> userInputs, Dictionary<string, PatchedNodePinSymbol> userOutputs, ref ImmutableArray<IPinDefinitionSymbol> inputs, ref ImmutableArray<IPinDefinitionSymbol> outputs)
        {
        }

        public IEnumerable<IPatch> GetPatchDescriptions(INodeDefinitionSymbol definition, Model.INode application)
        {
            if (definition is not IProcessDefinitionSymbol processDef)
                yield break;

            // Picks the operation whose name becomes every sub-patch's fragment id. It prefers
            // Update, then the first operation not named Create, then the first operation of any
            // kind. With Create, Update and Dispose this gives Update, with Create and Evaluate it
            // gives Evaluate, and with only Create it gives Create. With no operations the
            // fragment ids stay null.
            var updatePatch = processDef.Operations.OrderBy(o => o.Name.NamePart == "Update" ? 0 : 1).FirstOrDefault(o => o.Name.NamePart != "Create");
            if (updatePatch == null)
                updatePatch = processDef.Operations.FirstOrDefault();

            var master = new Patch(Model.ElementKind.MasterPatchFlag, null);

            var createPatch = new Patch(Model.ElementKind.SubPatchFlag, master, "Create");
            createPatch.FragmentId = updatePatch?.Name;
            master.Children.Add(createPatch);

            // Emit update patch group
            var patchGroup = GetPatchInlayType(processDef);
            if (patchGroup is not null)
            {
                // If the inlay type has an Update operation, only that sub-patch is the default;
                // otherwise the first operation is. For Evaluate then Reset, Evaluate becomes the
                // default.
                var addUpdateByDefault = patchGroup.OperationDefinitions.Any(o => o.Name.NamePart == "Update");
                var isFirst = true;
                foreach (var op in patchGroup.OperationDefinitions)
                {
                    var childPatch = new Patch(Model.ElementKind.SubPatchFlag, master, op.Name)
                    {
                        IsDefault = addUpdateByDefault ? op.Name.NamePart == "Update" : isFirst
                    };
                    childPatch.FragmentId = updatePatch?.Name;
                    var childPatchPin = childPatch;
                    isFirst = false;

                    // Only non-state pins are mirrored onto the sub-patch, and the inputs among
                    // them are hidden.
                    foreach (var inputOrOutput in op.GetPins())
                    {
                        if (!inputOrOutput.IsState)
                        {
                            var pin = new Pin(inputOrOutput.IsInput ? Model.ElementKind.InputPin : Model.ElementKind.OutputPin, childPatchPin, inputOrOutput.Name);
                            if (inputOrOutput.IsInput)
                                pin.Visibility = PinVisibility.Hidden;
                            childPatchPin.Children.Add(pin);
                        }
                    }

                    master.Children.Add(childPatch);
                };
            }

            var disposePatch = new Patch(Model.ElementKind.SubPatchFlag, master, "Dispose");
            disposePatch.FragmentId = updatePatch?.Name;
            master.Children.Add(disposePatch);

            // The result is always a single master patch, which GetConstraints later takes through
            // SingleOrDefault.
            yield return master;
        }

        /// <summary>
        /// First throws if no direct supertype uninstantiates to IRegionT. The as cast gives null
        /// when the argument is not concrete, and IsApplicable rules out both cases.
        /// </summary>
        static IConcreteTypeSymbol GetPatchInlayType(IProcessDefinitionSymbol processDef) => processDef.StateType
            .DirectSuperTypes
            .First(t => t.Uninstantiate() == IPlatformTypes.Instance.IRegionT)
            .Arguments[0] as IConcreteTypeSymbol;

        public IEnumerable<TypeConstraint> GetConstraints(BuildContext context, PatchedNodeSymbol node)
        {
            // The cast assumes a process definition. Being an iterator, none of this runs until
            // the caller starts enumerating.
            var patchInlayType = GetPatchInlayType((IProcessDefinitionSymbol)node.NodeDefinition);
            var mainPatch = node.Patches.SingleOrDefault();
            // The class name is asked from the context's unique name provider, based on the node's
            // metadata name followed by Inlay.
            if (mainPatch is not null)
            {
                // Create hidden class and assign it to the master patch
                mainPatch.DelegateType = new Mutable.ConcreteTypeSymbol(Model.ElementKind.ClassType, node, context.UniqueNameProvider.GetUniqueName(node.MetadataName + "Inlay"), node.DocSymbols.MetadataCategory)
                {
                    DirectSuperTypes = new[] { patchInlayType, IPlatformTypes.Instance.Disposable }.ToImmutableArray(),
                };
            }

            // Border control points follow the same scheme as in CustomRegionLifting. A per-point
            // clone of the attribute type equals the outer type, and the inner type equals the
            // clone's splice target for splicers or the outer type for other points.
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

            // Each inlay operation is matched to a sub-patch by name. Each of that sub-patch's
            // pins is matched to a non-state definition pin of the same direction and name, and
            // its type is set equal to that pin's type. Sub-patches or pins without a match get no
            // constraint.
            if (mainPatch is not null)
            {
                foreach (var op in patchInlayType.OperationDefinitions)
                {
                    var patch = mainPatch.Patches.FirstOrDefault(p => p.Name == op.Name);
                    if (patch != null)
                    {
                        foreach (var pin in patch.Pins)
                        {
                            var defPin = op.GetPins().FirstOrDefault(p => !p.IsState && p.IsInput == pin.IsInput && p.Name == pin.Name);
                            if (defPin != null)
                            {
                                yield return new TypeConstraint(pin.Type, defPin.Type, TypeConstraintRelation.Equal, pin, ConstraintReason.Lifting);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns null for non-process definitions or a missing state type. It also returns null
        /// when neither the state type nor the Patch Inlay Factory input of its
        /// SetPatchInlayFactory operation carries the attribute.
        /// </summary>
        static CustomRegionAttribute GetCustomRegionAttribute(INodeDefinitionSymbol definition)
        {
            IPinDefinitionSymbol GetPatchInlayInput(IConcreteTypeSymbol stateType)
            {
                var patchInlayFactory = stateType.OperationDefinitions.FirstOrDefault(o => o.Name.NamePart == "SetPatchInlayFactory");
                return patchInlayFactory?.Inputs.FirstOrDefault(p => p.Name == "Patch Inlay Factory");
            }

            if (definition is IProcessDefinitionSymbol processDef)
            {
                var stateType = processDef.StateType?.UninstantiateAndUnspecialize();
                if (stateType is not null)
                {
                    // We look for the attribute first on the state type itself, then on the patch inlay factory
                    var customRegionAttribute = stateType.UninstantiateAndUnspecialize().GetCustomRegionAttribute();
                    if (customRegionAttribute is null)
                    {
                        var inlayPin = GetPatchInlayInput(stateType);
                        if (inlayPin is null)
                            return null;

                        customRegionAttribute = inlayPin.GetCustomRegionAttribute();
                    }

                    return customRegionAttribute;
                }
            }

            return null;
        }

        /// <summary>
        /// Uses the same chain of null checks as in CustomRegionLifting, but the attribute is found
        /// through GetCustomRegionAttribute on the raw definition rather than on a region-typed
        /// input.
        /// </summary>
        ITypeSymbol GetTypeFromAttribute(Resolver resolver, PatchedNodeSymbol node)
        {
            var customRegionAttribute = GetCustomRegionAttribute(node.RawNodeDefinition);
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
        /// Descends through last type arguments: [A, B] with B having [C] gives C, and a type
        /// without arguments is its own target.
        /// </summary>
        internal static ITypeSymbol GetSpliceTarget(ITypeSymbol type)
        {
            if (type is IConcreteTypeSymbol cts && cts.Arguments.Any())
                return GetSpliceTarget(cts.Arguments.Last());

            return type;
        }
    }
}
