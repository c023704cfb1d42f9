/*
 * Converts a document from the VL.Lang.Model object model into the VL.Model.Internal element tree.
 * Each old patch becomes either a type definition node or a canvas of operation definitions, and
 * all of them sit inside one top-level patch and canvas. Before a patch body is converted, the
 * converter clears the layers of elements that its roots cannot reach, propagates layer
 * assignments through the link graph and checks them, keeping the results in layerAssignments.
 * Element conversion registers old pins, pads and constants in dataHubMap, and links are built
 * afterwards by looking up both ends there, so elements must be pulled before links. Links between
 * unrelated layers are split by an implicit pad recorded in crossLinks, and all these maps persist
 * on the instance across patches and calls.
 */
using ImmutableObjectGraph;
using Microsoft.CodeAnalysis.Shared.Extensions;
using NuGet;
using NuGetAssemblyLoader;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Reflection;
using VL.Core;
using VL.Core.Collections;
using VL.Lang;
using VL.Lang.Model;
using VL.Lang.Symbols;
using VL.Model.Internal;
using static VL.Lang.Model.ModelExtensions;

namespace VL.Model
{
    /// <summary>
    /// Holds mutable state (dataHubMap, crossLinks, layerAssignments) that the methods below read
    /// and fill, so one instance carries its maps from one converted patch to the next. dataHubMap
    /// and crossLinks are filled with Dictionary.Add, so adding the same old element twice throws.
    /// </summary>
    internal class FromDoc0
    {
        /// <summary>
        /// Builds the new document's header (info and dependencies) first and adds it to the
        /// solution, so that a resolver for the session's compilation can be obtained. That
        /// resolver is then used as the scope for deserializing constant values while the patches
        /// are pulled.
        /// </summary>
        public VL.Model.Internal.Document ConvertDocument(Solution solution, VL.Lang.Model.VLDocument d)
        {
            var newDoc = VL.Model.Internal.Document.Create(d.FullPath)
                                   .WithInfo(TranslateInfo(d.Info.Value))
                                   .WithDependencies(PullDocDependencies(d));

            // doc is used only to obtain the resolver below; the returned document is built from
            // newDoc.
            var doc = solution.AddDocument(newDoc);

            // All converted patches end up as children of one Canvas, which is the only child of a
            // new top-level Patch38.
            var surface = Patch38.Create(children: ImmutableArray.Create<VL.Model.Internal.Element>(Canvas.Create(children: PullDocElements(d, doc.GetResolver(solution.Session.Compilation)).ToImmutableArray())));

            // Any existing Patch children of newDoc are dropped and replaced by the surface, which
            // is appended after the remaining children.
            return newDoc.WithChildren(newDoc.Children.Where(e => !(e is Internal.Patch)).Append(surface));
        }

        // Dependencies
        IEnumerable<Dependency> PullDocDependencies(VL.Lang.Model.VLDocument doc)
        {
            // Dependencies
            foreach (var c in doc.Dependencies)
            {
                // Document, platform and NuGet dependencies map to their new counterparts with
                // location and forward flag, and NuGet ones also keep their version. Any other
                // dependency kind yields null, so the resulting sequence can contain null entries.
                yield return c.TypeSwitch<VLDependency, VLDocumentDependency, VLPlatformDependency, VLNugetDependency, Dependency>(
                    d => DocumentDependency.Create(d.Location, isForward: d.IsForward.Value),
                    d => PlatformDependency.Create(d.Location, isForward: d.IsForward.Value),
                    d => NugetDependency.Create(d.Location, version: d.Version, isForward: d.IsForward.Value),
                    _ => null
                );
            }
        }

        #region Node Converters
        /// <summary>
        /// Maps each registered old data hub (pin, pad or constant) to what replaced it. Links are
        /// later resolved through this map, and a hub registered twice throws because Register uses
        /// Dictionary.Add.
        /// </summary>
        readonly Dictionary<IVLDataHub, DataHubReplacement> dataHubMap = new Dictionary<IVLDataHub, DataHubReplacement>();
        /// <summary>
        /// Maps links whose source and sink layers are unrelated to the implicit pad inserted
        /// between them. It is filled in PullElements and read in PullLinksAndControlPoints, which
        /// splits such a link in two.
        /// </summary>
        readonly Dictionary<VLLink, Internal.Pad> crossLinks = new Dictionary<VLLink, Internal.Pad>();

        /// <summary>
        /// Replacement record for one old data hub: DataHub is what links attach to. Pin is set
        /// only when a pad was replaced by a pin plus a separate control point; Pin is then the
        /// visible child and DataHub the inner control point.
        /// </summary>
        private class DataHubReplacement
        {
            public IVLDataHub orig;
            public VL.Model.Internal.DataHub DataHub;
            public VL.Model.Internal.Pin Pin;
        }

        /// <summary>
        /// Each patch is prepared (layer cleanup, propagation, verification) before its elements
        /// are pulled, because the conversion groups elements by the layers stored in
        /// layerAssignments. Patches are visited in name order, and that order also fixes their
        /// grid position.
        /// </summary>
        private IEnumerable<VL.Model.Internal.Element> PullDocElements(VLDocument doc, IResolver scope)
        {
            int patchIdx = 0;
            foreach (var p in doc.Patches.OrderBy(p => p.Name))
            {
                RemoveIsolatedSubgraphs(p.Body);
                PropagateLayers(p.Body);
                VerifyLayers(p.Body);
                // Lays patches out on a three-column grid, 350 apart horizontally and 50 apart
                // vertically, starting at (100, 200); for example patchIdx 4 gives x = 1*350+100 =
                // 450 and y = 1*50+200 = 250.
                var position = new Point2(x: (patchIdx % 3) * 350 + 100, y: (patchIdx / 3) * 50 + 200);

                if (p.IsDatatype.Value)
                {
                    var additionalLinks = new List<Internal.Link>();
                    var interfaces = p.Interfaces.Select(t => t.Reference.Value).Where(r => r != null).Select(r => r.ToNewTypeRef());
                    var additionalInterfaces = new List<TypeReference>();
                    // The whole body is pulled at once (no single layer, no region kind), with
                    // links routed into additionalLinks. ToList forces the lazy iterator, so
                    // additionalInterfaces and additionalLinks are filled before they are used
                    // below.
                    var elements = PullElements(p.Body, null, null, scope, p.IsClosed.Value, additionalInterfaces, additionalLinks, true).ToList();
                    // A datatype is instanced when it names at least one interface with a
                    // resolvable reference; interfaces gathered while pulling, such as Disposable
                    // for a Destroy layer, do not affect this flag.
                    var patch = Internal.Patch38.Create(isOperation: !p.IsClosed.Value, nameAndVersion: p.NameAndVersion, category: p.Category.Value, info: TranslateInfo(p.Info.Value), isInstanced: interfaces.Any());
                    // Interfaces from the old patch come first, followed by any gathered while
                    // pulling the body.
                    patch = patch.WithChildren(PullTypeChilds(p, position, additionalLinks, elements)).WithInterfaces(interfaces.Concat(additionalInterfaces));

                    // Mutable datatypes become class definitions and others become record type
                    // regions; the node has zero size and holds the patch as its only child.
                    yield return Internal.Node47.Create(kind: p.IsMutable.Value ? NodeReference.ClassDefinitionRef : NodeReference.RecordTypeRegionRef, bounds: new Rectangle2(position, Size2.Empty), children: ImmutableArray.Create<VL.Model.Internal.Element>(patch));
                }
                else
                {
                    // Non-datatype patches become a named canvas holding one operation definition
                    // node per layer of the body.
                    yield return Internal.Canvas.Create(name: p.NameAndVersion, position: position, category: p.Category.Value,
                        children: PullOperationRegions(p.Body, p.IsClosed.Value, scope).ToImmutableArray());
                }

                patchIdx++;
            }
        }

        /// <summary>
        /// Patch38, Slot and Link elements stay direct children of the type patch, and everything
        /// else is wrapped in a single canvas placed at the patch's grid position. The links
        /// gathered in additionalLinks come last.
        /// </summary>
        private IEnumerable<VL.Model.Internal.Element> PullTypeChilds(VLPatch p, Point2 position, List<Internal.Link> additionalLinks, List<VL.Model.Internal.Element> typeBodyChildren)
        {
            foreach (var c in typeBodyChildren.Where(c => c is Internal.Patch38 || c is Internal.Slot || c is Internal.Link))
                yield return c;

            yield return Internal.Canvas.Create(position: position, children: typeBodyChildren.Where(c => !(c is Internal.Patch38) && !(c is Internal.Slot) && !(c is Internal.Link)).ToImmutableArray());

            foreach (var link in additionalLinks)
                yield return link;
        }

