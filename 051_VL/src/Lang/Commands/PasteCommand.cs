/*
 * Turns clipboard XML into a compound command that adds pasted constants, nodes, regions and pads
 * to a body, recreates their links and shifts them to the paste point. A first pass deserializes
 * each child element, records every data hub under a kind-prefixed id, and appends its add
 * command. Link elements are only collected in that pass and resolved afterwards against the
 * recorded ids. The final shift is written at construction time, without history.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using VL.Core;
using VL.Core.Collections;
using VL.Core.Commands;
using VL.Core.Serialization;
using VL.Lang.Model;
using System.Drawing;
using System.Xml.Linq;

namespace VL.Lang.Commands
{
    class PasteCommand : CompoundCommand
    {
        /// <summary>
        /// Null or empty text yields an empty compound. With ignorPastePoint set, the pasted items
        /// keep their stored positions.
        /// </summary>
        public PasteCommand(VLBody containingBody, string text, PointF position, bool ignorPastePoint = false)
        {
            if (string.IsNullOrEmpty(text))
                return;

            var serializer = containingBody.GetSerializer();
            var rootElement = XElement.Load(new StringReader(text));

            var links = new List<XElement>();
            // Keys are a kind prefix plus the element id, for example "Nodes/" followed by the id.
            // Link attributes must use the same form. Dictionary.Add throws on a duplicate key.
            var dataHubsByID = new Dictionary<string, object>();
            var patchCasts = new List<VLPatchCast>();
            var layers = new List<VLLayer>();
            // Layers created by this paste get consecutive indices after the existing ones: with 2
            // layers, the first new layer gets 2 and the next gets 3.
            var newLayerCounter = containingBody.Layers.Count;

            foreach (var element in rootElement.Elements())
            {
                Command command = null;
                VLPatchCast patchCast = null;

                // Element names are lowercased, so their case does not matter. An unknown name
                // leaves command null and the element is skipped.
                switch (element.Name.ToString().ToLower())
                {
                    case "const":
                        {
                            var vlConstant = serializer.Deserialize<VLConstant>(element);

                            dataHubsByID.Add("Constants/" + vlConstant.GetID(), vlConstant);
                            patchCast = vlConstant;
                            command = Command.Add(containingBody.Constants, vlConstant);
                            break;
                        }
                    case "operation":
                        {
                            var vlOpApp = serializer.Deserialize<VLOperationApplication>(element);

                            dataHubsByID.Add("Nodes/" + vlOpApp.GetID(), vlOpApp);
                            patchCast = vlOpApp;

                            // Pins share their node's "Nodes/" prefix so that links ending on pins
                            // can be resolved.
                            foreach (var pin in vlOpApp.InAndOutputs)
                                dataHubsByID.Add("Nodes/" + pin.GetID(), pin);

                            command = Command.Add(containingBody.NodeApplications, vlOpApp);
                            break;
                        }
                    case "process":
                        {
                            var vlProcApp = serializer.Deserialize<VLProcessApplication>(element);

                            dataHubsByID.Add("Nodes/" + vlProcApp.GetID(), vlProcApp);
                            patchCast = vlProcApp;

                            foreach (var pin in vlProcApp.InAndOutputs)
                                dataHubsByID.Add("Nodes/" + pin.GetID(), pin);

                            command = Command.Add(containingBody.NodeApplications, vlProcApp);
                            break;
                        }
                    case "region":
                        {
                            var vlRegion = serializer.Deserialize<VLRegion>(element);

                            dataHubsByID.Add("Regions/" + vlRegion.GetID(), vlRegion);
                            patchCast = vlRegion;
                            // Every code element in the region's body, and every region pin, is
                            // registered under the "Regions/" prefix.
                            foreach (var elem in vlRegion.Body.AllCodeElements.Concat(vlRegion.InAndOutputs))
                                dataHubsByID.Add("Regions/" + elem.GetID(), elem);

                            command = Command.Add(containingBody.Regions, vlRegion);
                            break;
                        }
                    case "link":
                        {
                            links.Add(element);
                            break;
                        }
                    case "inlet":
                        {
                            var vlPad = serializer.Deserialize<VLPad>(element);

                            dataHubsByID.Add("Inlets/" + vlPad.GetID(), vlPad);
                            patchCast = vlPad;
                            command = Command.Add(containingBody.Inlets, vlPad);
                            break;
                        }
                    case "outlet":
                        {
                            var vlPad = serializer.Deserialize<VLPad>(element);

                            dataHubsByID.Add("Outlets/" + vlPad.GetID(), vlPad);
                            patchCast = vlPad;
                            command = Command.Add(containingBody.Outlets, vlPad);
                            break;
                        }
                }

                if (command != null)
                {
                    patchCasts.Add(patchCast);
                    Append(command);

                    var layerable = patchCast as IVLLayerable;

                    // A layer is created only when the cast references one, the body is owned by a
                    // VLPatch, and neither the existing layers nor those created earlier in this
                    // paste already hold the cast. Two casts naming the same missing layer
                    // therefore create it once.
                    if (layerable != null &&
                        layerable.LayerProperty.Value != null &&
                        containingBody.Owner is VLPatch &&
                        !containingBody.Layers.Any(l => layerable.IsOnLayer(l)) &&
                        !layers.Any(l => layerable.IsOnLayer(l)))
                    {
                        var newLayer = VLLayer.Create(layerable.LayerProperty.Value.Name, null, newLayerCounter);
                        layers.Add(newLayer);
                        newLayerCounter++;

                        Append(Command.Add(containingBody.Layers, newLayer));
                    }
                }
            }

            foreach (var linkElement in links)
            {
                var sinkID = linkElement.Attribute("sink").Value;
                var sourceId = linkElement.Attribute("source").Value;

                // The indexer throws KeyNotFoundException when a link names an id that is not
                // among the pasted elements.
                var sink = (IVLDataHub)dataHubsByID[sinkID];
                var source = (IVLDataHub)dataHubsByID[sourceId];

                var points = new EditableList<PointF>();
                XElementExtensions.DeserializeAndAddToList(linkElement.Element("SEGMENTS"), points, serializer);

                // tryToPinLayers is false, and SafeLinkCommand also clears any existing links into
                // the sink.
                Append(new SafeLinkCommand(source, sink, containingBody, false, points.ToArray()));
            }

            // Min throws InvalidOperationException when no patch cast was pasted, for example when
            // the text holds only links.
            var minY = patchCasts.Min(pc => pc.Position.Value.Y);
            var minX = patchCasts.Min(pc => pc.Position.Value.X);

            var topLeft = new PointF(minX, minY);

            var displacement = new PointF(0, 0);
            // Example: top-left (100, 50) with position (300, 200) gives a displacement of (200,
            // 150).
            if (!ignorPastePoint)
                displacement = position.Minus(topLeft);

            // The casts are materialized with ToArray before positions change. The shift is
            // applied immediately and is not recorded in history.
            foreach (var patchCast in CommandHelper.GetAllPatchCasts(patchCasts).ToArray())
            {
                patchCast.Position.SetValueNoHistory(patchCast.Position.Value.Plus(displacement));
            }
        }
    }
}
