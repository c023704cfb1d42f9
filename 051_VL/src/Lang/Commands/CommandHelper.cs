/*
 * Extension queries that sort the links touching a selection of patch elements (pads, nodes,
 * regions) by how they relate to it. Data hubs come from two places: pads and node input/output
 * pins via GetDataHubs, and hubs that regions reference via GetReferencedDataHubs. Both feed
 * GetAffectedLinks and GetFixedLinks. Loose links are the affected links that are not fixed, and
 * the incoming, outgoing and invalid-in-patch filters all start from that difference. Every query
 * returns a deferred LINQ sequence, so it is recomputed on each enumeration and reflects the model
 * at that moment.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using VL.Core.Commands;
using VL.Lang.Model;


namespace VL.Lang.Commands
{
    public static class CommandHelper
    {
        public static IEnumerable<VL.Lang.Model.IVLDataHub> GetDataHubs(this IEnumerable<VLPatchCast> patchCasts)
        {
            // Pads count as hubs themselves, while nodes contribute their pins rather than the
            // node; Distinct drops repeats when a cast appears twice in the input.
            var pads = patchCasts.OfType<VLPad>();
            var nodes = patchCasts.OfType<VLNodeInPatch>().SelectMany(node => node.Inputs.Concat(node.Outputs));
            return pads.Concat<IVLDataHub>(nodes).Distinct();
        }


        public static IEnumerable<VL.Lang.Model.IVLDataHub> GetReferencedDataHubs(this IEnumerable<VLPatchCast> patchCasts)
        {
            // Only regions have referenced hubs, so pads and nodes add nothing to this sequence.
            return patchCasts.OfType<VLRegion>().SelectMany(region => region.ReferencedDataHubs).Distinct();
        }

        //get all links currently connected to the patchCasts we moved
        public static IEnumerable<VLLink> GetAffectedLinks (this IEnumerable<VLPatchCast> patchCasts)
        {
            var hubs = GetDataHubs(patchCasts);
            var innerLinks = hubs.SelectMany(hub => hub.Links);

            var innerRefHubs = GetReferencedDataHubs(patchCasts);
            var regions = patchCasts.OfType<VLRegion>();
            var innerRefHubsInRegions = regions.SelectMany(r => r.Body.AllDataHubs);
            // A link of a region-referenced hub is kept only when its sink is a selected hub or
            // lies inside a selected region's body, so the referenced hub's other links elsewhere
            // are left out.
            var outerLinks = innerRefHubs.SelectMany(hub => hub.Links).Where(link => hubs.Contains(link.Sink) || innerRefHubsInRegions.Contains(link.Sink));
                      
            // Distinct is needed because a link between two selected hubs is listed in both hubs'
            // Links.
            return innerLinks.Concat(outerLinks).Distinct();
        }
        

        public static IEnumerable<VLLink> GetAffectedLinks (this VLPatchCast patchCast)
        {
            return GetAffectedLinks(new VLPatchCast[] { patchCast });
        }


        public static IEnumerable<VLLink> GetFixedLinks(this IEnumerable<VLPatchCast> patchCasts)
        {
            var regions = patchCasts.OfType<VLRegion>();
            var pads = patchCasts.OfType<VLPad>();
            var refHubs = patchCasts.GetReferencedDataHubs();
            var hubs = refHubs.Concat(patchCasts.GetDataHubs()).Distinct();
            var innerLinks = pads.SelectMany(pad => pad.Links);
            var outerLinks = patchCasts.OfType<VLNodeInPatch>().SelectMany(app => app.Outputs).SelectMany(pin => pin.Links);
            // A link is fixed when both ends stay with the selection: its source is a selected or
            // referenced hub, and its sink is one of those or sits inside a selected region body.
            // Only pad links and node output links are scanned, and the region-body hubs are
            // gathered again for each link tested.
            return innerLinks.Concat(outerLinks).Where(link => (hubs.Contains(link.Sink) || regions.SelectMany(r => r.Body.AllDataHubs).Contains(link.Sink)) && hubs.Contains(link.Source)).Distinct();
        }


        public static IEnumerable<VLLink> GetLooseLinks (this IEnumerable<VLPatchCast> patchCasts)
        {
            var affectedLinks = patchCasts.GetAffectedLinks();
            var fixedLinks = patchCasts.GetFixedLinks();
            // Loose links are the affected links that are not fixed, that is, the links crossing
            // the selection's boundary.
            return affectedLinks.Except(fixedLinks);
        }


        public static IEnumerable<VLLink> GetIncomingLinks (this IEnumerable<VLPatchCast> patchCasts)
        {
            // The sink is checked against the selection plus everything inside the bodies of
            // selected regions, whereas GetOutgoingLinks checks the source against the selection
            // alone.
            return patchCasts.GetLooseLinks().Where(l => patchCasts.GetAllPatchCasts().Contains(l.SinkPatchCast));
        }


        public static IEnumerable<VLLink> GetOutgoingLinks(this IEnumerable<VLPatchCast> patchCasts)
        {
            return patchCasts.GetLooseLinks().Where(l => patchCasts.Contains(l.SourcePatchCast));
        }


        public static IEnumerable<VLLink> GetInvalidLinksInPatch (this IEnumerable<VLPatchCast> patchCasts, VLBody patch)
        {
            // A loose link is invalid when its outside end could not connect to the selection
            // placed in patch. An outside source must be in patch or one of its outer bodies, and
            // an outside sink must be in patch or one of its inner bodies.
            return patchCasts.GetLooseLinks().Where(l =>
            (patchCasts.Contains(l.SinkPatchCast) && !l.SourcePatchCast.IsValidSourceInPatch(patch)) ||
            (patchCasts.Contains(l.SourcePatchCast) && !l.SinkPatchCast.IsValidSinkInPatch(patch)));
        }


        public static bool IsValidSourceInPatch (this VLPatchCast source, VLBody patch)
        {
            return patch.ChildPatchCasts.Contains(source) || patch.OuterBodies.Any(p => p.ChildPatchCasts.Contains(source));
        }


        public static bool IsValidSinkInPatch (this VLPatchCast sink, VLBody patch)
        {
            return patch.ChildPatchCasts.Contains(sink) || patch.InnerBodies.Any(p => p.ChildPatchCasts.Contains(sink));
        }


        public static VLBody GetOuterMostPatch(this IEnumerable<VLBody> patches)
        {
            // Because the search starts at Int32.MaxValue and compares with strict <, the first of
            // several equally shallow bodies wins. For example, depths 3, 1, 1 give the first
            // depth-1 body. Empty input returns null.
            var depth = Int32.MaxValue;
            VLBody outerPatch = null;
            foreach (var patch in patches)
            {
                if (patch.Depth < depth)
                {
                    depth = patch.Depth;
                    outerPatch = patch;
                }
            }
            return outerPatch;
        }


        public static VLBody GetOuterMostPatch(this IEnumerable<VLPatchCast> patchCasts)
        {
            // Distinct lets each containing body be compared only once.
            return patchCasts.Select(pc => pc.ContainingBody).Distinct().GetOuterMostPatch();
        }


        public static IEnumerable<VLPatchCast> GetOuterMostPatchCasts(this IEnumerable<VLPatchCast> patchCasts)
        {
            var region = patchCasts.GetOuterMostPatch();
            // The result is null only for an empty selection, and then the input comes back
            // unchanged.
            if (region != null)
                patchCasts = patchCasts.Where(pc => pc.ContainingBody == region);
            return patchCasts;
        }


        public static IEnumerable<VLPatchCast> GetAllPatchCasts(this IEnumerable<VLPatchCast> patchCasts)
        {
            // The casts inside selected regions' bodies are appended after the selection itself,
            // with no deduplication.
            var innerPatchCasts = patchCasts.OfType<VLRegion>().SelectMany(r => r.Body.AllPatchCasts);
            return patchCasts.Concat(innerPatchCasts);
        }
    }
}