        /// <summary>
        /// Translate from VL.Lang.Model info to new model
        /// </summary>
        static VL.Model.TaggedInfo TranslateInfo(VLTaggedInfo vlInfo)
        {
            return TaggedInfo.Empty.With(summary: vlInfo.Summary, remarks: vlInfo.Remarks, tags: vlInfo.Tags);
        }

        static VL.Model.TaggedInfo TranslateInfo(VLDocumentInfo vlInfo)
        {
            return TaggedInfo.Empty.With(summary: vlInfo.Summary, authors: vlInfo.Authors, credits: vlInfo.Credits, licenseUrl: vlInfo.LicenseUrl, projectUrl: vlInfo.ProjectUrl);
        }

        /// <summary>
        /// Filters the body's inlets and outlets by their resolved layer; GetLayer may cache a
        /// layer for each pad as a side effect.
        /// </summary>
        IEnumerable<VLPad> FetchPadsOnLayer(VLBody body, VLLayer layer)
        {
            foreach (var p in body.Inlets.Concat(body.Outlets))
            {
                if (GetLayer(p) == layer)
                {
                    yield return p;
                }
            }
        }

        /// <summary>
        /// Records elementId as a participant of layer. PullElements prefills the dictionary with
        /// every layer of the body, so a layer from another body throws KeyNotFoundException and a
        /// null layer throws ArgumentNullException.
        /// </summary>
        void PutOnMoment(ElementId elementId, VLLayer layer, Dictionary<VLLayer, List<ElementId>> elementsPerVLLayer)
        {
            elementsPerVLLayer[layer].Add(elementId);
        }

        /// <summary>
        /// Register dataHubMap between old input pin to new element
        /// </summary>
        void Register(IVLDataHub old, VL.Model.Internal.DataHub @new, Internal.Pin pin = null)
        {
            // Dictionary.Add throws if old is already registered; callers that may convert the
            // same pin again remove it first (see aht).
            dataHubMap.Add(old, new DataHubReplacement() { orig = old, DataHub = @new, Pin = pin });
        }

        /// <summary>
        /// Decides which region pins become control points rather than plain pins. For IfElse this
        /// is every output and every input except Condition. For ForLoop it is every input except
        /// Iteration Count and every output except Break, and for ForEachLoop every input and every
        /// output except Break. Other region kinds never use control points.
        /// </summary>
        bool IsControlPoint(VLPin p, VLRegion region)
        {
            switch (region.Kind)
            {
                case VLRegionKind.IfElse:
                    return p.IsOutput || p.Name != "Condition";

                case VLRegionKind.ForLoop:
                    if (p.IsInput)
                        return p.Name != "Iteration Count";
                    else
                        return p.Name != "Break";

                case VLRegionKind.ForEachLoop:
                    return p.IsInput || p.Name != "Break";

                default:
                    return false;
            }
        }

        Internal.Pin CreatePin(VLPin p)
        {
            // Inputs get ElementKind.Input and outputs ElementKind.Output, with ApplyPin added for
            // enabled pins; the new pin is registered under the old pin so that links to it
            // resolve.
            var ne = p.IsInput ? ElementKind.Input : ElementKind.Output;
            if (p.IsEnabledPin)
                ne |= ElementKind.ApplyPin;

            var newpin = Internal.Pin.Create(name: p.Name, kind: ne);
            Register(p, newpin, null);
            return newpin;
        }

        /// <summary>
        /// An outer region pin that qualifies becomes a control point placed on the matching inner
        /// pad, so one control point stands for both the outer pin and the pad inside the region.
        /// Links to either old element then resolve to it through dataHubMap.
        /// </summary>
        Element CreatePinOrControlPoint(VLPin oldPin, VLRegion region, List<Internal.Link> additionalLinks)
        {
            if (IsControlPoint(oldPin, region))
            {
                var innerPad = GetInnerPad(oldPin, region);
                if (innerPad != null)
                {
                    // Placed at the inner pad's position with zero size, named after the inner
                    // pad, aligned Top for inputs and Bottom for outputs, and typed from the pad.
                    var cp = Internal.ControlPoint.Create(new Rectangle2((Point2)innerPad.Position.Value, Size2.Empty), default(Optional<string>), default(Optional<uint>), default(Optional<string>), default(Optional<uint>), innerPad.Name, oldPin.IsInput ? Alignment.Top : Alignment.Bottom, innerPad.TypeReference.Value?.ToNewTypeRef());
                    Register(oldPin, cp, null);
                    // An accumulator pad counts as a static link when every one of its links is
                    // taller than 150 by RoughHeight. An accumulator pad with no links also
                    // qualifies, since All is true on an empty sequence.
                    var isStaticLink = innerPad.IsAccumulator() && innerPad.Links.All(l => l.RoughHeight() > 150);
                    if (isStaticLink)
                    {
                        // Special support for description of False --> return --> value --> Feedback style accumulators.
                        // Instead attach them to False --> Value directly.
                        //
                        // feedbackCp <-.
                        //   |          |
                        //   v          | 
                        //   .--------------------------->
                        //   |          .-----.          |
                        //   |  .--.    |     |    .--.  |
                        //   '->|  |----| Cmp |--->|  |  |  <- cp
                        //      '--'    |     |    '--'  |
                        //              '-----'          |
                        //   <---------------------------'
                        //   |
                        //   | 
                        //   .---> Output
                        //
                        var feedbackCp = Internal.ControlPoint.Create(new Rectangle2((Point2)innerPad.Position.Value, Size2.Empty));
                        // The extra link follows data direction: for a source pad it runs from cp
                        // into feedbackCp, for a sink pad from feedbackCp into cp.
                        if (innerPad.IsSource)
                            additionalLinks.Add(Internal.Link.Create(ImmutableArray.Create(cp.Identity, feedbackCp.Identity), default(Optional<string>), default(Optional<uint>), true));
                        else
                            additionalLinks.Add(Internal.Link.Create(ImmutableArray.Create(feedbackCp.Identity, cp.Identity), default(Optional<string>), default(Optional<uint>), true));
                        // The inner pad maps to feedbackCp, so its links attach there while the
                        // outer pin stays mapped to cp.
                        Register(innerPad, feedbackCp);
                    }
                    else
                        Register(innerPad, cp);
                    return cp;
                }
                else
                {
                    // Without a matching inner pad, the control point is placed by GuessPosition
                    // on the outer pin and named by GetInnerPadName; only the outer pin is
                    // registered.
                    var cp = Internal.ControlPoint.Create(new Rectangle2(GuessPosition(oldPin), Size2.Empty), default(Optional<string>), default(Optional<uint>), default(Optional<string>), default(Optional<uint>), GetInnerPadName(oldPin, region), oldPin.IsInput ? Alignment.Top : Alignment.Bottom);
                    Register(oldPin, cp);
                    return cp;
                }
            }

            // Pins that are not control points, which includes all pins of Abstraction and
            // HigherOrder regions, become ordinary registered pins.
            return CreatePin(oldPin);
        }

        /// <summary>
        /// Finds the pad inside the region body that corresponds to an outer pin, matching the name
        /// from GetInnerPadName and the direction; returns null when nothing matches or the region
        /// kind is not IfElse or a loop.
        /// </summary>
        VLPad GetInnerPad(VLPin pin, VLRegion region)
        {
            var padName = GetInnerPadName(pin, region);
            switch (region.Kind)
            {
                case VLRegionKind.IfElse:
                    // IfElse inputs pair with source pads and IfElse outputs with sink pads, both
                    // searched among Default pads.
                    if (pin.IsInput)
                        return region.Body.GetPads(VLPadType.Default).FirstOrDefault(p => p.IsSource && p.Name == padName);
                    else
                        return region.Body.GetPads(VLPadType.Default).FirstOrDefault(p => p.IsSink && p.Name == padName);
                case VLRegionKind.ForLoop:
                case VLRegionKind.ForEachLoop:
                    // A loop pin pairs with a pad whose IsSource equals the pin's IsInput.
                    // Accumulator pins are searched among Accumulator pads and all other pins
                    // among Default pads.
                    if (pin.IsAccumulator)
                        return region.Body.GetPads(VLPadType.Accumulator).FirstOrDefault(p =>
                            p.IsSource == pin.IsInput && p.Name == padName);
                    else
                        return region.Body.GetPads(VLPadType.Default).FirstOrDefault(p =>
                            p.IsSource == pin.IsInput && p.Name == padName);
                default:
                    return null;
            }
        }
        
