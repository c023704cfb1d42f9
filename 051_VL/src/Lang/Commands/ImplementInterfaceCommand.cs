/*
 * Builds one compound command of edits that make a patch implement an interface. It first adds the
 * interface reference, then walks the interface and its inherited interfaces. For each operation
 * bound to the type it finds or creates a layer. For each non-state pin it finds or creates an
 * inlet or outlet pad and may set the pad's type. New pads are placed in running rows beside the
 * existing inlets and outlets, and each operation shifts both rows further right.
 */
using System;
using System.Linq;
using System.Drawing;

using VL.Core;
using VL.Lang.Model;
using VL.Lang.Symbols;
using VL.Core.Commands;
using VL.Core.Collections;


namespace VL.Lang.Commands
{
    public class ImplementInterfaceCommand : CompoundCommand
    {
        public ImplementInterfaceCommand(VLPatch vlPatch, TypeReference<ConcreteType> interfaceTypeRef)
        {
            // Interfaces are matched by name only, so an existing reference with the same name but
            // another version is reused and nothing is added.
            var existingInterfaceRef = vlPatch.Interfaces.FirstOrDefault(tr => tr.Name == interfaceTypeRef.Name);
            if (existingInterfaceRef == null)
            {
                existingInterfaceRef = new VLTypeReference(interfaceTypeRef);
                Append(Command.Add(vlPatch.Interfaces, existingInterfaceRef));
            }

            var resolver = vlPatch.Session.SymbolHost;

            // When the interface does not resolve against the document's symbols, only the
            // interface reference is added.
            var t = interfaceTypeRef.Resolve(vlPatch.Document.DocumentSymbols.Resolver);
            if (t != null)
            {
                var body = vlPatch.Body;

                // New inlets start at the rightmost inlet X and topmost inlet Y, and new outlets
                // at the rightmost outlet X and lowest outlet Y. When there are none, they start
                // at (50,50) and (50,500). For example, inlets at (100,20) and (200,40) give
                // (200,20).
                var layerPosition = body.Inlets.Count > 0 ? new PointF(body.Inlets.Max(p => p.Position.Value.X), body.Inlets.Min(p => p.Position.Value.Y)) : new PointF(50, 50);
                var layerPosition2 = body.Outlets.Count > 0 ? new PointF(body.Outlets.Max(p => p.Position.Value.X), body.Outlets.Max(p => p.Position.Value.Y)) : new PointF(50, 500);

                int priorityForNext = 0;
                // The interface itself is visited first, then every interface it inherits, so
                // inherited operations get layers too.
                foreach (var resolvedInterface in EnumerableEx.Return(t).Concat(t.GetInheritedInterfaces()))
                {
                    foreach (var operation in resolvedInterface.OperationDefinitions.Where(o => o.BoundToType))
                    {
                        var functionLayer = body.Layers.FirstOrDefault(l => l.Name == operation.Name);
                        if (functionLayer == null)
                        {
                            // The priority counts operations in visiting order, and it also
                            // advances when an existing layer is reused.
                            functionLayer = VLLayer.Create(operation.Name, operation.Version, priorityForNext);
                            Append(Command.Add(body.Layers, functionLayer));
                        }

                        foreach (var pin in operation.InAndOutputs)
                        {
                            if (pin.IsState)
                                continue;

                            IEditableIDList<VLPad> padList = pin.IsInput ? body.Inlets : body.Outlets;
                            // A symbol pad matching both the pin name and the layer is preferred,
                            // and model pads are searched only when there is none. Because &&
                            // binds tighter than ||, a layer named "Update" accepts any pad with
                            // the pin's name, whatever its layer.
                            var correspondingSymbolPad = padList.Select(p => p.GetSymbol(null)).OfType<Symbols.Pad>().FirstOrDefault(p => p.Name == pin.Name && p.Layer.Name == functionLayer.Name);
                            VLPad correspondingModelPad = correspondingSymbolPad != null ? correspondingSymbolPad.VLPadForMainThread : padList.FirstOrDefault(p => p.Name == pin.Name && (p.LayerProperty.Value != null && p.LayerProperty.Value.Name == functionLayer.Name || functionLayer.Name == "Update"));

                            if (correspondingModelPad == null)
                            {
                                // Each created pad takes the current position and pushes the next
                                // one 50 to the right, so with a start of (200,20) inlets land at
                                // (200,20), (250,20), and so on.
                                var position = pin.IsInput ? layerPosition : layerPosition2;
                                if (pin.IsInput)
                                    layerPosition = new PointF(layerPosition.X + 50, layerPosition.Y);
                                else
                                    layerPosition2 = new PointF(layerPosition2.X + 50, layerPosition2.Y);

                                correspondingModelPad = VLPad.CreatePad(pin.IsInput ? VLPadDirection.Inlet : VLPadDirection.Outlet, position, pin.Name);
                                // The layer is set without history on the pad before it joins the
                                // patch; the Add command is the step that gets recorded.
                                correspondingModelPad.LayerProperty.SetValueNoHistory(new LayerReference(functionLayer.Name));
                                Append(Command.Add(padList, correspondingModelPad));
                            }

                            var pinType = pin.Type as ConcreteType;
                            // The pad gets the pin type's name and version with AnyType choice
                            // unless the pin type is a concrete type instance, in which case its
                            // type reference is left alone.
                            if (pinType == null || !pinType.IsTypeInstance)
                            {
                                var typeRef = new TypeReference<ConcreteType>(pin.Type.Name, pin.Type.Version, ChoiceKind.AnyType);
                                Append(Command.Set(correspondingModelPad.TypeReference, typeRef));
                            }
                        }

                        priorityForNext++;
                        // After each operation both rows restart 50 right of the farther one, so
                        // the next layer's pads do not overlap. For example, inlet X 300 and
                        // outlet X 250 give 350 for both.
                        var maxX = Math.Max(layerPosition.X, layerPosition2.X) + 50;
                        layerPosition = new PointF(maxX, layerPosition.Y);
                        layerPosition2 = new PointF(maxX, layerPosition2.Y);
                    }
                }
            }
        }
    }
}
