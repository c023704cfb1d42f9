/*
 * Builds a compound command that connects a source hub to a sink hub. It first removes the sink's
 * existing links and may pin both ends to their current layers. It can also queue an extra pin so
 * that a replicated pin group keeps a free slot.
 */
using System;
using System.Linq;
using SharpDX;
using VL.Core.Commands;
using VL.Lang.Model;
using System.Drawing;
using VL.Lang.Symbols;
using VL.Core;
using VL.Core.Utils;

namespace VL.Lang.Commands
{
    public class SafeLinkCommand : CompoundCommand
    {
        public SafeLinkCommand(IVLDataHub source, IVLDataHub sink, VLBody sourcePatch, bool tryToPinLayers, params PointF[] segments)
        {
            // Every link currently into the sink is deleted, so the new link replaces it.
            var deleteCommand = CommandFactory.Delete(sink.Links, CommandFactory.SideEffects.Sources);
            Append(deleteCommand);

            if (tryToPinLayers)
            {
                var sourcelayer = source.GetLayer();
                var sinkLayer = sink.GetLayer();

                // Both ends are pinned only when each has a layer and the layers differ. Each end
                // gets an explicit reference to its own current layer.
                if (sourcelayer != null &&
                    sinkLayer != null &&
                    sourcelayer != sinkLayer)
                {
                    var sourceCommand = Command.Set(((IVLLayerable)source).LayerProperty, new LayerReference(sourcelayer));
                    var sinkcommand = Command.Set(((IVLLayerable)sink).LayerProperty, new LayerReference(sinkLayer));

                    Append(sourceCommand);
                    Append(sinkcommand);
                }
            }

            // The link goes into sourcePatch's Links, whichever body the sink belongs to.
            var link = new VLLink(source, sink, segments);
            Append(Command.Add(sourcePatch.Links, link));

            // Add dummy pin in case of a dynamic pin group
            if (source.Links.Count == 0)
            {
                // The counts are read during construction, before the appended commands run, so
                // this reacts to hubs that had no links yet.
                TryAddDummyPinForDynamicPinGroup(source);
            }
            if (sink.Links.Count == 0)
            {
                TryAddDummyPinForDynamicPinGroup(sink);
            }
        }

        /// <summary>
        /// Acts only for a VLPin whose symbol is a grouped Pin with a ToBeReplicated definition.
        /// The new pin is named from the group's first pin and its count: "Input" with 2 pins in
        /// the group gives "Input 3".
        /// </summary>
        void TryAddDummyPinForDynamicPinGroup(VL.Lang.Model.IVLDataHub vlHub)
        {
            var vlPin = vlHub as VLPin;
            if (vlPin == null)
                return;

            var pin = vlPin.GetSymbol() as Pin;
            if (pin == null)
                return;

            if (!pin.IsInGroup || pin.Definition == null || !pin.Definition.ToBeReplicated)
                return;

            var pins = pin.IsInput ? pin.Owner.Inputs : pin.Owner.Outputs;
            var pinsInGroup = pins.Where(p => p.Group == pin.Group);
            var lastPin = pinsInGroup.LastOrDefault();
            if (lastPin == null)
                return;

            // When another pin is last in the group and has no connections, it already serves as
            // the free slot.
            if (pin != lastPin && lastPin.Connections.Count == 0)
                return;

            var firstPin = pinsInGroup.FirstOrDefault();
            var numPinsInGroup = pinsInGroup.Count();

            var newVLPin = new VLPin(
                string.Format("{0} {1}", firstPin.Name, numPinsInGroup + 1), 
                pin.IsInput);

            var node = vlPin.Node;
            if (newVLPin.IsInput)
                Append(Command.Add(node.Inputs, newVLPin));
            else
                Append(Command.Add(node.Outputs, newVLPin));
        }
    }
}