        /// <summary>
        /// Derives the inner pad name from an outer pin name by length only; nothing checks which
        /// characters are removed.
        /// </summary>
        string GetInnerPadName(VLPin pin, VLRegion region)
        {
            switch (region.Kind)
            {
                case VLRegionKind.IfElse:
                    if (pin.IsInput)
                        return pin.Name.Substring(0, pin.Name.Length - " Default".Length);
                    break;
                case VLRegionKind.ForLoop:
                case VLRegionKind.ForEachLoop:
                    if (!pin.IsAccumulator)
                        return pin.Name.Substring(0, pin.Name.Length - 1);
                    break;
            }
            return pin.Name;
        }

        public float pinBarWidth(IEnumerable<VLPin> pins, float nodeWidth)
        {
            var count = pins.Count();
            float margin = 5;
            // Allows pinSize per pin plus a margin of 5 between neighbours, never less than 0. For
            // example 3 pins give 3*5 + 5*2 = 25, and 0 pins give -5, which is clamped to 0.
            return Math.Max(0, (float)(pinSize * count + margin * (count - 1)));
        }
        const int pinSize = 5;

        /// <summary>
        /// Linear search that compares by reference because T is constrained to class; returns the
        /// zero-based position, or -1 when x is absent.
        /// </summary>
        public static int IndexOf<T>(IViewableList<T> collection, T x) where T : class
        {
            int idx = 0;
            foreach (var e in collection)
            {
                if (e == x)
                    return idx;
                idx++;
            }
            return -1;
        }

        /// <summary>
        /// Returns a best-effort position for a data hub, tried in order: a pad's own position,
        /// then the position of a control point it is already mapped to, then a position computed
        /// from the pin's index on its owning node.
        /// </summary>
        Point2 GuessPosition(IVLDataHub hub)
        {
            if (hub is VLPad p)
            {
                return (Point2)p.Position.Value;
            }

            if (dataHubMap.TryGetValue(hub, out var repl))
            {
                if (repl.DataHub is Internal.ControlPoint cp0)
                {
                    return cp0.Bounds.Position;
                }
            }

            // The fallback casts the hub to VLPin and reads its owner as a VLPinList inside a
            // VLPatchCast.
            var pin = hub as VLPin;
            var lp = pin.Owner as VLPinList;
            var pc = pin.Owner.Owner as VLPatchCast;
            // Pins are spaced 15 apart starting at the node's x, with inputs at the node's y and
            // outputs 40 below. For example the output at index 2 of a node at (100, 200) gives
            // (130, 240), with coordinates truncated to int.
            var ypos = pc.Position.Value.Y + (pin.IsInput ? 0 : 40);
            return new Point2((int)(pc.Position.Value.X + IndexOf(lp, pin) * 15), (int)ypos);
        }

        /// <summary>
        /// Produces one operation definition node per layer of a non-datatype patch body, each
        /// holding the subpatch for that layer.
        /// </summary>
        private IEnumerable<VL.Model.Internal.Element> PullOperationRegions(VLBody body, bool isClosed, IResolver scope)
        {
            foreach (var layer in body.Layers)
            {
                var additionalLinks = new List<Internal.Link>();
                var sub = CreateSubpatch(body, isClosed, layer, extraCPs: true, additionalLinks: additionalLinks);
                // Order matters here. CreateSubpatch registers the pads first, and the lazy Concat
                // enumerates PullElements before PullLinksAndControlPoints, so every hub a link
                // needs is already in dataHubMap. additionalLinks is read last, after PullElements
                // has appended to it.
                sub = sub.AddChildren(PullElements(body, layer, null, scope, isClosed, null, additionalLinks)
                    .Concat(PullLinksAndControlPoints(body, layer))
                    .Concat(additionalLinks));

                // The node has empty bounds; only its subpatch carries content.
                yield return Internal.Node47.Create(kind: NodeReference.OperationDefinitionRef, children: ImmutableArray.Create<VL.Model.Internal.Element>(sub), bounds: Rectangle2.Empty);
            }
        }

        /// <summary>
        /// With extraCP the pad becomes a typed pin plus an untyped control point at the pad's
        /// position, and links attach to the control point. Without it the pad becomes one typed
        /// pin at that position, which is itself the data hub.
        /// </summary>
        DataHubReplacement ReplacePad(VLPad p, bool extraCP)
        {
            if (extraCP)
            {
                var repl = new DataHubReplacement { orig = p };
                repl.Pin = Internal.Pin.Create(p.Name, p.IsInput ? ElementKind.Input : ElementKind.Output, typeRef: p.TypeReference.Value.ToNewTypeRef());
                repl.DataHub = Internal.ControlPoint.Create(new Rectangle2((int)p.Position.Value.X, (int)p.Position.Value.Y, 0, 0));
                return repl;
            }
            else
            {
                var repl = new DataHubReplacement { orig = p };
                repl.DataHub = Internal.Pin.Create(name: p.Name, kind: p.IsInput ? ElementKind.Input : ElementKind.Output, typeRef: p.TypeReference.Value.ToNewTypeRef(), bounds: new Rectangle2((int)p.Position.Value.X, (int)p.Position.Value.Y, 0, 0));
                repl.Pin = null;
                return repl;
            }
        }

        /// <summary>
        /// Builds a layer's subpatch from the body's Default pads on that layer and registers each
        /// pad's replacement. The subpatch is named from the layer's name and version and is an
        /// operation unless the patch is closed.
        /// </summary>
        private Internal.Patch38 CreateSubpatch(VLBody body, bool isClosed, VLLayer layer, bool extraCPs, List<Internal.Link> additionalLinks)
        {
            var replacements = FetchPadsOnLayer(body, layer).Where(p => p.PadType == VLPadType.Default).Select(p => ReplacePad(p, extraCPs)).ToArray();
            foreach (var repl in replacements)
            {
                dataHubMap.Add(repl.orig, repl);

                // Additional links from the pin to the internal control point somehow make things more beautiful.
                if (repl.Pin != null && repl.DataHub != null)
                {
                    // Input pins feed their control point and output control points feed their
                    // pin, so the extra link points in data direction.
                    if (repl.Pin.Kind.HasFlag(ElementKind.InputPin))
                        additionalLinks.Add(Internal.Link.Create(ImmutableArray.Create(repl.Pin.Identity, repl.DataHub.Identity), default(Optional<string>), default(Optional<uint>), true));
                    else
                        additionalLinks.Add(Internal.Link.Create(ImmutableArray.Create(repl.DataHub.Identity, repl.Pin.Identity), default(Optional<string>), default(Optional<uint>), true));
                }
            }

            // When both exist only the pin becomes a child here; PullElements emits the paired
            // control point when it walks the body's regular inlets and outlets.
            var children = replacements.Select(p => (Internal.Element)(p.Pin ?? p.DataHub)).ToImmutableArray();

            var nv = VL.Lang.UserInputParsing.GetNameAndVersion(layer.Name, layer.Version.Value);
            var newpatch = Internal.Patch38.Create(isOperation: !isClosed, children: children, nameAndVersion: nv, info: TranslateInfo(layer.Info.Value));
            return newpatch;
        }

