/*
 * Builds undoable edit commands for patch elements: assigning layers, deleting, renaming, swapping
 * a pad for another patch cast, and pointing a node application at a different node definition.
 * Each public entry point creates a private builder and passes every element through `dynamic`, so
 * the Build overload matching the element's runtime type runs. The builder collects its steps in a
 * CompoundCommand that goes back to the caller. The delete and rename builders keep a set of
 * elements they have already handled, so an element reached along several paths adds only one
 * remove or rename step. Renaming and node replacement read the compiled symbols (GetSymbol,
 * definitions, related pads and pins) to find every affected element across the session's patches.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using VL.Core;
using VL.Core.Commands;
using VL.Core.Model;
using VL.Lang.Model;
using VL.Lang.Symbols;

namespace VL.Lang.Commands
{
    public static class CommandFactory
    {
        /// <summary>
        /// Each patch cast goes to the AssignLayerCommandBuilder overload for its runtime type. A
        /// null vlLayer moves the casts off any layer. Casts that cannot go on the layer, or whose
        /// layer would not change, return null and add nothing.
        /// </summary>
        public static CompoundCommand AssignLayer(IEnumerable<VLPatchCast> vlPatchCasts, VLLayer vlLayer)
        {
            var cmd = new CompoundCommand();
            var builder = new AssignLayerCommandBuilder(vlLayer);
            // Binding is dynamic. A patch cast whose runtime type matches none of the builder's
            // Build overloads makes the call fail at run time rather than being skipped.
            foreach (dynamic vlPatchCast in vlPatchCasts)
            {
                dynamic command = builder.Build(vlPatchCast);
                if (command != null)
                {
                    cmd.Append(command);
                }
            }
            // Renames collected by the builder for pads whose names clash on the target layer.
            if (!builder.Cmd.IsEmpty)
                cmd.Append(builder.Cmd);
            // The result can be an empty compound when no cast needed a change.
            return cmd;
        }

        /// <summary>
        /// The cast matters here. Without it, a VLCodeElement[] argument binds to this params
        /// overload again instead of the IEnumerable one. Deletions made through this overload
        /// allow every kind of side effect.
        /// </summary>
        public static Command Delete(params VLCodeElement[] elements)
        {
            return Delete((IEnumerable<VLCodeElement>)elements);
        }

        /// <summary>
        /// Flags that decide which end of a deleted link gets pin cleanup. Sinks (value 2) covers
        /// the sink pin and Sources (value 4) covers the source pin. Bit 1 is not used, and All is
        /// both flags together.
        /// </summary>
        [Flags]
        public enum SideEffects
        {
            None = 0,
            Sinks = 1 << 1,
            Sources = 1 << 2,
            All = Sinks | Sources,
        }

        /// <summary>
        /// One builder handles every element, so its visited set is shared across the whole
        /// selection. If a node and one of its links are both selected, the link is still removed
        /// only once.
        /// </summary>
        public static Command Delete(IEnumerable<VLCodeElement> elements, SideEffects allowedSideEffects = SideEffects.All)
        {
            var builder = new DeleteCommandBuilder(allowedSideEffects);
            foreach (dynamic element in elements)
                builder.Build(element);
            return builder.Cmd;
        }

        /// <summary>
        /// Returns null instead of an empty command when nothing was queued, for example when a
        /// layer or patch name fails identifier parsing. Callers have to handle null.
        /// </summary>
        public static Command Rename(VLCodeElement element, string newName)
        {
            var builder = new RenameCommandBuilder();
            builder.Build((dynamic)element, newName);

            if (!builder.Cmd.IsEmpty)
                return builder.Cmd;

            return null;
        }

        /// <summary>
        /// Both arguments dispatch on their runtime types. Only pad→constant, pad→pad and
        /// pad→region pairs have overloads. Those overloads return null when the replacement is not
        /// allowed, and any other pairing fails at run time.
        /// </summary>
        public static Command ReplaceWith(VLPatchCast vlOldPatchCast, VLPatchCast vlNewPatchCast)
        {
            return (Command)ReplaceWithCommandBuilder.Build((dynamic)vlOldPatchCast, (dynamic)vlNewPatchCast);
        }

        /// <summary>
        /// The reference is resolved in the given scope. If it resolves to nothing, the builder
        /// returns Command.Empty, so an unresolvable reference produces a no-op command rather than
        /// null.
        /// </summary>
        public static Command ReplaceNode(VLNodeApplication vlNode, NodeReference nodeReference, IResolver scope)
        {
            var host = vlNode.Session.SymbolHost;
            var nodeDefinition = nodeReference.Resolve<NodeDefinition>(scope);
            var builder = new ReplaceNodeCommandBuilder(nodeReference, nodeDefinition);
            return builder.Build(vlNode);
        }

        /// <summary>
        /// Collects remove steps for the chosen elements and for whatever their removal brings
        /// along: attached links, pins tied to pads, and surplus pins in pin groups.
        /// AllowedSideEffects limits only the pin cleanup triggered from link ends.
        /// </summary>
        private class DeleteCommandBuilder
        {
            private readonly SideEffects AllowedSideEffects;
            public readonly CompoundCommand Cmd = new CompoundCommand();
            /// <summary>
            /// Every guarded overload adds its element here first and stops if the element was
            /// already present. This stops repeat visits when pads, links and pins lead back to
            /// each other.
            /// </summary>
            private readonly HashSet<object> TraversedElements = new HashSet<object>();
            
            public DeleteCommandBuilder(SideEffects allowedSideEffects)
            {
                this.AllowedSideEffects = allowedSideEffects;
            }

            /// <summary>
            /// The link is removed from the body that holds it. Then each pin end, if the matching
            /// flag is allowed, is checked in AppendSideEffects for stale or surplus pins.
            /// </summary>
            public void Build(VLLink link)
            {
                if (!this.TraversedElements.Add(link))
                    return;

                var vlBody = link.ContainingBody;
                Cmd.Append(Command.Remove(vlBody.Links, link));

                // Example: Delete(links, SideEffects.Sinks) runs the cleanup only on the sink pin
                // of each link. Non-pin ends such as pads are never cleaned up here.
                if ((AllowedSideEffects & SideEffects.Sources) != 0 && link.Source is VLPin)
                {
                    AppendSideEffects((VLPin)link.Source);
                }
                if ((AllowedSideEffects & SideEffects.Sinks) != 0 && link.Sink is VLPin)
                {
                    AppendSideEffects((VLPin)link.Sink);
                }
            }

            /// <summary>
            /// The pad's links go first and then the pad itself. After that, a non-intrinsic pad
            /// whose symbol is tied to a pin with a model element can take that element along.
            /// </summary>
            public void Build(VLPad pad)
            {
                if (!this.TraversedElements.Add(pad))
                    return;

                foreach (var link in pad.Links)
                    Build(link);

                Cmd.Append(Command.Remove(pad.Owner as IEditableIDList, pad));

                if (!pad.IsIntrinsic())
                {
                    var symbol = pad.GetSymbol() as Pad;
                    if (symbol != null && symbol.RelatedPin != null && symbol.RelatedPin.Source != null)
                    {
                        // The count is 1 when this pad is the only pad related to the pin. Only
                        // then is the pin's source element deleted, dispatched on its runtime
                        // type. Otherwise the pin stays for the other pads.
                        if (symbol.RelatedPin.RelatedPads.Count == 1)
                        {
                            this.Build((dynamic)symbol.RelatedPin.Source);
                        }
                    }
                }
            }

            /// <summary>
            /// The region marks itself as visited before delegating, because the VLNodeInPatch
            /// overload does no visited check. Its indirect links are removed before the region
            /// node is.
            /// </summary>
            public void Build(VLRegion region)
            {
                if (!this.TraversedElements.Add(region))
                    return;

                foreach (var chain in region.IndirectLinks)
                    Build(chain);

                Build((VLNodeInPatch)region);
            }

            /// <summary>
            /// Same pattern as the region overload: mark as visited here, then remove the links and
            /// the node through the shared overload.
            /// </summary>
            public void Build(VLNodeApplication node)
            {
                if (!this.TraversedElements.Add(node))
                    return;

                Build((VLNodeInPatch)node);
            }

            /// <summary>
            /// Removes every link in node.Links and then the node from its owner. There is no
            /// visited check in this overload; the callers above do that.
            /// </summary>
            public void Build(VLNodeInPatch node)
            {
                foreach (var inputLink in node.Links)
                    Build(inputLink);

                Cmd.Append(Command.Remove(node.Owner as IEditableIDList, node));
            }

            /// <summary>
            /// Null is accepted and ignored. Pins reached from pads or from pin groups reach here
            /// through those paths. A pin is removed from Inputs or Outputs of its node, depending
            /// on its direction, after its links are gone.
            /// </summary>
            public void Build(VLPin pin)
            {
                if (pin == null)
                    return;

                if (!this.TraversedElements.Add(pin))
                    return;

                foreach (var link in pin.Links)
                    Build(link);

                if (pin.IsInput)
                    Cmd.Append(Command.Remove(pin.Node.Inputs, pin));
                else
                    Cmd.Append(Command.Remove(pin.Node.Outputs, pin));
            }

            /// <summary>
            /// Runs for one end of a link being deleted. A pin with more than one link still has
            /// other connections and is left alone.
            /// </summary>
            private void AppendSideEffects(VLPin vlPin)
            {
                if (vlPin == null || vlPin.Links.Count > 1)
                    return;

                var pin = vlPin.GetSymbol() as Pin;
                if (pin == null)
                    return;

                // A pin whose symbol has errors and no definition is deleted together with its
                // links. The group check below still runs for it.
                if (pin.HasErrors && pin.Definition == null)
                    this.Build(vlPin);

                // Example with group pins 0–4, the link on pin 2, pin 1 connected and pins 3 and 4
                // unconnected: walking back from the end gives 4, 3, 2 and stops at connected pin
                // 1. SkipLast(1) then drops pin 2, so pins 3 and 4 are deleted if replicated. If
                // pin 1 were unconnected and pin 0 connected, pins 4, 3 and 2 would be deleted.
                // One unconnected pin is always kept after the last connected pin.
                if (pin.IsInGroup)
                {
                    // On delete all the pins that are not connected on the right side will be removed as well
                    var pins = (pin.IsInput ? pin.Owner.Inputs : pin.Owner.Outputs).Where(p => p.Group == pin.Group);
                    // If any later pin in the group still has connections, the group stays as it
                    // is.
                    if (pins.Any(p => p.Index > pin.Index && p.Connections.Count > 0))
                        return;

                    // TakeWhile lets the pin itself through even if it still counts the link being
                    // deleted among its connections.
                    foreach (var p in pins.Reverse().TakeWhile(p => p == pin || p.Connections.Count == 0).SkipLast(1))
                    {
                        // Only replicated pins are deleted. A pin that is not replicated in the
                        // taken range is kept.
                        if (p.IsReplicated)
                        {
                            this.Build(p.VLPinForMainThread);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Retargets a node application to another definition and keeps links wherever it can. An
        /// operation staying an operation, or a process staying a process, is edited in place. A
        /// change between the two kinds creates a new application, moves the pins and links to it,
        /// and then runs the in-place update on it.
        /// </summary>
        private class ReplaceNodeCommandBuilder
        {
            private readonly NodeReference Reference;
            private readonly NodeDefinition Definition;

            public ReplaceNodeCommandBuilder(NodeReference reference, NodeDefinition definition)
            {
                this.Reference = reference;
                this.Definition = definition;
            }

            /// <summary>
            /// Dispatch runs on both runtime types: the application's kind and the definition's
            /// kind. A definition that is neither an operation nor a process definition has no
            /// matching overload.
            /// </summary>
            public Command Build(VLNodeApplication vlNode)
            {
                if (Definition != null)
                {
                    return (Command)Build((dynamic)vlNode, (dynamic)Definition);
                }
                return Command.Empty;
            }

            /// <summary>
            /// Sets the reference and takes the definition's name. Pins are synced with fragment
            /// ids cleared, because an operation has no fragments.
            /// </summary>
            private Command Build(VLOperationApplication vlOperation, OperationDefinition operation)
            {
                var cmd = new CompoundCommand();
                cmd.Append(Command.Set(vlOperation.Reference, Reference));
                cmd.Append(Command.Rename(vlOperation, operation.Name));

                // SyncPins skips enabled pins, so the loop below deals with them. Such a pin is
                // named "Enabled" when the new operation supports it. Otherwise it goes through
                // RemovePin, which keeps it if it still has links.
                cmd.Append(SyncPins(vlOperation, operation, false));
                foreach (var pin in vlOperation.InAndOutputs)
                {
                    if (pin.IsEnabledPin)
                    {
                        if (operation.SupportsEnabledPin())
                        {
                            cmd.Append(Command.Rename(pin, "Enabled"));
                        }
                        else
                        {
                            cmd.Append(RemovePin(vlOperation, pin));
                        }
                    }
                }
                return cmd;
            }

            /// <summary>
            /// In a process, each enabled pin belongs to one operation through its FragmentId and
            /// is named after it. Pins are synced with fragment ids set to the owning operation's
            /// name.
            /// </summary>
            private Command Build(VLProcessApplication vlProcess, ProcessDefinition process)
            {
                var cmd = new CompoundCommand();
                cmd.Append(Command.Set(vlProcess.Reference, Reference));
                cmd.Append(Command.Rename(vlProcess, process.Name));

                cmd.Append(SyncPins(vlProcess, process, true));

                // Remove additional enable pins and rename the others
                foreach (var vlPin in vlProcess.InAndOutputs)
                {
                    if (vlPin.IsEnabledPin)
                    {
                        // Example: an enabled pin with FragmentId "Update", in a process whose
                        // Update operation supports enabling, is renamed "Update Enabled". With no
                        // such operation, the pin is removed if it has no links.
                        var operation = process.OperationDefinitions.FirstOrDefault(o => o.Name == vlPin.FragmentId.Value);
                        if (operation != null && operation.SupportsEnabledPin())
                        {
                            cmd.Append(Command.Rename(vlPin, "" + operation.Name + " Enabled"));
                        }
                        else
                        {
                            cmd.Append(RemovePin(vlProcess, vlPin));
                        }
                    }
                }

                // Link fragment ids to the right fragments
                foreach (var pin in process.InAndOutputs)
                {
                    // Pins are matched by direction and name, and enabled pins are excluded. Each
                    // matched pin's FragmentId is set to the name of the operation that owns the
                    // definition pin.
                    var vlPin = vlProcess.InAndOutputs.FirstOrDefault(p => p.IsInput == pin.IsInput && p.Name == pin.Name && !p.IsEnabledPin);
                    if (vlPin != null)
                    {
                        cmd.Append(Command.Set(vlPin.FragmentId, pin.Owner.Name));
                    }
                }

                // Add missing enable pins
                foreach (var operation in process.OperationDefinitions)
                {
                    if (operation.SupportsEnabledPin())
                    {
                        // Only Inputs are searched for an existing enabled pin of this operation.
                        // A new pin gets its FragmentId without history, because the pin is only
                        // added to the model by the command appended next.
                        var enablePin = vlProcess.Inputs.FirstOrDefault(p => p.IsEnabledPin && p.FragmentId.Value == operation.Name);
                        if (enablePin == null)
                        {
                            enablePin = new VLPin("" + operation.Name + " Enabled", true) { IsEnabledPin = true };
                            enablePin.FragmentId.SetValueNoHistory(operation.Name);
                            cmd.Append(Command.Add(vlProcess.Inputs, enablePin));
                        }
                    }
                }

                // A fragment whose name matches no operation of the new process is removed only
                // when none of the pins pointing at it has links. A linked pin keeps its fragment
                // alive.
                foreach (var fragment in vlProcess.Fragments)
                {
                    var operation = process.OperationDefinitions.FirstOrDefault(o => o.Name == fragment.Name);
                    var linkedPins = vlProcess.InAndOutputs.Where(p => p.FragmentId.Value == fragment.Name);

                    if (operation == null)
                    {
                        if (linkedPins.All(p => p.Links.Count == 0))
                            cmd.Append(Command.Remove(vlProcess.Fragments, fragment));
                    }
                }

                // Every operation of the new process ends up with a fragment of the same name,
                // created with that operation's version when missing.
                foreach (var operation in process.OperationDefinitions)
                {
                    // Ensure the fragment
                    var vlFragment = vlProcess.Fragments.FirstOrDefault(f => f.Name == operation.Name);
                    if (vlFragment == null)
                    {
                        vlFragment = new VLFragment(operation.Name, operation.Version);
                        cmd.Append(Command.Add(vlProcess.Fragments, vlFragment));
                    }
                }

                return cmd;
            }

            /// <summary>
            /// Process → operation. Every link on the old pins is queued for removal, and the
            /// process is replaced by a new operation application with the same name and position.
            /// The old pins are rebuilt on the new node, which is still detached, so they are added
            /// directly. The old partners are relinked to the new pins, and the operation →
            /// operation update then fits the pins to the definition.
            /// </summary>
            private Command Build(VLProcessApplication vlProcess, OperationDefinition operation)
            {
                var cmd = new CompoundCommand();
                var vlPatch = vlProcess.ContainingBody;

                // Unlink and Remove all pins
                var vlLinks = vlProcess.InAndOutputs.SelectMany(p => p.Links);
                foreach (var vlLink in vlLinks)
                {
                    cmd.Append(Command.Remove(vlLink.ContainingBody.Links, vlLink));
                }

                cmd.Append(Command.Remove(vlPatch.NodeApplications, vlProcess));

                var vlOperation = new VLOperationApplication(Reference, name: vlProcess.Name, position: vlProcess.Position.Value);
                cmd.Append(Command.Add(vlPatch.NodeApplications, vlOperation));

                foreach (var vlPin in vlProcess.InAndOutputs)
                {
                    var newVLPin = new VLPin(vlPin.Name, vlPin.IsInput);
                    newVLPin.IsEnabledPin = vlPin.IsEnabledPin;

                    // Special for enabled pins
                    if (newVLPin.IsEnabledPin)
                        newVLPin.Name = "Enabled";
                    
                    // Add the new pin
                    if (newVLPin.IsInput)
                        vlOperation.Inputs.Add(newVLPin);
                    else
                        vlOperation.Outputs.Add(newVLPin);

                    foreach (var vlLink in vlPin.Links)
                    {
                        // Link the old partner with the new pin
                        var newVLLink = vlPin.IsSource ? new VLLink(newVLPin, vlLink.Sink) : new VLLink(vlLink.Source, newVLPin);
                        newVLPin.Links.Add(newVLLink);
                        cmd.Append(Command.Add(vlLink.ContainingBody.Links, newVLLink));
                    }
                }

                // The new pins already hold their new links, so RemovePin leaves in place any that
                // the definition lacks but are still wired.
                cmd.Append(Build(vlOperation, operation));
                return cmd;
            }

            /// <summary>
            /// Operation → process, the mirror of the overload above: unlink, swap the application
            /// at the same name and position, rebuild and relink the pins, then run the process →
            /// process update.
            /// </summary>
            private Command Build(VLOperationApplication vlOperation, ProcessDefinition process)
            {
                var cmd = new CompoundCommand();
                var vlPatch = vlOperation.ContainingBody;

                // Unlink and Remove all pins
                var vlLinks = vlOperation.InAndOutputs.SelectMany(p => p.Links);
                foreach (var vlLink in vlLinks)
                {
                    cmd.Append(Command.Remove(vlLink.ContainingBody.Links, vlLink));
                }

                cmd.Append(Command.Remove(vlPatch.NodeApplications, vlOperation));

                var vlProcess = new VLProcessApplication(Reference, name: vlOperation.Name, position: vlOperation.Position.Value);
                cmd.Append(Command.Add(vlPatch.NodeApplications, vlProcess));

                // Ad pins
                foreach (var vlPin in vlOperation.InAndOutputs)
                {
                    var newVLPin = new VLPin(vlPin.Name, vlPin.IsInput);
                    newVLPin.IsEnabledPin = vlPin.IsEnabledPin;

                    // Special for enabled pins
                    if (newVLPin.IsEnabledPin)
                        newVLPin.Name = "" + vlOperation.Name + " " + "Enabled";

                    // Add the new pin
                    if (newVLPin.IsInput)
                        vlProcess.Inputs.Add(newVLPin);
                    else
                        vlProcess.Outputs.Add(newVLPin);

                    foreach (var vlLink in vlPin.Links)
                    {
                        // Link the old partner with the new pin
                        var newVLLink = vlPin.IsSource ? new VLLink(newVLPin, vlLink.Sink) : new VLLink(vlLink.Source, newVLPin);
                        newVLPin.Links.Add(newVLLink);
                        cmd.Append(Command.Add(vlLink.ContainingBody.Links, newVLLink));
                    }
                }

                cmd.Append(Build(vlProcess, process));
                return cmd;
            }

            /// <summary>
            /// First pass: each non-enabled pin with no definition pin of the same name and
            /// direction is queued for removal, and RemovePin spares linked ones. Second pass:
            /// missing pins are added and every definition pin's FragmentId is set. A process gets
            /// the owning operation's name and an operation gets null. Example: definition pin
            /// "Value" owned by operation "Update" gives FragmentId "Update".
            /// </summary>
            private Command SyncPins(VLNodeApplication vlNode, NodeDefinition node, bool addFragmentId)
            {
                var cmd = new CompoundCommand();
                foreach (var vlPin in vlNode.InAndOutputs)
                {
                    if (vlPin.IsEnabledPin)
                        continue;

                    var pin = node.InAndOutputs.FirstOrDefault(p => p.IsInput == vlPin.IsInput && p.Name == vlPin.Name);
                    if (pin == null)
                        cmd.Append(RemovePin(vlNode, vlPin));
                }

                foreach (var pin in node.InAndOutputs)
                {
                    var vlPin = vlNode.InAndOutputs.FirstOrDefault(p => p.IsInput == pin.IsInput && p.Name == pin.Name);
                    if (vlPin == null)
                    {
                        vlPin = new VLPin(pin.Name, pin.IsInput);
                        cmd.Append(AddPin(vlNode, vlPin));
                    }

                    if (addFragmentId)
                    {
                        cmd.Append(Command.Set(vlPin.FragmentId, pin.Owner.Name));
                    }
                    else
                    {
                        cmd.Append(Command.Set(vlPin.FragmentId, null));
                    }
                }
                return cmd;
            }

            /// <summary>
            /// Adds the pin to Inputs or Outputs depending on its direction.
            /// </summary>
            private Command AddPin(VLNodeApplication vlNode, VLPin vlPin)
            {
                if (vlPin.IsInput)
                    return Command.Add(vlNode.Inputs, vlPin);
                else
                    return Command.Add(vlNode.Outputs, vlPin);
            }

            /// <summary>
            /// Pins that still have links are left in place and Command.Empty is returned, so
            /// syncing with a definition never drops a connection.
            /// </summary>
            private Command RemovePin(VLNodeApplication vlNode, VLPin vlPin)
            {
                if (vlPin.Links.Count == 0)
                {
                    if (vlPin.IsInput)
                        return Command.Remove(vlNode.Inputs, vlPin);
                    else
                        return Command.Remove(vlNode.Outputs, vlPin);
                }
                return Command.Empty;
            }
        }

        /// <summary>
        /// Builds the replacement of a pad by another patch cast. A null result means the
        /// replacement is refused.
        /// </summary>
        private class ReplaceWithCommandBuilder
        {
            /// <summary>
            /// Refused when the old pad's type is known and either not constant or open. An unknown
            /// type passes, and the constant then goes through the pad → pad rules.
            /// </summary>
            public static Command Build(VLPad VLOldPad, VLConstant vlValueNode)
            {
                var type = VLOldPad.FindType();
                if (type != null)
                    if (!type.IsConstant() || type.IsOpen())
                        return null;

                return Build(VLOldPad, (VLPad)vlValueNode);
            }

            /// <summary>
            /// Pads without a layer skip both checks. On a layer, the new pad must be valid for the
            /// old pad's body with its direction and type, and its name is changed directly to one
            /// free on that layer.
            /// </summary>
            public static Command Build(VLPad VLOldPad, VLPad vlNewPad)
            {
                // Rename the new VLPad in case its name is already in use in the parent patch
                var layer = VLOldPad.GetLayer();
                if (layer != null)
                {
                    if (!VLOldPad.ContainingBody.IsValidPad(vlNewPad.PadDirection, vlNewPad.PadType, layer))
                        return null;

                    vlNewPad.Name = layer.GetValidPadName(vlNewPad.Name, vlNewPad.IsSource, vlNewPad.PadType);
                }

                // If we do it in one compound command it won't work (the 'Set Layer' command would reference the deleted VLPad)
                return new ReplacePatchCastCommand(VLOldPad, vlNewPad);
            }
            
            /// <summary>
            /// Only an abstraction region can replace a pad, and only a source pad whose type is a
            /// function type. The region's body gets pads built from that function type in a
            /// rectangle at the old pad's position with the region's minimum size. The region also
            /// takes the old pad's layer. Every other case returns null.
            /// </summary>
            public static Command Build(VLPad VLOldPad, VLRegion vlRegion)
            {
                var rect = new RectangleF(VLOldPad.Position.Value, VLRegion.MinimumSize);
                switch (vlRegion.Kind)
                {
                    case VLRegionKind.Abstraction:
                        if (VLOldPad.IsSource)
                        {
                            var functionType = VLOldPad.FindType() as FuncType;
                            if (functionType != null)
                            {
                                var width = rect.Left;
                                VLBody.AddPadsFromFunctionTypeNoHistory(vlRegion.Body, functionType, LayerReference.Update, rect, ref width);
                                
                                vlRegion.LayerProperty.SetValueNoHistory(VLOldPad.LayerProperty.Value);
                                return new ReplacePatchCastCommand(VLOldPad, vlRegion);
                            }
                        }
                        break;
                }
                return null;
            }
        }

        /// <summary>
        /// Collects rename steps for an element and for everything that has to follow it: related
        /// pads and pins, and node references, type references, categories and fragments in every
        /// patch of the session. The helpers below map specialized operations and type instances
        /// back to their definitions, so comparisons also match instantiated uses.
        /// </summary>
        private class RenameCommandBuilder
        {
            /// <summary>
            /// A specialized operation maps to its unspecialized version. Null and unspecialized
            /// operations are returned as they are.
            /// </summary>
            private static OperationDefinition Unspecialize(OperationDefinition operation)
            {
                if (operation != null && operation.IsSpecialized)
                {
                    return operation.UnspecializedVersion;
                }
                return operation;
            }

            /// <summary>
            /// Goes from an application to its definition, then to the containing type, and returns
            /// null whenever a step is null.
            /// </summary>
            private static ConcreteType Uninstantiate(OperationApplication operation)
            {
                return Uninstantiate(operation?.Definition);
            }

            private static ConcreteType Uninstantiate(OperationDefinition operation)
            {
                if (operation != null)
                {
                    return Uninstantiate(operation.ContainingType);
                }
                return null;
            }

            private static ConcreteType Uninstantiate(ProcessDefinition process)
            {
                return Uninstantiate(process?.ContainingType);
            }

            /// <summary>
            /// A type instance maps to its definition and any other type is returned as it is, so
            /// every instantiation of a generic patch compares equal to the patch's type.
            /// </summary>
            private static ConcreteType Uninstantiate(ConcreteType type)
            {
                if (type != null && type.IsTypeInstance)
                {
                    return type.Definition;
                }
                return type;
            }

            public readonly CompoundCommand Cmd = new CompoundCommand();

            private readonly HashSet<VLNamedCodeElement> RenamedElements = new HashSet<VLNamedCodeElement>();
            
            /// <summary>
            /// The pad is renamed through the guarded base overload, so related pads that point
            /// back here are not renamed twice.
            /// </summary>
            public void Build(VLPad pad, string newName)
            {
                Build((VLNamedCodeElement)pad, newName);

                // Can't be processed further
                if (pad.IsIntrinsic())
                    return;

                // It's possible pads appear multiple times, need to be careful
                var symbol = pad.GetSymbol() as Pad;
                if (symbol == null)
                    return;

                // Rename all pads linked to it
                foreach (var other in symbol.GetAllRelatedPads())
                {
                    var vlPad = other.Source as VLPad;
                    if (vlPad != null)
                    {
                        Build((VLNamedCodeElement)vlPad, newName);
                    }
                }

                // Rename all pins linked to it
                foreach (var pin in symbol.GetAllRelatedPins())
                {
                    // Rename the pin itself in case it's in the same body as the pad
                    var vlPin = pin.Source as VLPin;
                    if (vlPin != null)
                    {
                        // The pad's current name is replaced inside the pin name. Example: pad
                        // "Value" renamed to "Amount" turns pin "Value" into "Amount". The
                        // replacement is ordinal and case-sensitive and affects every occurrence.
                        var newPinName = vlPin.Name.Replace(pad.Name, newName);
                        Build(vlPin, newPinName);
                    }
                    else
                    {
                        // Pad and pin bodies are not the same, need to traverse elsewhere
                        var allVLPins = pad.Session.Documents.SelectMany(d => d.Patches).SelectMany(p => p.Body.AllPins);
                        foreach (var vlOtherPin in allVLPins)
                        {
                            var otherPin = vlOtherPin.GetSymbol() as Pin;
                            if (otherPin != null && otherPin.Definition == pin)
                            {
                                Build(vlOtherPin, newName);
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// The input is parsed as a name with an optional version. Input that fails the check
            /// leaves Cmd empty, so Rename returns null.
            /// </summary>
            public void Build(VLLayer vlLayer, string newName)
            {
                if (!UserInputParsing.IsValidIdentifierWithVersion(newName))
                    return;

                UserInputParsing.GetNameAndVersion(newName, out string newNameOnly, out string newVersion);

                Build((VLNamedCodeElement)vlLayer, newNameOnly);
                Cmd.Append(Command.Set(vlLayer.Version, newVersion));

                // Link all valid VLPatchCasts to the new layer
                var vlOwner = vlLayer.ContainingBody;
                if (vlOwner != null)
                {
                    var referenceToLayer = new LayerReference(newNameOnly, newVersion);
                    // Only casts on this layer in the same body that are IVLLayerable get the new
                    // layer reference.
                    var vlLayerables = vlOwner.AllPatchCasts.Where(p => p.IsLayerableAndOnLayer(vlLayer)).OfType<IVLLayerable>();
                    foreach (var vlLayerable in vlLayerables)
                        Cmd.Append(Command.Set(vlLayerable.LayerProperty, referenceToLayer));
                }

                // Rename the definition & version in all patches in case the type is a graphical node
                var layer = vlLayer.GetSymbol() as Layer;
                if (layer == null)
                    return;

                // Make sure it actually was compiled
                var typeDefinition = layer.GetContainingTypeDefinition();
                if (typeDefinition == null)
                    return;

                // If the layer compiled into an operation of its containing type, every
                // application of that operation across the session is renamed below. A layer that
                // is not compiled, or that belongs to no operation, stops here.
                var operationDefinition = typeDefinition.OperationDefinitions.FirstOrDefault(o => o.Layer == layer);
                if (operationDefinition == null)
                    return;

                var operationRenamer = new OperationRenamer(Cmd, operationDefinition, newNameOnly, newVersion);
                TraverseAllPatches(vlLayer.Session, operationRenamer);
            }

            /// <summary>
            /// Walks patches, regions included. Each matching use gets a rename plus a copy of its
            /// node reference with only the name and version changed. Every override returns the
            /// base result, so the walk continues into children.
            /// </summary>
            private class OperationRenamer : FastPatchTraverser
            {
                private readonly CompoundCommand Cmd;
                private readonly OperationDefinition OperationDefinition;
                private readonly string NewName;
                private readonly string NewVersion;

                public OperationRenamer(CompoundCommand cmd, OperationDefinition operationDefinition, string newName, string newVersion)
                {
                    this.Cmd = cmd;
                    this.OperationDefinition = operationDefinition;
                    this.NewName = newName;
                    this.NewVersion = newVersion;
                    this.TraverseIntoRegions = true;
                }

                public override bool TraverseChildren(OperationApplication operation)
                {
                    // Specialized applications are compared through their unspecialized
                    // definition, so they match too.
                    if (Unspecialize(operation.Definition) == this.OperationDefinition)
                    {
                        var vlOperation = operation.Source as VLOperationApplication;
                        if (vlOperation != null)
                        {
                            this.Cmd.Append(Command.Rename(vlOperation, this.NewName));

                            var reference = vlOperation.Reference.Value;
                            if (reference != null)
                            {
                                var newReference = new NodeReference(reference) { Name = this.NewName, Version = this.NewVersion };
                                this.Cmd.Append(Command.Set(vlOperation.Reference, newReference));
                            }
                        }
                    }

                    return base.TraverseChildren(operation);
                }

                /// <summary>
                /// Inside a process application, a matching operation shows up as a fragment. The
                /// fragment gets the new name and version, and every pin of the process whose
                /// FragmentId equals the fragment's current name is pointed at the new name.
                /// </summary>
                public override bool TraverseChildren(ProcessApplication process)
                {
                    foreach (var operation in process.Operations)
                    {
                        if (Unspecialize(operation.Definition) == this.OperationDefinition)
                        {
                            var vlFragment = operation.Source as VLFragment;
                            if (vlFragment != null)
                            {
                                this.Cmd.Append(Command.Rename(vlFragment, this.NewName));
                                this.Cmd.Append(Command.Set(vlFragment.VersionProperty, this.NewVersion));

                                // Rename linked pins
                                var process2 = process.Source as VLProcessApplication;
                                foreach (var vlPin in process2.InAndOutputs)
                                {
                                    if (vlPin.FragmentId.Value == vlFragment.Name)
                                        this.Cmd.Append(Command.Set(vlPin.FragmentId, this.NewName));
                                }
                            }
                        }
                    }

                    return base.TraverseChildren(process);
                }

                public override bool TraverseChildren(HigherOrderRegion region)
                {
                    var operation = region.HigherOrderOperation;
                    // Higher-order regions are compared against the definition as it is, without
                    // unspecializing.
                    if (operation != null && operation.Definition == this.OperationDefinition)
                    {
                        var vlRegion = operation.Source as VLRegion;
                        if (vlRegion != null)
                        {
                            this.Cmd.Append(Command.Rename(vlRegion, this.NewName));

                            var reference = vlRegion.HigherOrderNodeReference.Value;
                            if (reference != null)
                            {
                                var newReference = new NodeReference(reference) { Name = this.NewName, Version = this.NewVersion };
                                this.Cmd.Append(Command.Set(vlRegion.HigherOrderNodeReference, newReference));
                            }
                        }
                    }

                    return base.TraverseChildren(region);
                }
            }

            /// <summary>
            /// Same name/version parsing as for layers. Every patch is then traversed once for the
            /// type and once more for each of its process definitions.
            /// </summary>
            public void Build(VLPatch vlPatch, string newName)
            {
                if (!UserInputParsing.IsValidIdentifierWithVersion(newName))
                    return;

                UserInputParsing.GetNameAndVersion(newName, out string newNameOnly, out string newVersion);

                Build((VLNamedCodeElement)vlPatch, newNameOnly);
                Cmd.Append(Command.Set(vlPatch.Version, newVersion));

                // Rename the definition & version in all patches in case it's a graphical node
                var type = vlPatch.GetSymbol() as ConcreteType;
                if (type == null)
                    return;

                var typeRenamer = new TypeRenamer(Cmd, type, newNameOnly, newVersion);
                TraverseAllPatches(vlPatch.Session, typeRenamer);

                foreach (var process in type.ProcessDefinitions)
                {
                    var processRenamer = new ProcessRenamer(Cmd, process, newNameOnly, newVersion);
                    TraverseAllPatches(vlPatch.Session, processRenamer);
                }
            }

            /// <summary>
            /// Renames each process application whose definition is exactly this process, and
            /// copies its reference with the new name and version.
            /// </summary>
            private class ProcessRenamer : FastPatchTraverser
            {
                private readonly CompoundCommand Cmd;
                private readonly ProcessDefinition ProcessDefinition;
                private readonly string NewName;
                private readonly string NewVersion;

                public ProcessRenamer(CompoundCommand cmd, ProcessDefinition processDefinition, string newName, string newVersion)
                {
                    this.Cmd = cmd;
                    this.ProcessDefinition = processDefinition;
                    this.NewName = newName;
                    this.NewVersion = newVersion;
                    this.TraverseIntoRegions = true;
                }

                public override bool TraverseChildren(ProcessApplication process)
                {
                    if (process.Definition == this.ProcessDefinition)
                    {
                        var vlProcess = process.Source as VLProcessApplication;
                        if (vlProcess != null)
                        {
                            this.Cmd.Append(Command.Rename(vlProcess, this.NewName));

                            var reference = vlProcess.Reference.Value;
                            if (reference != null)
                            {
                                var newReference = new NodeReference(reference) { Name = this.NewName, Version = this.NewVersion };
                                this.Cmd.Append(Command.Set(vlProcess.Reference, newReference));
                            }
                        }
                    }

                    return base.TraverseChildren(process);
                }
            }

            /// <summary>
            /// Updates uses of a renamed patch type. Pads typed with it, or with an instance of it,
            /// get a new type reference, and applications of its operations, processes and
            /// higher-order nodes get their category choice renamed.
            /// </summary>
            private class TypeRenamer : FastPatchTraverser
            {
                private readonly CompoundCommand Cmd;
                private readonly ConcreteType TypeDefinition;
                private readonly string NewName;
                private readonly string NewVersion;

                public TypeRenamer(CompoundCommand cmd, ConcreteType typeDefinition, string newName, string newVersion)
                {
                    this.Cmd = cmd;
                    this.TypeDefinition = typeDefinition;
                    this.NewName = newName;
                    this.NewVersion = newVersion;
                    this.TraverseIntoRegions = true;
                }

                public override bool TraverseChildren(Pad pad)
                {
                    if (Uninstantiate(pad.Type as ConcreteType) == this.TypeDefinition)
                    {
                        var vlPad = pad.Source as VLPad;
                        if (vlPad != null)
                        {
                            // Only a TypeReference<ConcreteType> is rewritten. Other reference
                            // kinds on a matching pad stay as they are.
                            var reference = vlPad.TypeReference.Value as TypeReference<ConcreteType>;
                            if (reference != null)
                            {
                                var newReference = new TypeReference<ConcreteType>(reference) { Name = this.NewName, Version = this.NewVersion };
                                this.Cmd.Append(Command.Set(vlPad.TypeReference, newReference));
                            }
                        }
                    }

                    return base.TraverseChildren(pad);
                }
                
                public override bool TraverseChildren(OperationApplication operation)
                {
                    if (Uninstantiate(operation.Definition) == this.TypeDefinition)
                    {
                        var vlOperation = operation.Source as VLOperationApplication;
                        if (vlOperation != null)
                        {
                            this.ModifyCategory(vlOperation.Reference);
                        }
                    }

                    return base.TraverseChildren(operation);
                }

                public override bool TraverseChildren(ProcessApplication process)
                {
                    if (Uninstantiate(process.Definition) == this.TypeDefinition)
                    {
                        var vlProcess = process.Source as VLProcessApplication;
                        if (vlProcess != null)
                        {
                            this.ModifyCategory(vlProcess.Reference);
                        }
                    }

                    return base.TraverseChildren(process);
                }

                public override bool TraverseChildren(HigherOrderRegion region)
                {
                    if (Uninstantiate(region.HigherOrderOperation) == this.TypeDefinition)
                    {
                        var vlRegion = region.Source as VLRegion;
                        if (vlRegion != null)
                        {
                            this.ModifyCategory(vlRegion.HigherOrderNodeReference);
                        }
                    }

                    return base.TraverseChildren(region);
                }

                /// <summary>
                /// Looks among the reference's choices for the category matching the type's default
                /// node category and swaps it for a copy with the new name. Outer category,
                /// direct-parent and global flags are kept. Example: choice category "Foo" with the
                /// type renamed "Bar" gives category "Bar". No match means no change.
                /// </summary>
                private void ModifyCategory(EditableProperty<NodeReference> nodeReferenceProperty)
                {
                    var reference = nodeReferenceProperty.Value;
                    if (reference != null)
                    {
                        var categoryReference = reference.Choices.OfType<CategoryReference>().FirstOrDefault(c => c.Matches(this.TypeDefinition.DefaultCategoryForNodes));
                        if (categoryReference != null)
                        {
                            var newReference = new NodeReference(reference);
                            newReference.RemoveChoice(categoryReference);

                            var newCategoryReference = new CategoryReference(this.NewName, categoryReference.OuterCategoryReference, categoryReference.NeedsToBeDirectParent, categoryReference.IsGlobal);
                            newReference.AddChoice(newCategoryReference);

                            this.Cmd.Append(Command.Set(nodeReferenceProperty, newReference));
                        }
                    }
                }
            }

            /// <summary>
            /// Each element is renamed at most once per builder. A later call for the same element
            /// is ignored, even with a different name.
            /// </summary>
            public void Build(VLNamedCodeElement element, string newName)
            {
                if (RenamedElements.Add(element))
                    Cmd.Append(Command.Rename(element, newName));
            }

            /// <summary>
            /// Only patches whose symbol is a concrete type with a layered patch are walked, in
            /// every document of the session.
            /// </summary>
            private void TraverseAllPatches(VLSession session, FastPatchTraverser traverser)
            {
                foreach (var vlPatch in session.Documents.SelectMany(d => d.Patches))
                {
                    var type = vlPatch.GetSymbol() as ConcreteType;
                    if (type != null && type.LayeredPatch != null)
                    {
                        traverser.Traverse(type.LayeredPatch);
                    }
                }
            }
        }

        /// <summary>
        /// Holds the target layer and a reference to it. Both are null when casts are being taken
        /// off layers. Cmd collects pad renames, which AssignLayer appends after the set-layer
        /// steps.
        /// </summary>
        private class AssignLayerCommandBuilder
        {
            private readonly LayerReference TargetLayerReference;
            private readonly VLLayer TargetLayer;
            public readonly CompoundCommand Cmd = new CompoundCommand();

            public AssignLayerCommandBuilder(VLLayer vlLayer)
            {
                this.TargetLayer = vlLayer;
                this.TargetLayerReference = vlLayer != null ? new LayerReference(vlLayer) : null;
            }

            /// <summary>
            /// When the pad cannot exist on the target layer, the pad is left alone. When its name
            /// clashes on that layer, a rename is queued in Cmd besides the returned layer change.
            /// </summary>
            public Command Build(VLPad vlPad)
            {
                var vlPatch = vlPad.ContainingBody;
                if (IsTargetLayerValid(vlPatch))
                {
                    if (this.TargetLayer != null)
                    {
                        if (vlPatch.IsValidPad(vlPad.PadDirection, vlPad.PadType, this.TargetLayer))
                        {
                            var newPinName = TargetLayer.GetValidPadName(vlPad.Name, vlPad.IsSource, vlPad.PadType);
                            if (newPinName != vlPad.Name)
                                this.Cmd.Append(Command.Rename(vlPad, newPinName));
                        }
                        else
                        {
                            return null;
                        }
                    }

                    return AppendSetLayerCommand(vlPad.LayerProperty);
                }
                return null;
            }

            public Command Build(VLOperationApplication vlOperation)
            {
                if (IsTargetLayerValid(vlOperation.ContainingBody))
                    return AppendSetLayerCommand(vlOperation.LayerProperty);

                return null;
            }

            /// <summary>
            /// Fragments of the process are moved one by one. "Create" is always skipped. Example:
            /// fragments Create and Update move only Update. If no fragment changes, the result is
            /// null.
            /// </summary>
            public Command Build(VLProcessApplication vlProcess)
            {
                if (IsTargetLayerValid(vlProcess.ContainingBody))
                {
                    var compound = new CompoundCommand();
                    foreach (var vlFragment in vlProcess.Fragments)
                    {
                        if (vlFragment.Name == "Create")
                            continue;

                        var command = this.Build(vlFragment);
                        if (command != null)
                            compound.Append(command);
                    }
                    if (!compound.IsEmpty)
                        return compound;
                }
                return null;
            }
            
            /// <summary>
            /// No validity check is done here; the process overload checks the process's body
            /// before calling this.
            /// </summary>
            public Command Build(VLFragment vlFragment)
            {
                return AppendSetLayerCommand(vlFragment.LayerProperty);
            }

            public Command Build(VLRegion vlRegion)
            {
                if (IsTargetLayerValid(vlRegion.ContainingBody))
                    return AppendSetLayerCommand(vlRegion.LayerProperty);

                return null;
            }

            /// <summary>
            /// A missing target or a target not yet rooted in a model counts as valid. Otherwise
            /// the target must be one of the body's layers.
            /// </summary>
            private bool IsTargetLayerValid(VLBody vlPatch)
            {
                if (TargetLayer == null)
                    return true;

                if (!((IDItem)TargetLayer).IsRooted)
                    return true;

                return vlPatch.Layers.Contains(TargetLayer);
            }

            /// <summary>
            /// Returns a set command only when the value would change, and null otherwise. Example:
            /// current "L" and target "L" with the same name and version give null. Current null
            /// and target "L" gives a set. Target null with a current layer clears it.
            /// </summary>
            private Command AppendSetLayerCommand(EditableProperty<LayerReference> property)
            {
                var currentLayerReference = property.Value;
                if (TargetLayerReference != null)
                {
                    // Don't change the version if it's the same
                    if (currentLayerReference != null)
                    {
                        if (property.Value.NameAndVersion != TargetLayerReference.NameAndVersion)
                            return Command.Set(property, TargetLayerReference);
                    }
                    else
                    {
                        return Command.Set(property, TargetLayerReference);
                    }
                }
                else if (currentLayerReference != null)
                {
                    return Command.Set(property, TargetLayerReference);
                }
                return null;
            }
        }
    }
}
