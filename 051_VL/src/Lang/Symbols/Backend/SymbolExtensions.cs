/*
 * Query helpers over the backend patch graph. They filter nodes, pads and pins by kind, list a
 * region's patches, collect sinks and sources in a fixed order, and walk nested regions and
 * constants recursively. Connect links two data hubs in both directions.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace VL.Lang.Symbols.Backend
{
    public static class SymbolExtensions
    {
        public static IEnumerable<Region> Regions(this Patch patch)
        {
            return patch.Nodes.OfType<Region>();
        }

        public static IEnumerable<OperationApplication> Operations(this Patch patch)
        {
            return patch.Nodes.OfType<OperationApplication>();
        }

        public static IEnumerable<Pad> RegularPads(this IEnumerable<Pad> pads)
        {
            // Parameter pads come first, then related pads; pads of any other kind are dropped.
            return pads.OfType<ParameterPad>().Concat<Pad>(pads.OfType<RelatedPad>());
        }

        public static IEnumerable<FieldPad> FieldPads(this IEnumerable<Pad> pads)
        {
            return pads.OfType<FieldPad>();
        }

        public static IEnumerable<Pin> RegularPins(this IEnumerable<Pin> pins)
        {
            // Drops state pins and keeps every other pin.
            return pins.Where(p => !p.IsState);
        }

        /// <summary>
        /// Loop and vector regions yield their create patch, when present, before the update patch,
        /// and an if-else region yields only its true patch. Other region kinds throw
        /// NotImplementedException; because this is an iterator, the exception appears only once
        /// enumeration starts.
        /// </summary>
        public static IEnumerable<Patch> Patches(this Region region)
        {
            var simpleRegion = region as AbstractionRegion;
            if (simpleRegion != null)
                yield return simpleRegion.Patch;
            else
            {
                var loop = region as LoopRegion;
                if (loop != null)
                {
                    if (loop.CreatePatch != null)
                        yield return loop.CreatePatch;
                    yield return loop.UpdatePatch;
                }
                else
                {
                    var ifElse = region as IfElseRegion;
                    if (ifElse != null)
                        yield return ifElse.TruePatch;
                    else
                    {
                        var vector = region as VectorRegion;
                        if (vector != null)
                        {
                            if (vector.CreatePatch != null)
                                yield return vector.CreatePatch;
                            yield return vector.UpdatePatch;
                        } else
                            throw new NotImplementedException();
                    }
                }
            }
        }

        /// <summary>
        /// Parameter and related outlets are yielded first; the final Concat adds only the remaining
        /// outlets, so each pad appears once.
        /// </summary>
        public static IEnumerable<PatchSymbol> Sinks(this Patch patch)
        {
            // Nodes flagged as sinks precede every outlet in the result.
            return patch.Nodes.Where(n => n.IsSink).Concat<PatchSymbol>(patch.Outlets.OfType<ParameterPad>()).Concat<PatchSymbol>(patch.Outlets.OfType<RelatedPad>()).Concat<PatchSymbol>(patch.Outlets.Where(p => !(p is ParameterPad || p is RelatedPad)));
        }

        // Can return a constant, an inlet or a state
        public static IEnumerable<PatchSymbol> Sources(this Patch patch)
        {
            // Same pattern as Sinks: related and parameter inlets show up on their own, and the
            // final list adds only the remaining inlets.
            return patch.Nodes.Where(n => n.IsSource).Concat<PatchSymbol>(patch.Inlets.OfType<RelatedPad>()).Concat<PatchSymbol>(patch.Constants).Concat<PatchSymbol>(patch.Inlets.OfType<ParameterPad>()).Concat<PatchSymbol>(patch.Inlets.Where(p => !(p is ParameterPad || p is RelatedPad)));
        }

        public static IEnumerable<DataHub> SinkHubs(this Patch patch)
        {
            // Every place data can flow into: the patch's outlets followed by the inputs of every
            // node.
            return patch.Outlets.Concat(patch.Nodes.SelectMany(n => n.Inputs));
        }

        // Returns all regions of the patch and of its subpatches
        public static IEnumerable<Region> DeepRegions(this Patch patch)
        {
            // Pre-order: each region is yielded before the regions nested in its patches, and a
            // region's whole subtree comes before its next sibling.
            foreach (var siblingRegion in patch.Regions())
            {
                yield return siblingRegion;
                foreach (var patchOfRegion in siblingRegion.Patches())
                    foreach (var region in patchOfRegion.DeepRegions())
                        yield return region;
            }
        }

        public static IEnumerable<Constant> DeepConstants(this Patch patch)
        {
            foreach (var c in patch.Constants)
                yield return c;
            // Constants of this patch come first, then those of nested patches, depth-first.
            foreach (var siblingRegion in patch.Regions())
                foreach (var patchOfRegion in siblingRegion.Patches())
                    foreach (var region in patchOfRegion.DeepConstants())
                        yield return region;
        }

        // Connect sink with source
        public static void Connect(this DataHub dataHub1, DataHub dataHub2)
        {
            // Either argument order is accepted as long as one hub is a sink and the other a
            // source. The link is stored on both hubs so it can be followed from either side.
            if (dataHub1.IsSink && dataHub2.IsSink || dataHub1.IsSource && dataHub2.IsSource)
                throw new ArgumentException("Can't connect sink with sink or source with source.");

            dataHub1.Connections.Add(dataHub2);
            dataHub2.Connections.Add(dataHub1);
        }
    }
}