        /// <summary>
        /// Lazily converts the contents of one body in this order: constants, field slots and pads,
        /// node applications, regions, implicit pads for cross-layer links, then per-layer
        /// subpatches. dataHubMap and additionalLinks are filled only as the result is enumerated,
        /// so callers materialize it before reading either. singleLayer restricts most steps to one
        /// layer. regionKind is null for a patch body and is the region's kind for a region body.
        /// </summary>
        IEnumerable<Element> PullElements(VLBody body, VLLayer singleLayer, VLRegionKind? regionKind, IResolver scope, bool isClosed, List<TypeReference> additionalInterfaces, List<Internal.Link> additionalLinks, bool addlinks = false)
        {
            var isDataTypePatch = body.ContainingPatch?.IsDatatype.Value == true;

            // hasCreate is true only for a patch body; it decides whether layer subpatches receive
            // their pads and whether a Destroy layer adds Disposable.
            bool hasCreate = regionKind == null;
            var subPatches = new Dictionary<VLLayer, Internal.Patch38>();
            var elementsPerVLLayer = new Dictionary<VLLayer, List<ElementId>>();
            foreach (var layer in body.Layers)
            {
                elementsPerVLLayer.Add(layer, new List<ElementId>());
                // A datatype patch with a Destroy layer implements Disposable;
                // additionalInterfaces must be non-null in that case.
                if (hasCreate && isDataTypePatch && (NameAndVersion)layer.NameAndVersion == NameAndVersion.Destroy)
                    additionalInterfaces.Add(Lang.Symbols.SymbolHost.GSymbolHost.Disposable.ToTypeReference());
            }

            foreach (var n in body.Constants)
            {
                // When a single layer is requested, constants on other layers are skipped.
                if (singleLayer != null && GetLayer(n) != singleLayer)
                    continue;

                // The stored value is deserialized against the constant's type in the given
                // resolver scope.
                var node = Lang.Symbols.Values.Deserialize(n.Value.Value, n.TypeReference.Value.ToNewTypeRef(), scope);
                var mutableProperties = System.Collections.Immutable.ImmutableDictionary.CreateBuilder<string, object>();
                if (n.Configuration.Value != null)
                {
                    foreach (var key in n.Configuration.Value.Keys)
                    {
                        var config = n.Configuration.Value[key];
                        object deserialized;
                        // SliderDirection and ButtonMode settings (matched ignoring case) are
                        // deserialized as enum types loaded by reflection; other keys are
                        // deserialized without a target type.
                        if (string.Equals(key, "SliderDirection", StringComparison.OrdinalIgnoreCase))
                            deserialized = VL.Lang.Symbols.Values.Deserialize(config, SliderDirectionEnumType, scope);
                        else if (string.Equals(key, "ButtonMode", StringComparison.OrdinalIgnoreCase))
                            deserialized = VL.Lang.Symbols.Values.Deserialize(config, ButtonModeEnumType, scope);
                        else
                            deserialized = VL.Lang.Symbols.Values.Deserialize(config, scope);

                        mutableProperties.Add(key, deserialized);
                    }
                }

                // When the constant has no type reference, the runtime type of the deserialized
                // value is used, or null if that value is null.
                var typeRef = n.TypeReference.Value.ToNewTypeRef() ?? (node != null ? TypeReferenceHelpers.ToTypeReference(node.GetType().ToVlType()) : null);
                // Each constant becomes a parameter pad flagged as outbox, with its value
                // serialized back to JSON; names starting with Input or Output are cleared.
                var element = Internal.Pad.Create(
                    bounds: new Rectangle2((Point2)n.Position.Value, (Size2)n.Size.Value),
                    name: n.Name.StartsWith("Input") || n.Name.StartsWith("Output") ? "" : n.Name,
                    isParameter: true,
                    value: Lang.Symbols.Values.ToJSON(node),
                    mutableProperties: mutableProperties.ToImmutableDictionary(),
                    typeRef: typeRef,
                    isOutbox: true);

                // Registered so that links from the constant attach to the new pad; constants are
                // not added to any layer's participant list.
                Register(n, element);
                yield return element;
            }

            Internal.Slot nodeSlot = null;
            TypeReference nodeType = null;
            var slotIds = new Dictionary<string, SlotId>();
            // Field pads are grouped by key and are not filtered by singleLayer. Each group
            // becomes one Slot named by the key, and every pad in the group becomes a Pad carrying
            // that slot's identity.
            foreach (var padGroup in body.GetPadGroups(VLPadType.Field))
            {
                nodeSlot = Internal.Slot.Create(name: padGroup.Key);
                nodeType = null;
                foreach (var param in padGroup)
                {
                    var el = Internal.Pad.Create(bounds: new Rectangle2((Point2)param.Position.Value, Size2.Empty),
                        slotId: (SlotId)nodeSlot.Identity);
                    // The slot's type annotation comes from the first pad in the group that has a
                    // type reference; if none has one, the slot stays unannotated.
                    if (nodeType == null)
                        nodeType = param.TypeReference.Value.ToNewTypeRef();
                    Register(param, el);
                    yield return el;
                }
                if (nodeType != null)
                    nodeSlot = nodeSlot.WithTypeAnnotation(nodeType);
                slotIds.Add(padGroup.Key, (SlotId)nodeSlot.Identity);
                yield return nodeSlot;
            }

            foreach (var node in body.NodeApplications)
            {
                if (node is VLProcessApplication process)
                {
                    // Process applications are converted whatever singleLayer is. aht drops
                    // earlier registrations of their pins, so converting the same node again for
                    // another layer does not throw.
                    var inputs = ImmutableArray.ToImmutableArray<VL.Model.Internal.Element>(node.InAndOutputs.Select(this.aht));
                    var nodeRef = node.Reference.Value.ToNewNoderef();
                    var el = Internal.Node47.Create(kind: nodeRef, children: inputs, bounds: new Rectangle2((Point2)node.Position.Value, Size2.Empty));
                    var fragments = new List<NodeFragment>();
                    foreach (var fragment in process.Fragments)
                    {
                        // Only fragments on the requested layer are kept, and each kept fragment
                        // that has a layer joins that layer's participant list.
                        if (singleLayer != null && GetLayer(fragment) != singleLayer)
                            continue;
                        var nv = VL.Lang.UserInputParsing.GetNameAndVersion(fragment.Name, fragment.VersionProperty.Value);
                        var f = NodeFragment.Create(nv);
                        fragments.Add(f);
                        var layer = GetLayer(fragment);
                        if (layer != null)
                            PutOnMoment(f.Identity, layer, elementsPerVLLayer);
                    }
                    el = el.WithFragments(fragments);
                    yield return el;
                }
                else
                {
                    var op = node as VLOperationApplication;

                    if (singleLayer != null && GetLayer(op) != singleLayer)
                        continue;

                    // An Outbox operation becomes an invisible parameter pad, and its first input
                    // and first output both map to that pad, so links through it end on the pad.
                    if (op.Name == "Outbox")
                    {
                        // Results in an invisible output
                        var outbox = Internal.Pad.Create(bounds: new Rectangle2((Point2)op.Position.Value, Size2.Empty), isParameter: true, isOutbox: true);
                        yield return outbox;
                        Register(op.Inputs[0], outbox);
                        Register(op.Outputs[0], outbox);
                        continue;
                    }

                    // Operation pins are created with ahu, which registers without removing
                    // anything first, so each operation pin can be converted only once.
                    var inputs = ImmutableArray.ToImmutableArray<Element>(node.InAndOutputs.Select(this.ahu));
                    var nodeRef = node.Reference.Value.ToNewNoderef();
                    var element = Internal.Node47.Create(kind: nodeRef, children: inputs, bounds: new Rectangle2((Point2)op.Position.Value, Size2.Empty));
                    // The operation joins its resolved layer's participant list; that layer must
                    // be one of this body's layers.
                    PutOnMoment(element.Identity, GetLayer(op), elementsPerVLLayer);
                    yield return element;
                }
            }

            foreach (var region in body.Regions)
            {
                if (singleLayer != null && GetLayer(region) != singleLayer)
                    continue;

                NodeReference reference = null;
                switch (region.Kind)
                {
                    case VLRegionKind.IfElse:
                        reference = NodeReference.IfRegionRef;
                        break;
                    case VLRegionKind.Abstraction:
                        reference = NodeReference.DelegateRegionRef;
                        break;
                    case VLRegionKind.ForLoop:
                        reference = NodeReference.ForLoopRegionRef;
                        break;
                    case VLRegionKind.ForEachLoop:
                        reference = NodeReference.ForEachRegionRef;
                        break;
                    case VLRegionKind.HigherOrder:
                        // A HigherOrderRegion choice is added to the old higher-order node
                        // reference before it is converted to the new node reference.
                        var regionRef = region.HigherOrderNodeReference.Value;
                        regionRef.AddChoice(new Choice(ChoiceKind.HigherOrderRegion, (NameAndVersion)ChoiceKind.HigherOrderRegion.ToString(), false));
                        reference = new NodeReference(regionRef.ToNewNoderef());
                        break;
                }

                // IfElse and loop regions get zero size; Abstraction and HigherOrder regions keep
                // the old region size.
                bool isOperation = region.Kind == VLRegionKind.IfElse || region.Kind == VLRegionKind.ForLoop || region.Kind == VLRegionKind.ForEachLoop;
                var regionCategory = isOperation ?
                     new SizeF(0, 0) :
                     region.Size.Value;

                // The hidden __Input__ and __Output__ pins are skipped; every other region pin
                // becomes a pin or control point registered in dataHubMap.
                Internal.Node47 element = Internal.Node47.Create(
                    kind: reference,
                    children: ImmutableArray.ToImmutableArray<Element>(region.InAndOutputs.Where(p => p.Name != "__Input__" && p.Name != "__Output__").Select(p => CreatePinOrControlPoint(p, region, additionalLinks))),
                    bounds: new Rectangle2((Point2)region.Position.Value, (Size2)regionCategory));

                switch (region.Kind)
                {
                    case VLRegionKind.IfElse:
                        {
                            // Adapt control points a little bit
                            foreach (var unit in element.Children.OfType<Internal.ControlPoint>().Where(c => c.Alignment == Alignment.Top))
                            {
                                // Each Top control point is linked forward to the Bottom control
                                // point of the same name, pairing an input default with the output
                                // that has the same inner name.
                                var linked = element.Children.OfType<Internal.ControlPoint>().FirstOrDefault(c => c.Alignment == Alignment.Bottom && c.Name == unit.Name);
                                if (linked != null)
                                    additionalLinks.Add(Internal.Link.Create(ImmutableArray.Create(unit.Identity, linked.Identity), isForward: true));
                            }
                            foreach (var layer in region.Body.Layers)
                            {
                                // One patch is made per layer of the IfElse body; the layer named
                                // True becomes the Then patch and the others keep their layer's
                                // name.
                                var regionPatch = Internal.Patch38.Create(
                                    isOperation: !isClosed,
                                    children: PullElements(region.Body, layer, region.Kind, scope, isClosed, null, additionalLinks).ToImmutableArray<Element>(),
                                    nameAndVersion: layer.Name == "True" ? NameAndVersion.Then : (NameAndVersion)layer.NameAndVersion);
                                element = element.AddChild(regionPatch);
                            }
                            break;
                        }
                    case VLRegionKind.Abstraction:
                    case VLRegionKind.HigherOrder:
                        {
                            foreach (var layer in region.Body.Layers)
                            {
                                // Each Abstraction or HigherOrder layer gets a subpatch with pin
                                // and control point pairs for its pads, followed by the layer's
                                // elements.
                                var patch = CreateSubpatch(region.Body, isClosed, layer, extraCPs: true, additionalLinks: additionalLinks);
                                patch = patch.AddChildren(PullElements(region.Body, layer, region.Kind, scope, isClosed, null, additionalLinks));
                                element = element.AddChild(patch);
                            }
                            break;
                        }
                    case VLRegionKind.ForLoop:
                    case VLRegionKind.ForEachLoop:
                        {
                            // Adapt accumulators
                            foreach (var unit in region.Inputs.Where(p => p.IsAccumulator))
                            {
                                // An accumulator must have exactly two control points with its
                                // name, the input one and the output one. They are linked forward,
                                // and any other count throws.
                                var indianFriend = element.Children.OfType<Internal.ControlPoint>().Where(cp => cp.Name == unit.Name).ToArray();
                                if (indianFriend.Length == 2)
                                    additionalLinks.Add(Internal.Link.Create(ImmutableArray.Create(indianFriend[0].Identity, indianFriend[1].Identity), isForward: true));
                                else
                                    throw new Exception($"Loop {region} has dangling accumulator pins.");
                            }
                            // A loop gets a single patch holding all layers of its body, because
                            // singleLayer is null here; the nested PullElements call then builds
                            // the per-layer subpatches inside it.
                            var regionPatch = Internal.Patch38.Create(
                                children: PullElements(region.Body, null, region.Kind, scope, isClosed, null, additionalLinks).ToImmutableArray<Element>());
                            element = element.AddChild(regionPatch);
                            // A Break output pin is added only when the old region had one.
                            if (region.Outputs.Any(p => p.Name == "Break"))
                                element = element.AddChild(Internal.Pin.Create(name: "Break", kind: ElementKind.Output));
                            break;
                        }
                    default:
                        // Regions of any other kind throw NotSupportedException.
                        throw new NotSupportedException();
                }

                // Only regions whose node reference counts as an atomic app join their layer's
                // participant list.
                if (element.NodeReference.IsAnyAtomicApp)
                    PutOnMoment(element.Identity, GetLayer(region), elementsPerVLLayer);

                yield return element;
            }

            if (singleLayer == null)
            {
                // Links crossing layers get an implicit pad in between
                foreach (var link in body.Links)
                {
                    // A link gets an implicit pad when both ends have a layer and the source layer
                    // is neither the sink's layer nor the layer of any region enclosing the sink's
                    // layer. Links within one layer, or from an outer layer into a region on that
                    // layer, stay direct.
                    var sourceLayer = GetLayer((IVLLayerable)link.Source);
                    if (sourceLayer == null)
                        continue;
                    var sinkLayer = GetLayer((IVLLayerable)link.Sink);
                    if (sinkLayer == null || GetLayerSpine(sinkLayer).Contains(sourceLayer))
                        continue;

                    // The pad sits 30 above the sink's guessed position; for example a sink at
                    // (200, 300) puts it at (200, 270).
                    var implicitPad = Internal.Pad.Create(bounds: new Rectangle2(GuessPosition(link.Sink) - new Point2(0, 30), Size2.Empty));
                    crossLinks.Add(link, implicitPad);
                    yield return implicitPad;
                }

                // Layer order and fragment flags depend on whether an Update layer exists and
                // whether the containing patch declares interfaces.
                var hasUpdate = body.Layers.Any(l => (NameAndVersion)l.Name == NameAndVersion.Update);
                var hasInterfaces = body.ContainingPatch?.Interfaces.Any() == true;
                var orderedLayers = body.Layers.Select(l =>
                {
                    var yPos = GetYPosOfOp(l, body);
                    var isFragment = false;
                    // In a datatype patch, Create and Update layers are always fragments. Any
                    // other layer is a fragment only when there is neither an Update layer nor an
                    // interface, and the layer has pads to give it a position.
                    if (isDataTypePatch)
                    {
                        if ((NameAndVersion)l.Name == NameAndVersion.Create)
                            isFragment = true;
                        else if ((NameAndVersion)l.Name == NameAndVersion.Update)
                            isFragment = true;
                        else if (!hasUpdate && !hasInterfaces)
                            isFragment = yPos.HasValue;
                    }

                    // Create sorts first and Destroy last, and every other layer sorts by the
                    // average y of its pads, or 0 when it has none; for example pads at y 100 and
                    // 300 give order 200.
                    float order;
                    if ((NameAndVersion)l.Name == NameAndVersion.Create)
                        order = float.MinValue;
                    else if ((NameAndVersion)l.Name == NameAndVersion.Destroy)
                        order = float.MaxValue;
                    else
                        order = yPos ?? 0f;

                    return new { Layer = l, IsFragment = isFragment, Order = order };
                }).OrderBy(x => x.Order);

                foreach (var entry in orderedLayers)
                {
                    var layer = entry.Layer;
                    var layerElements = elementsPerVLLayer[layer];
                    // A patch body's layer subpatch gets its pads through CreateSubpatch, with
                    // extra control points only for datatypes; a region body's layer gets an empty
                    // patch named after the layer.
                    var subPatch = hasCreate
                        ? CreateSubpatch(body, isClosed, layer, isDataTypePatch, additionalLinks)
                        : Internal.Patch38.Create(nameAndVersion: (NameAndVersion)layer.NameAndVersion, isOperation: !isClosed);
                    subPatch = subPatch.WithIsFragment(entry.IsFragment);

                    // Loop bodies provide their implicit pins: Index on every layer, and Break and
                    // Keep only on the Update layer.
                    if (regionKind == VLRegionKind.ForEachLoop || regionKind == VLRegionKind.ForLoop)
                    {
                        // Each pin sits at its existing iteration, alive or break pad. Without
                        // such a pad it is offset from the region's position: +50 in x for Index
                        // and Keep, +100 for Break.
                        var iterationPad = layer.ContainingBody.IterationPads.FirstOrDefault();
                        var iterationPosition = iterationPad != null
                            ? iterationPad.Position.Value
                            : DrawingExtensions.Plus(layer.ContainingBody.ContainingRegion.Position.Value, new PointF(50f, 0f));

                        var loopPins = new List<Internal.Pin>
                        {
                            Internal.Pin.Create(name: "Index", kind: ElementKind.Input, bounds: new Rectangle2((int)iterationPosition.X, (int)iterationPosition.Y, 0, 0))
                        };

                        if ((NameAndVersion)layer.NameAndVersion == NameAndVersion.Update)
                        {
                            var alivePad = layer.ContainingBody.AlivePads.FirstOrDefault();
                            var alivePosition = alivePad != null
                                ? alivePad.Position.Value
                                : DrawingExtensions.Plus(layer.ContainingBody.ContainingRegion.Position.Value, new PointF(50f, 0f));
                            var breakPad = layer.ContainingBody.BreakPads.FirstOrDefault();
                            var breakPosition = breakPad != null
                                ? breakPad.Position.Value
                                : DrawingExtensions.Plus(layer.ContainingBody.ContainingRegion.Position.Value, new PointF(100f, 0f));

                            loopPins.Add(Internal.Pin.Create(name: "Break", kind: ElementKind.Output, bounds: new Rectangle2((int)breakPosition.X, (int)breakPosition.Y, 0, 0)));
                            loopPins.Add(Internal.Pin.Create(name: "Keep", kind: ElementKind.Output, bounds: new Rectangle2((int)alivePosition.X, (int)alivePosition.Y, 0, 0)));
                        }

                        // Only the special loop pads attach a pin. A Break or Alive pad on a layer
                        // other than Update finds no pin and Single throws, and an unknown pad
                        // type also throws.
                        foreach (var pad in FetchPadsOnLayer(body, layer))
                        {
                            switch (pad.PadType)
                            {
                                case VLPadType.Default:
                                case VLPadType.Accumulator:
                                case VLPadType.Field:
                                    break;
                                case VLPadType.Iteration:
                                    {
                                        var indexPin = loopPins.Single(p => p.Name == "Index");
                                        subPatch = subPatch.AddChildren(new Element[] { indexPin });
                                        Register(pad, indexPin);
                                        break;
                                    }
                                case VLPadType.Alive:
                                    {
                                        var keepPin = loopPins.Single(p => p.Name == "Keep");
                                        subPatch = subPatch.AddChildren(new Element[] { keepPin });
                                        Register(pad, keepPin);
                                        break;
                                    }
                                case VLPadType.Break:
                                    {
                                        var breakPin = loopPins.Single(p => p.Name == "Break");
                                        subPatch = subPatch.AddChildren(new Element[] { breakPin });
                                        Register(pad, breakPin);
                                        break;
                                    }
                                default:
                                    throw new NotSupportedException();
                            }
                        }
                    }

                    // Adds the identities of the operations, fragments and atomic regions recorded
                    // for this layer.
                    subPatch = subPatch.AddParticipatingElements(layerElements);
                    subPatches.Add(layer, subPatch);
                }
            }

            // In loop bodies, accumulator pads mapped to a control point with default alignment
            // are emitted here. These are the feedback control points from
            // CreatePinOrControlPoint, which are not children of the region node. Every
            // accumulator pad is expected to be registered by this point.
            if (body.ContainingRegion.IsLoopRegion())
            {
                foreach (var acc in body.GetPads(VLPadType.Accumulator))
                {
                    dataHubMap.TryGetValue(acc, out var replacement);
                    if (replacement.DataHub is Internal.ControlPoint cp && cp.Alignment == default(Alignment))
                        yield return cp;
                }
            }

            // Emits the control point of each pin and control point pair that CreateSubpatch
            // built, since CreateSubpatch added only the pin.
            foreach (var unit in body.RegularInlets.Concat(body.RegularOutlets))
            {
                if (singleLayer != null && GetLayer(unit) != singleLayer)
                    continue;

                dataHubMap.TryGetValue(unit, out var replacement);
                if (replacement?.Pin != null)
                    yield return replacement.DataHub;
            }

            // Now that we know all data hubs let's create our links
            if (addlinks)
            {
                // Used only on the datatype path. Links go to additionalLinks so the caller can
                // place them beside the type's children, while bend control points are yielded
                // with the elements. This runs before the subpatches are yielded because it
                // updates their participant lists in subPatches.
                var subLinks = PullLinksAndControlPoints(body, null, subPatches);
                foreach (var link in subLinks)
                {
                    if (link is Internal.Link)
                        additionalLinks.Add(link as Internal.Link);
                    else
                        yield return link;
                }
            }

            // Pull subpatches
            foreach (var sp in subPatches)
            {
                // Subpatches come last so that they include every participant and link identity
                // recorded above.
                yield return sp.Value;
            }
        }

