/*
 * Turns a node definition that has no region of its own but takes delegate inputs into a region
 * node, where each delegate input becomes a patch the user draws. AddIfApplicable registers the
 * lifting only if no custom region lifting is already in the builder, and FilterPins then hides
 * the delegate inputs. GetPatchDescriptions builds one patch per delegate input, with pins that
 * follow the delegate's Invoke signature. In a stateful region these patches are nested under a
 * master patch. GetConstraints later finds those patches by name and emits type-equality
 * constraints that tie the delegate signature to the patched pins.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using VL.Model;
using VL.MutableModel;
using VL.UI.Core;
using Patch = VL.MutableModel.Patch;
using Pin = VL.MutableModel.Pin;

namespace VL.Lang.Symbols
{
    /// <summary>
    /// Lifts all delegate inputs in case not containing a higher or lower region
    /// </summary>
    sealed class HigherOrderNodeLifting : INodeLifting
    {
        /// <summary>
        /// The lifting offers no border control points for any definition.
        /// </summary>
        public ControlPointKind GetSupportedBorderControlPoints(INodeDefinitionSymbol definition, IPlatformTypes platformTypes) => ControlPointKind.None;

        public string Name => "Higher order";

        /// <summary>
        /// Requires both no existing region and at least one input whose type is a delegate.
        /// </summary>
        public bool IsApplicable(INodeDefinitionSymbol definition)
        {
            return definition.Region is null
                && definition.Inputs.Any(p => p.Type.IsDelegate());
        }

        public void AddIfApplicable(INodeDefinitionSymbol definition, ImmutableArray<INodeLifting>.Builder alreadyApplicable)
        {
            // If we have a custom region lifting - use that instead
            var hasCustomLifting = alreadyApplicable.Any(a => a is CustomRegionLifting || a is CustomRegionLifting2);
            // Order matters: a custom region lifting added to the builder after this call does not
            // remove this one.
            if (!hasCustomLifting && IsApplicable(definition))
                alreadyApplicable.Add(this);
        }

        public bool IsApplied(INodeDefinitionSymbol definition, INode application)
        {
            // Whether the lifting is applied depends only on the application node's kind flags,
            // not on the definition.
            return application.Kind.HasFlagFast(ElementKind.ApplicationRegion);
        }

        public void FilterPins(
             IPlatformTypes platformTypes, 
             INodeDefinitionSymbol definition,
             Dictionary<string, PatchedNodePinSymbol> userInputs,
             Dictionary<string, PatchedNodePinSymbol> userOutputs,
             ref ImmutableArray<IPinDefinitionSymbol> inputs,
             ref ImmutableArray<IPinDefinitionSymbol> outputs)
        {
            // Delegate inputs are supplied by the drawn patches, so they leave the node's visible
            // inputs; outputs pass through unchanged.
            inputs = inputs.RemoveAll(p => p.Type.IsDelegate());
        }

        public IEnumerable<IPatch> GetPatchDescriptions(INodeDefinitionSymbol definition, INode application)
        {
            var hasDefault = false;
            var isStateful = application.Kind.HasFlagFast(ElementKind.StatefulRegion);

            // The master patch gathers every delegate patch so the default can be chosen among
            // them. It is only yielded for stateful regions; otherwise it just serves as that
            // list.
            var master = new Patch(ElementKind.MasterPatchFlag);

            foreach (var inputPin in definition.Inputs.Where(p => p.Type.IsDelegate()))
            {
                var type = inputPin.Type as IConcreteTypeSymbol;
                var alignPins = type.IsFuncOrActionDelegate();
                var invokeOperation = type.GetInvokeOperation();
                // The patch is named after the delegate input; GetConstraints relies on this name
                // to find the patch again.
                var patch = new Patch(isStateful ? 
                    ElementKind.SubPatchFlag
                    : 
                    ElementKind.IndependentPatchFlag, 
                    isStateful ? master : null, 
                    ((INamedSymbol)inputPin).Name)
                {
                    IsDefault = ((INamedSymbol)inputPin).Name == "Update"
                };
                // A pin without an element gives identity 0.
                patch.Identity = inputPin.Element?.Identity ?? 0;
                patch.AlignPinsByIndex = alignPins;
                patch.FragmentId = inputPin.FragmentId;
                hasDefault |= patch.IsDefault;
                // For Func/Action delegates, pins are named by position: one counted input becomes
                // "Input", two become "Input 1" and "Input 2". The count excludes only IsState
                // pins.
                int currentIndex = 1;
                var inputCount = invokeOperation.Inputs.Where(p => !p.IsState).Count();
                foreach (var pin in invokeOperation.Inputs)
                {
                    if (pin.IsState)
                        continue;
                    // In a stateful region, explicit state pins of the delegate get no patch pin.
                    if (isStateful && pin.IsExplicitStatePin())
                        continue;
                    var name = pin.Name;
                    if (alignPins)
                        name = inputCount == 1 ? "Input" : $"Input {currentIndex++}";
                    patch.Children.Add(
                        new Pin(ElementKind.InputPin, patch, name));
                }
                foreach (var pin in invokeOperation.Outputs)
                {
                    if (pin.IsState)
                        continue;
                    if (isStateful && pin.IsExplicitStatePin())
                        continue;
                    if (alignPins)
                    {
                        // A tuple returned by a Func is split into one output pin per element. In
                        // a stateful region, state type parameter elements are dropped, so a
                        // three-element tuple with one state element yields "Output 1" and "Output
                        // 2".
                        var tuple = pin.Type as IConcreteTypeSymbol;
                        if (tuple != null && tuple.IsTuple)
                        {
                            int currentOutputIndex = 1;
                            var outputs = tuple.Arguments.Where(a => !isStateful || !a.IsStateTypeParameter());
                            var outputCount = outputs.Count();
                            foreach (var o in outputs)
                            {
                                var oname = outputCount == 1 ? "Output" : $"Output {currentOutputIndex++}";
                                patch.Children.Add(
                                    new Pin(ElementKind.OutputPin, patch, oname));
                            }
                            // Skips adding a pin for the whole tuple, since its elements already
                            // have pins.
                            continue;
                        }
                    }
                    // Outputs of non-Func/Action delegates, and non-tuple outputs, keep the
                    // delegate's own pin name.
                    patch.Children.Add(
                        new Pin(ElementKind.OutputPin, patch, pin.Name));
                }
                master.Children.Add(patch);
                // Stateless patches are yielded as soon as they are built, because this is a lazy
                // iterator.
                if (!isStateful)
                    yield return patch;
            }
            // If no input is named "Update", the first patch not named "Create" becomes the
            // default; the first patch is used if all are named "Create". For patches "Create" and
            // "Then", "Then" is chosen.
            if (!hasDefault)
            {
                var patches = master.Children.OfType<Patch>();
                var defaultPatch = patches.FirstOrDefault(p => p.Name.NamePart != "Create") ?? patches.FirstOrDefault();
                if (defaultPatch != null)
                    defaultPatch.IsDefault = true;
            }
            // A stateful region yields only the master, which carries the sub patches.
            if (isStateful)
                yield return master;
        }

        public IEnumerable<TypeConstraint> GetConstraints(BuildContext context, PatchedNodeSymbol node)
        {
            // Mirrors the layout built by GetPatchDescriptions: stateful nodes hold their delegate
            // patches one level down, under the master parts.
            IEnumerable<PatchSymbol> GetPatches()
            {
                if (node.IsStatefulRegion)
                {
                    foreach (var masterPart in node.Patches)
                        foreach (var subPatch in masterPart.Patches)
                            yield return subPatch;
                }
                else
                {
                    foreach (var nodePatch in node.Patches)
                        yield return nodePatch;
                }
            }

            var platformTypes = node.DocSymbols.PlatformTypes;
            var definition = node.NodeDefinition;
            var stateful = node.Kind.HasFlagFast(ElementKind.StatefulRegion);

            // Shared across all delegate inputs. The last state type parameter found wins, and it
            // is constrained once after the loop.
            ITypeSymbol stateType = null;
            foreach (var delegateInput in definition.Inputs.Where(p => p.Type.IsDelegate()))
            {
                // Delegate inputs without a matching patch produce no constraints.
                var patch = GetPatches().FirstOrDefault(p => p.Name == delegateInput.Name);
                if (patch is null)
                    continue;
                var hasState = false;

                // Specialize the delegate input's signature with the node's signature
                var sourceDelegateType = delegateInput.Type as IConcreteTypeSymbol;
                var sourceDelegateTypeIsFuncOrAction = sourceDelegateType.IsFuncOrActionDelegate();
                // The specialized type is stored on the patch. Its Invoke operation is read below
                // at the same index i as the source delegate, so both must have the same pin
                // layout.
                var delegateType = patch.DelegateType = 
                    TypeExtensions.
                        UninstantiateAndUnspecialize(sourceDelegateType).
                        SpecializeAndInstantiateIfNeccessary(patch, null, true) as IConcreteTypeSymbol;
                var invokeOperation = sourceDelegateType.GetInvokeOperation();
                var patchInvokeOperation = delegateType.GetInvokeOperation();

                // Constrain inputs
                var k = 0;
                // k steps only over pins that have a patch pin, because state and explicit state
                // pins have none. The loop stops once the patch runs out of signature inputs.
                for (int i = 0; i < invokeOperation.Inputs.Length; i++)
                {
                    var pin = invokeOperation.Inputs[i];
                    if (pin.IsState)
                        continue;
                    var patchPin = patchInvokeOperation.Inputs[i];
                    if (stateful && pin.IsExplicitStatePin())
                    {
                        // Only a state pin typed by a type parameter is constrained. The patch's
                        // specialized pin is set equal to it, and the patch is marked stateful.
                        if (pin.Type is ITypeParameterSymbol)
                        {
                            stateType = pin.Type;
                            hasState = true;
                            yield return new TypeConstraint(patchPin.Type, pin.Type, TypeConstraintRelation.Equal, node, ConstraintReason.Lifting);
                        }
                        continue;
                    }
                    var signaturePin = patch.Inputs.ElementAtOrDefault(k++);
                    if (signaturePin is null)
                        break;
                    // The constraint is attached to the signature pin, so a type error points at
                    // that pin.
                    yield return new TypeConstraint(pin.Type, signaturePin.Type, TypeConstraintRelation.Equal, signaturePin, ConstraintReason.Lifting);
                }

                // Constrain outputs
                var j = 0;
                // j tracks the patch's output pins separately from i, for the same reason as k.
                for (int i = 0; i < invokeOperation.Outputs.Length; i++)
                {
                    var pin = invokeOperation.Outputs[i];
                    if (pin.IsState)
                        continue;
                    var patchPin = patchInvokeOperation.Outputs[i];
                    if (stateful && pin.IsExplicitStatePin())
                    {
                        if (pin.Type is ITypeParameterSymbol)
                        {
                            stateType = pin.Type;
                            hasState = true;
                            yield return new TypeConstraint(patchPin.Type, pin.Type, TypeConstraintRelation.Equal, node, ConstraintReason.Lifting);
                        }
                        continue;
                    }
                    // Mirrors the element-wise output pins of GetPatchDescriptions. State elements
                    // in a stateful region are recorded as the state type instead of being matched
                    // to a pin.
                    if (sourceDelegateTypeIsFuncOrAction && pin.Type is IConcreteTypeSymbol tuple && tuple.IsTuple)
                    {
                        foreach (var element in tuple.Arguments)
                        {
                            if (stateful && element.IsStateTypeParameter())
                            {
                                stateType = element;
                                hasState = true;
                                continue;
                            }
                            var signaturePin1 = patch.Outputs.ElementAtOrDefault(j++);
                            if (signaturePin1 is null)
                                break;
                            // Element constraints are attached to the node, while non-tuple
                            // outputs attach to their signature pin.
                            yield return new TypeConstraint(element, signaturePin1.Type, TypeConstraintRelation.Equal, node, ConstraintReason.Lifting);
                        }
                        // Constrain out pin with full tuple
                        yield return new TypeConstraint(patchPin.Type, pin.Type, TypeConstraintRelation.Equal, node, ConstraintReason.Lifting);
                    }
                    else
                    {
                        var signaturePin = patch.Outputs.ElementAtOrDefault(j++);
                        if (signaturePin is null)
                            break;
                        yield return new TypeConstraint(signaturePin.Type, pin.Type, TypeConstraintRelation.Equal, signaturePin, ConstraintReason.Lifting);
                    }
                }
                // The patch counts as stateful only if a type-parameter state pin or tuple element
                // was found for this delegate input.
                patch.IsStateful = hasState;
            }
            // Emitted once, for the last state type recorded across all delegate inputs.
            if (stateType is not null)
            {
                // Constrain the state type to be of Object - so we can lift
                yield return new TypeConstraint(stateType, platformTypes.Object, TypeConstraintRelation.Equal, node, ConstraintReason.Lifting);
            }
        }
    }
}
