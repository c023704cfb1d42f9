/*
 * ExpandContext carries the scope, the patch being expanded, the subpatch builders and three
 * rewiring maps keyed by element ids. Callers first record rewirings and then ask
 * TryGetNewSourceAndSink for the new endpoints of a link, which checks for a whole-link rewiring
 * before it applies the per-endpoint maps. SubpatchBuilder pairs a patch symbol with a mutable
 * patch and an editable builder of that patch's participating element ids.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using VL.Model;
using VL.MutableModel;

namespace VL.Lang.Symbols
{
    /// <summary>
    /// The maps are reference types, so copies of this struct share all recorded rewirings.
    /// </summary>
    public struct ExpandContext
    {
        public ExpandContext(
            IScope scope, 
            IPatch expandingPatch, 
            ImmutableArray<SubpatchBuilder> subpatches, 
            Dictionary<uint, uint> sourceRewirings, 
            Dictionary<uint, uint> sinkRewirings, 
            Dictionary<(uint from, uint to), (uint from, uint to)> linkRewirings)
        {
            Scope = scope;
            ExpandingPatch = expandingPatch;
            Subpatches = subpatches;
            SourceRewirings = sourceRewirings;
            SinkRewirings = sinkRewirings;
            LinkRewirings = linkRewirings;
        }

        public IScope Scope { get; }

        public IPatch ExpandingPatch { get; }

        public ImmutableArray<SubpatchBuilder> Subpatches { get; }

        public Dictionary<uint, uint> SourceRewirings { get; }

        public Dictionary<uint, uint> SinkRewirings { get; }

        public Dictionary<(uint from, uint to), (uint from, uint to)> LinkRewirings { get; }

        /// <summary>
        /// Either map is enough: a single rewired source, sink or link makes this true.
        /// </summary>
        public bool HasRewirings => SourceRewirings.Count > 0 || SinkRewirings.Count > 0 || LinkRewirings.Count > 0;

        /// <summary>
        /// Dictionary.Add throws when this source id is already rewired, whereas RewireLink
        /// overwrites an existing entry.
        /// </summary>
        public void RewireSource(uint from, uint to) => SourceRewirings.Add(from, to);

        public void RewireSink(uint from, uint to) => SinkRewirings.Add(from, to);

        public void RewireSourceAndSink(uint from, uint to)
        {
            RewireSource(from, to);
            RewireSink(from, to);
        }

        public void RewireLink((uint from, uint to) from, (uint from, uint to) to)
        {
            LinkRewirings[from] = to;
        }

        /// <summary>
        /// Example: with LinkRewirings[(3, 7)] = (4, 7) and SourceRewirings[4] = 9, the link (3, 7)
        /// becomes (9, 7) and the result is true. Without a link entry the result is true only if
        /// the source or sink map has an entry for it.
        /// </summary>
        public bool TryGetNewSourceAndSink(uint from, uint to, out uint newFrom, out uint newTo)
        {
            if (LinkRewirings.TryGetValue((from, to), out var newLink))
            {
                // A matched link always returns true, even if the endpoint maps change nothing
                // more.
                ApplySourceAndSinkMapping(newLink.from, newLink.to, out newFrom, out newTo);
                return true;
            }
            else
            {
                return ApplySourceAndSinkMapping(from, to, out newFrom, out newTo);
            }
        }

        /// <summary>
        /// Ids that have no entry in the source or sink map pass through unchanged.
        /// </summary>
        bool ApplySourceAndSinkMapping(uint from, uint to, out uint newFrom, out uint newTo)
        {
            bool result = false;
            if (SourceRewirings.TryGetValue(from, out newFrom))
                result = true;
            else
                newFrom = from;

            if (SinkRewirings.TryGetValue(to, out newTo))
                result = true;
            else
                newTo = to;
            return result;
        }
    }

    public class SubpatchBuilder
    {
        public SubpatchBuilder(IPatchSymbol patchSymbol, VL.MutableModel.Patch patch)
        {
            PatchSymbol = patchSymbol;
            Patch = patch;
            ParticipatingElements = patch.ParticipatingElements.ToBuilder();
        }

        public IPatchSymbol PatchSymbol { get; }

        public VL.MutableModel.Patch Patch { get; }

        public ImmutableHashSet<uint>.Builder ParticipatingElements { get; }
    }
}