        /// <summary>
        /// Yields the layer, then the layer of the region whose body holds it, and so on outward
        /// until it reaches a body that is not inside a region.
        /// </summary>
        IEnumerable<VLLayer> GetLayerSpine(VLLayer layer)
        {
            var currentLayer = layer;
            while (currentLayer != null)
            {
                yield return currentLayer;
                currentLayer = GetLayer(currentLayer.ContainingBody);
            }
        }

        IEnumerable<float> GetYPositionsOfPads(VLLayer layer, VLBody body)
        {
            foreach (var child in body.ChildPads)
            {
                // Matches pads by the name of their layer property against the layer's name and
                // version, not through layerAssignments.
                if (child.LayerProperty?.Value?.Name == (NameAndVersion)layer.NameAndVersion)
                {
                    yield return child.Position.Value.Y;
                }
            }
        }

        float? GetYPosOfOp(VLLayer layer, VLBody body)
        {
            // Memoize lets Any and Average share one enumeration; the result is null when the
            // layer has no matching pads.
            var yPos = GetYPositionsOfPads(layer, body).Memoize();
            if (yPos.Any())
                return yPos.Average();
            return default;
        }

        /// <summary>
        /// Links whose source and sink both have a mapped replacement become new links. Bend points become
        /// control points offset from the guessed source position, and links crossing layers are
        /// split at their implicit pad.
        /// </summary>
        IEnumerable<VL.Model.Internal.Element> PullLinksAndControlPoints(VLBody body, VLLayer layer, Dictionary<VLLayer, Internal.Patch38> subPatches = null)
        {
            // layer filters links by their source only; with layer null, every link of the body is
            // considered.
            foreach (var l in body.Links)
            {
                var sourceLayer = GetLayer((IVLLayerable)l.Source);
                var sinkLayer = GetLayer((IVLLayerable)l.Sink);

                if (layer == null || sourceLayer == layer)
                {
                    dataHubMap.TryGetValue(l.Source, out var source);
                    dataHubMap.TryGetValue(l.Sink, out var sink);
                    // Both ends are read below, so a link is converted only when both ends are
                    // mapped.
                    if (source != null && sink != null)
                    {
                        // The id list is the source, then any bend control points, then either the
                        // implicit pad or the sink.
                        var dataHubIds = ImmutableArray.CreateBuilder<uint>();
                        dataHubIds.Add(source.DataHub.Identity);
                        if (l.Segments != null)
                        {
                            // Segment points are offsets from the guessed source position; for
                            // example a source at (100, 50) and a segment (20, 40) give a control
                            // point at (120, 90).
                            var position = GuessPosition(l.Source);
                            var segments = l.Segments.Value.Select(p =>
                                Internal.ControlPoint.Create(new Rectangle2(position + (Point2)p, Size2.Empty))).ToArray();
                            foreach (var scp in segments)
                            {
                                yield return scp;
                            }
                            dataHubIds.AddRange(from p in segments
                                                select p.Identity);
                        }
                        Internal.Pad implicitPad;
                        if (crossLinks.TryGetValue(l, out implicitPad))
                        {
                            dataHubIds.Add(implicitPad.Identity);
                            var sourceLink = Internal.Link.Create(dataHubIds.ToImmutable());

                            // Each half joins its own layer's subpatch as a participant, but only
                            // when subPatches was supplied and that end's replacement is a Pad.
                            if (subPatches != null)
                            {
                                subPatches.TryGetValue(sourceLayer, out var pSourceLayer);
                                if (pSourceLayer != null && source.DataHub is Internal.Pad)
                                {
                                    subPatches[sourceLayer] = pSourceLayer.AddParticipatingElement(sourceLink.Identity);
                                }
                            }

                            yield return sourceLink;

                            // The builder is reused for the second half, which starts at the
                            // implicit pad.
                            dataHubIds.Clear();
                            dataHubIds.Add(implicitPad.Identity);
                            dataHubIds.Add(sink.DataHub.Identity);
                            var sinkLink = Internal.Link.Create(dataHubIds.ToImmutable());

                            if (subPatches != null)
                            {
                                subPatches.TryGetValue(sinkLayer, out var pSinkLayer);
                                if (pSinkLayer != null && sink.DataHub is Internal.Pad)
                                {
                                    subPatches[sinkLayer] = pSinkLayer.AddParticipatingElement(sinkLink.Identity);
                                }
                            }

                            yield return sinkLink;
                        }
                        else
                        {
                            dataHubIds.Add(sink.DataHub.Identity);
                            var sinkLink = Internal.Link.Create(dataHubIds.ToImmutable());

                            // A direct link joins the source layer's subpatch when the source
                            // replacement is a Pad.
                            if (subPatches != null)
                            {
                                subPatches.TryGetValue(sourceLayer, out var pSourceLayer);
                                subPatches.TryGetValue(sourceLayer, out var pSinkLayer);
                                if (pSourceLayer != null && pSourceLayer == pSinkLayer && source.DataHub is Internal.Pad)
                                {
                                    subPatches[sourceLayer] = pSourceLayer.AddParticipatingElement(sinkLink.Identity);
                                }
                            }

                            yield return sinkLink;
                        }
                    }
                }
            }

            foreach (var r in body.Regions)
            {
                if (layer == null || GetLayer(r) == layer)
                {
                    // Region bodies on the requested layer are searched too, with no layer filter
                    // and the same subPatches.
                    var subLinks = PullLinksAndControlPoints(r.Body, null, subPatches);
                    foreach (var link in subLinks)
                    {
                        yield return link;
                    }
                }
            }
        }

