/*
 * Extension helpers that answer structural questions about the patch model: which pads a body may
 * hold on a layer, what kind of pad or region an element is, which body, layer and regions enclose
 * an element, and which inlets, outlets and nodes start or end a body's data flow. Most queries
 * climb upward from an element, through its containing body, to the owning region or patch, and
 * GetContainingBody is their common first step. The stateful-environment check uses a private
 * visitor whose overload is chosen by the element's runtime type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using VL.Lang.Symbols;
using VL.Model;

namespace VL.Lang.Model
{
    public static class ModelExtensions
    {
        /// <summary>
        /// Renames the pad first if it sits inside a datatype, then appends or bumps a trailing
        /// number until the name is free among the pads being compared. A layer without a body gets
        /// the name back unchanged.
        /// </summary>
        public static string GetValidPadName(this VLLayer targetLayer, string name, bool source, VLPadType padType)
        {
            var body = targetLayer.ContainingBody;
            if (body == null)
                return name;

            // Datatypes use "value" and "result" instead of pads named "input" and "output"
            if (body.ContainingPatch != null && body.ContainingPatch.IsDatatype.Value)
            {
                // The match ignores case, so "input" on a source pad also becomes "Value".
                if (source && string.Equals(name, "Input", StringComparison.OrdinalIgnoreCase))
                    name = "Value";
                else if (!source && string.Equals(name, "Output", StringComparison.OrdinalIgnoreCase))
                    name = "Result";
            }

            // Only pads with the same direction, the same pad type and the same layer count as
            // clashes. The set compares names with the default, case-sensitive string equality.
            var allNames = (source ? body.Inlets : body.Outlets)
                .Where(p => p.PadType == padType && p.IsOnLayer(targetLayer))
                .Select(p => p.Name)
                .ToHashSet();

            // Each pass builds on the previous candidate, so with "Value" and "Value 2" taken the
            // loop yields "Value 3".
            while (allNames.Contains(name))
                name = GetNewName(name);

            return name;
        }

        /// <summary>
        /// Replaces any trailing digits with their value plus one, or appends 2 when there are
        /// none. For example, "Input" gives "Input 2", "Input 2" gives "Input 3" and "Value10"
        /// gives "Value 11".
        /// </summary>
        private static string GetNewName(string name)
        {
            var number = Regex.Match(name, @"\d+$").Value;  // finds the last number in the string from right to left
            var newNumber = 2;

            if (!string.IsNullOrEmpty(number)) // new name with number already exists
            {
                // Trim drops the space left before the number, so the separator isn't doubled.
                name = name.Substring(0, name.Length - number.Length).Trim();
                // A digit run too large for an int makes int.Parse throw an OverflowException.
                newNumber = int.Parse(number) + 1;
            }
            return name + " " + newNumber.ToString();
        }

        /// <summary>
        /// Collects the tags of every patch in every document of the session, plus those of each
        /// patch's direct subpatches. Duplicates that differ only in case are dropped, the first
        /// spelling met is kept, and the query runs only when it is enumerated.
        /// </summary>
        public static IEnumerable<string> GetInfoTags(this VLSession session)
        {
            return session.Documents
                .SelectMany(d => d.Patches)
                .SelectMany(p => p.Info.Tags.Concat(p.SubPatches.SelectMany(s => s.Info.Tags)))
                .Distinct(StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// A null region counts as no loop, so callers may pass the ContainingRegion of a top-level
        /// body.
        /// </summary>
        public static bool IsLoopRegion(this VLRegion region)
        {
            return region != null && (region.Kind == VLRegionKind.ForEachLoop || region.Kind == VLRegionKind.ForLoop);
        }

        public static bool IsIfRegion(this VLRegion region)
        {
            return region.Kind == VLRegionKind.IfElse;
        }

        public static bool IsConstant(this VLPad pad)
        {
            return pad.PadType == VLPadType.Constant;
        }

        public static bool IsProperty(this VLPad pad)
        {
            return pad.PadType == VLPadType.Field;
        }

        /// <summary>
        /// A default pad counts as a patch input or output only when its body is owned directly by
        /// a patch, not by a region.
        /// </summary>
        public static bool IsIO(this VLPad pad)
        {
            var body = pad.ContainingBody;
            return pad.PadType == VLPadType.Default && body != null && body.Owner is VLPatch;
        }

        /// <summary>
        /// Only the innermost enclosing region is checked, so a pad in an if-region that sits
        /// inside a loop is not in a loop.
        /// </summary>
        public static bool IsInLoop(this VLPad pad)
        {
            var r = pad.GetContainingRegion();
            return r != null && r.IsLoopRegion();
        }

        public static bool IsIOInLoop(this VLPad pad)
        {
            return pad.PadType == VLPadType.Default && pad.IsInLoop();
        }

        public static bool IsAccumulator(this VLPad pad)
        {
            return pad.PadType == VLPadType.Accumulator && pad.IsInLoop();
        }

        public static bool IsIndex(this VLPad pad)
        {
            return pad.PadType == VLPadType.Iteration && pad.IsInLoop();
        }

        public static bool IsAlive(this VLPad pad)
        {
            return pad.PadType == VLPadType.Alive && pad.IsInLoop();
        }

        public static bool IsBreak(this VLPad pad)
        {
            return pad.PadType == VLPadType.Break && pad.IsInLoop();
        }

        public static bool IsIntrinsic(this VLPad pad)
        {
            return pad.IsIndex() || pad.IsAlive() || pad.IsBreak();
        }

        /// <summary>
        /// Create and Destroy layers restrict pad kinds, loop-only kinds need the body to sit
        /// directly in a loop region, and field pads need a stateful environment. Any unlisted
        /// combination falls through to false.
        /// </summary>
        public static bool IsValidPad(this VLBody body, VLPadDirection padDirection, VLPadType padType, VLLayer layer)
        {
            if (body == null)
                throw new ArgumentNullException(nameof(body));

            if (layer == null)
                throw new ArgumentNullException(nameof(layer));

            // A layer that is not rooted skips the membership check and is judged only by its
            // name.
            if (layer.IsRooted && !body.Layers.Contains(layer))
                throw new ArgumentException($"The given layer {layer} is not part of the body {body}.", nameof(layer));

            switch (padDirection)
            {
                case VLPadDirection.Inlet:
                    switch (padType)
                    {
                        case VLPadType.Constant:
                            return true;
                        case VLPadType.Default:
                            return layer.Name != VLLayer.DESTROY;
                        case VLPadType.Accumulator:
                            return body.ContainingRegion.IsLoopRegion() && layer.Name == VLLayer.UPDATE;
                        case VLPadType.Field:
                            // Reading a field needs a stateful environment and is barred on
                            // Create, while a field outlet is allowed on every layer.
                            return body.HasStatefulEnvironment() && layer.Name != VLLayer.CREATE;
                        case VLPadType.Iteration:
                            return body.ContainingRegion.IsLoopRegion();
                        case VLPadType.Alive:
                        case VLPadType.Break:
                            return false;
                    }
                    break;
                case VLPadDirection.Outlet:
                    switch (padType)
                    {
                        case VLPadType.Constant:
                            return false;
                        case VLPadType.Default:
                            return layer.Name != VLLayer.CREATE && layer.Name != VLLayer.DESTROY;
                        case VLPadType.Accumulator:
                        case VLPadType.Alive:
                        case VLPadType.Break:
                            return body.ContainingRegion.IsLoopRegion() && layer.Name != VLLayer.CREATE;
                        case VLPadType.Field:
                            return body.HasStatefulEnvironment();
                        case VLPadType.Iteration:
                            return false;
                    }
                    break;
            }
            return false;
        }

        /// <summary>
        /// Answers whether code runs where fields are available. Pins defer to their node, nodes
        /// and other patch casts to their containing body, and bodies to their patch's datatype
        /// flag or else to their region. Regions either stop with false or continue outward, and
        /// any type without a closer overload lands in the VLCodeElement case and gets false.
        /// </summary>
        class StatefulEnvironmentChecker
        {
            public static readonly StatefulEnvironmentChecker Instance = new StatefulEnvironmentChecker();

            /// <summary>
            /// A body with a containing patch is stateful exactly when that patch is a datatype;
            /// otherwise it asks its region.
            /// </summary>
            public bool Visit(VLBody body)
            {
                var p = body.ContainingPatch;
                if (p != null)
                    return p.IsDatatype.Value;
                return Visit(body.ContainingRegion);
            }

            public bool Visit(VLPin pin)
            {
                return pin.Node.HasStatefulEnvironment();
            }

            /// <summary>
            /// Loop regions, and any kind not listed, pass the question to the body around the
            /// region. The listed kinds end the walk with false, even if a datatype patch lies
            /// further out.
            /// </summary>
            public bool Visit(VLRegion region)
            {
                switch (region.Kind)
                {
                    case VLRegionKind.IfElse:
                    case VLRegionKind.Abstraction:
                    case VLRegionKind.Neutral:
                    case VLRegionKind.VertexShader:
                    case VLRegionKind.FragmentShader:
                    case VLRegionKind.HigherOrderFunction:
                        return false;
                    case VLRegionKind.ForLoop:
                    case VLRegionKind.ForEachLoop:
                    default:
                        // A region is a patch cast, so this cast hands it to the overload that
                        // continues at its containing body.
                        return Visit(region as VLPatchCast);
                }
            }

            public bool Visit(VLPatchCast patchCast)
            {
                return Visit(patchCast.ContainingBody);
            }

            public bool Visit(VLCodeElement codeElement)
            {
                return false;
            }
        }

        public static bool HasStatefulEnvironment(this VLCodeElement codeElement)
        {
            // The dynamic cast picks the overload at run time, so a VLRegion reaches
            // Visit(VLRegion) even though the parameter is typed VLCodeElement.
            return StatefulEnvironmentChecker.Instance.Visit((dynamic)codeElement);
        }

        public static VL.Lang.Symbols.ITypeSymbol FindType(this IVLDataHub vlHub)
        {
            return null;
        }

        /// <summary>
        /// A pin goes through its node, a fragment through its process, a layer to the body it is
        /// rooted in, and a body to itself. Regions and other nodes are patch casts, so they return
        /// the body around them, not their own Body. Any other type yields null.
        /// </summary>
        public static VLBody GetContainingBody(this IVLCodeElement codeElement)
        {
            if (codeElement is VLPatchCast patchCast)
                return patchCast.ContainingBody;
            if (codeElement is VLPin pin)
                return pin.Node.GetContainingBody();
            if (codeElement is VLLayer layer)
                return layer.ContainingBody;
            if (codeElement is VLBody body)
                return body;
            if (codeElement is VLFragment fragment)
                return fragment.Process.GetContainingBody();
            return null;
        }

        /// <summary>
        /// Gets the layer of the given element if available.
        /// </summary>
        public static VLLayer GetLayer(this IVLCodeElement codeElement)
        {
            var layer = codeElement as VLLayer;
            if (layer != null)
                return layer;

            // A layerable element names its layer by reference, which is resolved among the layers
            // of its containing body.
            var body = codeElement.GetContainingBody();
            var layerable = codeElement as IVLLayerable;
            if (layerable != null)
                return body.GetLayer(layerable.LayerProperty.Value);

            // A body reaching this point takes the layer of its owner, so the body of a region
            // gets the region's layer.
            var parentLayer = (codeElement as VLBody)?.Owner as IVLCodeElement;
            if (parentLayer != null)
                return parentLayer.GetLayer();

            return null;
        }

        /// <summary>
        /// Compares the reference's Name with each layer's NameAndVersion, such as "Update (2)",
        /// and returns the first match. It returns null when either argument is null or nothing
        /// matches.
        /// </summary>
        public static VLLayer GetLayer(this VLBody body, LayerReference layerReference)
        {
            if (body != null && layerReference != null)
                return body.Layers.FirstOrDefault(l => l.NameAndVersion == layerReference.Name);

            return null;
        }

        public static VLRegion GetContainingRegion(this IVLDataHub hub)
        {
            var body = hub.GetContainingBody();
            return body?.Owner as VLRegion;
        }

        /// <summary>
        /// Lazily yields the enclosing regions from the innermost outward, stepping from each
        /// region to the body that contains it, until a body has no region. The hub's body must be
        /// non-null once enumeration starts.
        /// </summary>
        public static IEnumerable<VLRegion> GetContainingRegions(this IVLDataHub hub)
        {
            var body = hub.GetContainingBody();
            var container = body.ContainingRegion;
            while (container != null)
            {
                yield return container;
                container = container.ContainingBody.ContainingRegion;
            }
        }

        /// <summary>
        /// Walks the sink's regions innermost first and returns the first one owned by the source's
        /// body. It returns null when there is none, for example when both hubs share a body.
        /// Example: a source in body B and a sink inside loop L2, which lies within loop L1 owned
        /// by B; L2 is skipped and L1 is returned.
        /// </summary>
        public static VLRegion GetBorderRegion(this IVLDataHub sourceHub, IVLDataHub sinkHub)
        {
            var body = sourceHub.GetContainingBody();
            foreach (var region in sinkHub.GetContainingRegions())
                if (region.Owner == body)
                    return region;
            return null;
        }

        /// <summary>
        /// Yields the regions innermost first, ending with the border region, so the example above
        /// gives L2 then L1. When no region is owned by the source's body, every region of the sink
        /// is yielded.
        /// </summary>
        public static IEnumerable<VLRegion> GetBorderRegions(this IVLDataHub sourceHub, IVLDataHub sinkHub)
        {
            var sourceBody = sourceHub.GetContainingBody();
            foreach (var containingSinkRegion in sinkHub.GetContainingRegions())
            {
                yield return containingSinkRegion;

                // The check comes after the yield, so the border region itself is included.
                if (containingSinkRegion.Owner == sourceBody)
                    break;
            }
        }

        /// <summary>
        /// Process applications always count as sinks; other nodes do when they have no outputs or
        /// none of their outputs is linked.
        /// </summary>
        public static bool IsSink(this VLNodeInPatch node)
        {
            return node is VLProcessApplication || node.Outputs.Count == 0 || node.Outputs.All(p => p.Links.Count == 0);
        }

        public static bool IsSource(this VLNodeInPatch node)
        {
            return node.Inputs.Count == 0 || node.Inputs.All(p => p.Links.Count == 0);
        }

        public static IEnumerable<VLCodeElement> SourceElements(this VLBody body)
        {
            return body.Inlets.Concat<VLCodeElement>(body.ChildNodes.Where(n => n.IsSource()));
        }

        public static IEnumerable<VLCodeElement> SinkElements(this VLBody body)
        {
            return body.Outlets.Concat<VLCodeElement>(body.ChildNodes.Where(n => n.IsSink()));
        }

        /// <summary>
        /// Yields the same sequence as SinkElements: outlets first, then sink nodes.
        /// </summary>
        public static IEnumerable<VLCodeElement> GetSinksOrSideEffects(this VLBody body)
        {
            return body.Outlets.Concat<VLCodeElement>(body.ChildNodes.Where(n => n.IsSink()));
        }
    }
}
