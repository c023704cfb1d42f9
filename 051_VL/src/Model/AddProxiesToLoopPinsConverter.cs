/*
 * Rewrites a document so that pins in the subpatches of primitive ForEach and For loop regions get
 * proxies. Convert walks node definitions bottom-up. AddProxiesToLoops finds the matching loop
 * nodes in a definition's patch. AddProxiesToLoop then gives each pin without a proxy a proxy in
 * the loop's patch and moves the pin's links onto it. Each edit yields new immutable elements, so
 * the code keeps reassigning patch and maps old elements to their current versions with
 * GetNewElement and GetNewAncestor.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using VL.AppServices.CompilerServices.CustomRegion;
using VL.Core;
using VL.Core.CompilerServices;
using VL.Model.Internal;

using static VL.Model.ModelExtensions;

namespace VL.Model
{
    class AddProxiesToLoopPinsConverter : ConverterBase
    {
        public AddProxiesToLoopPinsConverter(Version version, System.Collections.Immutable.ImmutableDictionary<string, Type> typeMap) 
            : base(version, typeMap)
        {
        }

        internal override Internal.Document Convert(Internal.Document doc)
        {
            // Works on the red tree so that edits can be walked up to the new document, whose
            // green is returned.
            var newDoc = ((Document)doc.CreateRed())
                .UpdateDescendentsBottomUp<Document, Model.Node>(n =>
                {
                    _ = n.NodeReference;
                    // Only definitions that have a SinglePatch are rewritten; every other node
                    // passes through unchanged.
                    return n.IsAnyDefinition && n.SinglePatch != null ? AddProxiesToLoops(n) : n;
                });
            return newDoc.Green;
        }

        static Node AddProxiesToLoops(Node definition)
        {
            var patch = definition.SinglePatch;

            // Iterates the original patch's nodes, so each n is first mapped into the already
            // edited patch through GetNewElement.
            foreach (var n in patch.ActualNodes)
            {
                var nodeReference = n.NodeReference;
                if (nodeReference != null)
                    if (nodeReference.Name == ChoiceBasedNodeReference.ForEachRegionRef.Name || nodeReference.Name == ChoiceBasedNodeReference.ForLoopRegionRef.Name)
                        if (nodeReference.LastCategoryFullName == "Primitive")
                            patch = AddProxiesToLoop(patch.GetNewElement(n)).GetNewAncestor<Patch>(patch);
            }

            return patch.GetNewAncestor<Node>(definition);
        }

        static Node AddProxiesToLoop(Node loop)
        {
            var patch = loop.SinglePatch;
            foreach (var p in patch.SubPatches)
            {
                foreach (var pin in p.Pins)
                {
                    if (pin.Proxy is null)
                    {
                        var _ = pin.Bounds;
                        // Clears the pin's own bounds without marking them explicit; the proxy
                        // added next carries the position instead.
                        var pinInPatch = patch.GetNewElement(pin).WithBounds(Rectangle2.Empty, false);
                        patch = pinInPatch.GetNewAncestor<Patch>(patch);
                        // The proxy takes the original pin's position, which was read from the
                        // unmodified pin.
                        var proxy = patch.AddProxy(pin.Position, patch.ParentCanvas, pinInPatch);
                        patch = proxy.GetNewAncestor<Patch>(patch);
                        foreach (var link in pin.Links)
                        {
                            // Example: a link between pin and hub X becomes a link between proxy
                            // and X; other ids stay as they are.
                            var newIds = link.DataHubIds.Select(id => id == pin.Identity ? proxy.Identity : id);
                            // A link missing from the loop's patch is first added to the enclosing
                            // definition's patch.
                            var newLink = patch.GetNewElement(link) ?? patch.ParentDefinition.SinglePatch.AddChild(link).GetNewElement(link);
                            patch = newLink.WithDataHubIds(newIds).GetNewElement(patch);
                        }

                    }
                }
            }

            return patch.GetNewAncestor<Node>(loop);
        }
    }
}