        /// <summary>
        /// Marks everything reachable from a body's roots, following links in both directions and
        /// into regions and process applications, and clears the layer of every layerable element
        /// it did not reach.
        /// </summary>
        class IsolatedSubgraphFinder : VLTraverser
        {
            readonly FromDoc0 FConverter;

            public IsolatedSubgraphFinder(FromDoc0 converter)
            {
                FConverter = converter;
                TraverseDownstream = true;
                TraverseUpstream = true;
                TraverseIntoRegions = true;
                TraverseProcessApplications = true;
            }

            /// <summary>
            /// Roots are the regular inlets and outlets, every process application, and the
            /// operations, fragments, regions and child pads that already have a layer.
            /// </summary>
            public override bool TraverseChildren(VLBody body)
            {
                var operations = body.ChildNodes.OfType<VLOperationApplication>();
                var processes = body.ChildNodes.OfType<VLProcessApplication>().ToList();

                // Other roots
                var fragments = processes.SelectMany(p => p.Fragments);
                var roots = body.RegularInlets.Concat<VLCodeElement>(body.RegularOutlets)
                    .Concat(operations.Where(o => FConverter.GetLayer(o) != null))
                    .Concat(fragments.Where(f => FConverter.GetLayer(f) != null))
                    .Concat(processes)
                    .Concat(body.Regions.Where(r => FConverter.GetLayer(r) != null))
                    .Concat(body.ChildPads.Where(p => FConverter.GetLayer(p) != null));

                Traverse(roots);
                // Clearing stores null in layerAssignments, and GetLayer then returns that null
                // instead of reading the layer property again. Unless later propagation reaches
                // such an element, it keeps null, because the final default step of
                // PropagateLayers skips keys that already exist.
                RemoveIsolatedSubgraphs(body);

                // Then repeats the search for nested region bodies.
                return Traverse(body.Regions);
            }

            /// <summary>
            /// Only the Create fragment of a process is followed; a process without one returns
            /// true.
            /// </summary>
            public override bool TraverseChildren(VLProcessApplication process)
            {
                var layer = process.Fragments.FirstOrDefault(f => f.Name == "Create");
                return layer == null || Traverse(layer);
            }

            void RemoveIsolatedSubgraphs(VL.Lang.Model.VLBody body)
            {
                // Remove all subgraphs which aren't attached to the active layer - either by layer assignment or transitively
                foreach (var element in body.AllCodeElements.Where(e => !TraversedElements.Contains(e)).OfType<IVLLayerable>())
                {
                    FConverter.SetLayer(element, null);
                }
            }
        }

        /// <summary>
        /// Checks, in debug builds only since Debug.Assert is conditional, that each region,
        /// operation and pad with a resolved layer uses a layer of its own containing body.
        /// </summary>
        class LayerPropagationVerifier : VLTraverser
        {
            readonly FromDoc0 FConverter;

            public LayerPropagationVerifier(FromDoc0 converter)
            {
                FConverter = converter;
                TraverseIntoRegions = true;
                TraverseProcessApplications = true;
            }

            public override bool TraverseChildren(VLRegion region)
            {
                var layer = FConverter.GetLayer(region);
                if (layer != null)
                {
                    Debug.Assert(region.ContainingBody.Layers.Contains(layer), "Region not on layer");
                }
                return base.TraverseChildren(region);
            }

            public override bool TraverseChildren(VLOperationApplication operation)
            {
                var layer = FConverter.GetLayer(operation);
                if (layer != null)
                {
                    Debug.Assert(operation.ContainingBody.Layers.Contains(layer), "Operation not on layer");
                }
                return base.TraverseChildren(operation);
            }

            public override bool TraverseChildren(VLPad pad)
            {
                var layer = FConverter.GetLayer(pad);
                if (layer != null)
                {
                    Debug.Assert(pad.ContainingBody.Layers.Contains(layer), "Pad not on layer");
                }
                return base.TraverseChildren(pad);
            }
        }

        class LayerPropagator : VLTraverser
        {
            readonly FromDoc0 FConverter;

            /// <summary>
            /// The layer currently being propagated; newly reached elements without a layer receive
            /// it.
            /// </summary>
            VLLayer FLayer;

            public LayerPropagator(FromDoc0 converter)
            {
                FConverter = converter;
                TraverseIntoRegions = false;
            }

            /// <summary>
            /// An unassigned pad takes FLayer. Traversal continues past a pad only when it ends up
            /// on FLayer, so propagation stops at elements already on another layer.
            /// </summary>
            public override bool TraverseChildren(VLPad pad)
            {
                if (FConverter.GetLayer(pad) == null)
                {
                    FConverter.SetLayer(pad, FLayer);
                }
                return FConverter.GetLayer(pad) == FLayer && base.TraverseChildren(pad);
            }

            /// <summary>
            /// Constants take FLayer when unassigned, but traversal always continues past them,
            /// even when they are already on another layer.
            /// </summary>
            public override bool TraverseChildren(VLConstant constant)
            {
                if (FConverter.GetLayer(constant) == null)
                {
                    FConverter.SetLayer(constant, FLayer);
                }
                return base.TraverseChildren(constant);
            }

            public override bool TraverseChildren(VLOperationApplication operation)
            {
                if (FConverter.GetLayer(operation) == null)
                {
                    FConverter.SetLayer(operation, FLayer);
                }
                return FConverter.GetLayer(operation) == FLayer && base.TraverseChildren(operation);
            }

            public override bool TraverseChildren(VLFragment fragment)
            {
                if (FConverter.GetLayer(fragment) == null)
                {
                    FConverter.SetLayer(fragment, FLayer);
                }
                return FConverter.GetLayer(fragment) == FLayer && base.TraverseChildren(fragment);
            }

            public override bool TraverseChildren(VLProcessApplication process)
            {
                return base.TraverseChildren(process);
            }

            /// <summary>
            /// Region traversal may switch FLayer and restores it in finally, so a region does not
            /// change the layer given to elements visited after it.
            /// </summary>
            public override bool TraverseChildren(VLRegion region)
            {
                var previousLayer = FLayer;
                try
                {
                    // When region boundaries count and FLayer is not a layer of the body holding
                    // the region, the region's own layer is used instead, which may be null.
                    if (!IgnoreLinksAcrossRegionBoundaries && !region.ContainingBody.Layers.Contains(FLayer))
                    {
                        FLayer = FConverter.GetLayer(region);
                    }

                    // With no layer to propagate, the region is not entered and traversal stops
                    // there.
                    if (FLayer != null)
                    {
                        if (FConverter.GetLayer(region) == null)
                        {
                            FConverter.SetLayer(region, FLayer);
                        }
                        return FConverter.GetLayer(region) == FLayer && base.TraverseChildren(region);
                    }
                    else
                    {
                        return false;
                    }
                }
                finally
                {
                    FLayer = previousLayer;
                }
            }

            public void PropagateLayer(IEnumerable<IVLLayerable> roots)
            {
                foreach (var root in roots)
                {
                    PropagateLayer(root);
                }
            }

            /// <summary>
            /// Each root starts from its own layer, and the dynamic cast selects the
            /// TraverseChildren overload matching the root's runtime type.
            /// </summary>
            public void PropagateLayer(IVLLayerable layerable)
            {
                FLayer = FConverter.GetLayer(layerable);
                TraverseChildren((dynamic)layerable);
            }
        }

        /// <summary>
        /// Runs IsolatedSubgraphFinder on the body, which recurses into region bodies itself.
        /// </summary>
        void RemoveIsolatedSubgraphs(VLBody body)
        {
            var visitor = new IsolatedSubgraphFinder(this);
            visitor.Traverse(body);
        }

        void VerifyLayers(VLBody body)
        {
            // A body without layers has nothing to check.
            if (body.Layers.IsEmpty())
            {
                return;
            }
            var visitor = new LayerPropagationVerifier(this);
            visitor.Traverse(body);
        }

        /// <summary>
        /// Fills in layers for the body's operations, fragments, regions and child pads in stages,
        /// each seeded by what the previous stages assigned, then recurses into region bodies.
        /// </summary>
        void PropagateLayers(VLBody body)
        {
            // The default layer is Update if present, else the first layer not named Create, else
            // the first layer, or null for a body without layers.
            var defaultLayer = body.Layers.FirstOrDefault(l => l.Name == "Update") ?? body.Layers.FirstOrDefault(l => l.Name != "Create") ?? body.Layers.FirstOrDefault();

            var propagator = new LayerPropagator(this);
            // The early stages do not follow links across region boundaries; only the final
            // bidirectional pass does.
            propagator.IgnoreLinksAcrossRegionBoundaries = true;

            var fragments = body.NodeApplications.OfType<VLProcessApplication>().SelectMany(p => p.Fragments);

            var nodes = body.NodeApplications.OfType<VLOperationApplication>()
                        .Concat<IVLLayerable>(fragments)
                        .Concat<IVLLayerable>(body.Regions)
                        .Concat(body.ChildPads).ToArray();
            // Snapshot of the elements that had a layer before any propagation in this call; the
            // upstream and downstream passes start from it.
            var notNull = nodes.Where(p => GetLayer(p) != null).ToArray();

            // Start with the Create operation
            var createLayer = body.Layers.FirstOrDefault(l => l.Name == "Create");
            // Create fragments of process applications go on the Create layer, and everything
            // upstream of Create elements is pulled onto it first, so those elements are claimed
            // before other layers propagate.
            if (createLayer != null)
            {
                foreach (var process in fragments.Where(p => p.Name == "Create"))
                {
                    SetLayer(process, createLayer);
                }
                propagator.TraverseUpstream = true;
                propagator.PropagateLayer(nodes.Where(l => GetLayer(l) == createLayer));
            }

            // Terminals which are disconnected
            foreach (var p in body.Inlets.Concat(body.Outlets).Where(p => GetLayer(p) == null && p.PadType != VLPadType.Field))
            {
                // Inlets and outlets that are not fields and still lack a layer go on the default
                // layer.
                SetLayer(p, defaultLayer);
            }

            // Move upstream to determine layer of constants and parameters
            propagator.TraverseUpstream = true;
            propagator.PropagateLayer(notNull);

            // Move downstream to determine the layer of outlets
            var targetedNodes = notNull;
            propagator.TraverseUpstream = false;
            propagator.TraverseDownstream = true;
            propagator.PropagateLayer(targetedNodes);

            // Terminal sinks
            var sinks = body.GetSinksOrSideEffects().OfType<IVLLayerable>().Where(l => GetLayer(l) == null).ToArray();

            // Sinks and side-effecting elements still without a layer go on the default layer and
            // then seed an upstream-only pass.
            foreach (var s in sinks)
            {
                SetLayer(s, defaultLayer);
            }

            // Terminal source without path to create layer
            propagator.TraverseUpstream = true;
            propagator.TraverseDownstream = false;
            propagator.PropagateLayer(sinks);

            // Now move into both directions and propagate further as much as possible
            propagator.TraverseUpstream = true;
            propagator.TraverseDownstream = true;
            // From here the propagation also crosses region boundaries.
            propagator.IgnoreLinksAcrossRegionBoundaries = false;
            propagator.PropagateLayer(nodes.Where(l => GetLayer(l) != null));

            // All remaining missing layer assignments
            foreach (var n in nodes.Where(l => !layerAssignments.ContainsKey(l)))
            {
                // Elements with no entry at all get the default layer; elements cleared to null by
                // IsolatedSubgraphFinder have an entry and keep null.
                SetLayer(n, defaultLayer);
            }

            // Repeat for all subregions
            foreach (var region in body.Regions)
            {
                // Each region body goes through the same stages after its enclosing body has been
                // assigned.
                PropagateLayers(region.Body);
            }
        }

        /// <summary>
        /// Get layer of body. If body is of region, return layer of region, otherwise null
        /// </summary>
        VLLayer GetLayer(VLBody body)
        {
            if (body.ContainingRegion != null)
                return GetLayer(body.ContainingRegion);
            return null;
        }

        /// <summary>
        /// Resolution order is the cached assignment (which may be null), then the layer named by
        /// the element's layer property in its containing body, then for a pin the layer of the
        /// element its node reports for that pin. Only non-null results are cached here.
        /// </summary>
        VLLayer GetLayer(IVLLayerable layerable)
        {
            if (layerAssignments.TryGetValue(layerable, out var layer))
                return layer;

            layer = layerable.GetContainingBody().GetLayer(layerable.LayerProperty?.Value);
            if (layer == null)
            {
                if (layerable is VLPin pin)
                {
                    var wanted = pin.Node.GetLayeredElement(pin);
                    layer = GetLayer(wanted);
                }
            }

            if (layer != null)
            {
                layerAssignments.Add(layerable, layer);
            }

            return layer;
        }

        /// <summary>
        /// Overwrites any earlier assignment, including with null.
        /// </summary>
        void SetLayer(IVLLayerable layerable, VLLayer layer)
        {
            layerAssignments[layerable] = layer;
        }
        /// <summary>
        /// Layer assignments for every body this instance has seen, filled lazily by GetLayer and
        /// explicitly by SetLayer.
        /// </summary>
        readonly Dictionary<IVLLayerable, VLLayer> layerAssignments = new Dictionary<IVLLayerable, VLLayer>();

        /// <summary>
        /// On first use, loads the VL.Forms assembly located by AssemblyLoader and caches the named
        /// enum type from it; used to deserialize SliderDirection settings of constants.
        /// </summary>
        public System.Type SliderDirectionEnumType
        {
            get
            {
                return InterlockedHelper.CacheNoLock(ref FSliderDirectionEnumType, () =>
                {
                    return Assembly.LoadFrom(
                        AssemblyLoader.FindAssemblyFile("VL.Forms")
                        ).GetType("VL.HDE.PatchEditor.Editors.SliderDirectionEnum");
                });
            }
        }

        private System.Type FSliderDirectionEnumType;

        /// <summary>
        /// Same lazy reflection lookup as above, for the enum used to deserialize ButtonMode
        /// settings.
        /// </summary>
        public System.Type ButtonModeEnumType
        {
            get
            {
                return InterlockedHelper.CacheNoLock(ref FButtonModeEnumType, () => Assembly.LoadFrom(
                        AssemblyLoader.FindAssemblyFile("VL.Forms")
                        ).GetType("VL.HDE.PatchEditor.Editors.ButtonModeEnum"));
            }
        }

        private System.Type FButtonModeEnumType;
        #endregion


        /// <summary>
        /// Pin factory for process applications: it removes any earlier mapping for the pin before
        /// CreatePin registers it again, since Register uses Dictionary.Add.
        /// </summary>
        Element aht(VL.Lang.Model.VLPin p)
        {
            dataHubMap.Remove(p);
            var elem = CreatePin(p);
            return elem;
        }

        /// <summary>
        /// Pin factory for operation applications; CreatePin's Register throws if the pin is
        /// already mapped.
        /// </summary>
        Element ahu(VL.Lang.Model.VLPin p)
        {
            var elem = CreatePin(p);
            return elem;
        }
    }
}
