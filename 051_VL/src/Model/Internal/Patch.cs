/*
 * Patch reads and writes its own properties through the object reader and writer. It also builds
 * new patch trees from existing IPatch templates and fills a fresh master patch with default
 * members. On the template path, Create visits each template and recurses into its sub patches,
 * calling CreatePins for inputs and outputs. All of these calls share one position cursor, one
 * link list and one proxy list passed by reference. The patch is immutable, so every step
 * reassigns the patch it was given to the new instance returned.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using ImmutableObjectGraph;
using VL.AppServices.CompilerServices.CustomRegion;
using VL.Core;
using VL.Lang.Symbols;
using VL.Model.Serialization;
#pragma warning disable 1591

namespace VL.Model.Internal
{
    using ImmutableObjectGraph;
    internal partial class Patch : NodeOrPatch, IPatch
    {
        /// <summary>
        /// The file stores the inverse of SortPinsByX under this key. The constructor negates what
        /// it reads and WriteTo negates what it writes. So ManuallySortedPins true in the file
        /// gives sortPinsByX false, a missing entry reads as false and gives true, and the default
        /// true is written as false, the writer's given default.
        /// </summary>
        private const string ManuallySortedPins_InvertedBoolToReduceSpamInFile = "ManuallySortedPins";

        private static Patch FDummy;

        /// <summary>
        /// Built on first access and kept in FDummy; apart from the defaults it carries only a
        /// fixed name with a null version.
        /// </summary>
        public static Patch Dummy => InterlockedHelper.CacheNoLock(ref FDummy, () => Create(name: new NameAndVersion("___DUMMY___", (string)null)));

        public static Patch Create(ImmutableArray<Element> children)
        {
            return Create(children: new Optional<ImmutableArray<Element>>(children));
        }

        /// <summary>
        /// Inherited properties are read by the base constructor first, then each Patch property
        /// with its fallback when absent; participating ids go into a hash set, so an id repeated
        /// in the file is kept once.
        /// </summary>
        public Patch(ObjectReader reader)
            : base(reader)
        {
            name = reader.ReadProperty("Name", default(NameAndVersion), null);
            participatingElements = SerializationExtensions.ReadIdPropertyRange(reader, "ParticipatingElements").ToImmutableHashSet();
            isGeneric = reader.ReadProperty("IsGeneric", false, null);
            explicitTypeParameters = reader.ReadPropertyRange<string>("ExplicitTypeParameters");
            sortPinsByX = !reader.ReadProperty(ManuallySortedPins_InvertedBoolToReduceSpamInFile, false, null);
            isExplicitlyHidden = reader.ReadProperty("IsExplicitlyHidden", false, null);
        }

        public override void WriteTo(ObjectWriter writer)
        {
            base.WriteTo(writer);
            writer.WritePropertyFlat("Name", Name, default(NameAndVersion));
            SerializationExtensions.WriteIdPropertyRange(writer, "ParticipatingElements", ParticipatingElements);
            writer.WriteProperty("IsGeneric", IsGeneric, false, (Type)null, false);
            writer.WritePropertyRangeFlat<ImmutableArray<string>, string>("ExplicitTypeParameters", explicitTypeParameters);
            writer.WriteProperty(ManuallySortedPins_InvertedBoolToReduceSpamInFile, !SortPinsByX, false, (Type)null, false);
        }

        public override ElementKind Kind => ElementKind.PatchFlag;

        ImmutableArray<IPin> IPatch.Inputs => ImmutableArray<IPin>.CastUp(this.Inputs);

        ImmutableArray<IPin> IPatch.Outputs => ImmutableArray<IPin>.CastUp(this.Outputs);

        public IEnumerable<IPatch> SubPatches => Children.OfType<IPatch>();

        public IEnumerable<INodeDefinition> Definitions => Children.OfType<INodeDefinition>();

        public IEnumerable<ICanvas> Canvases => Children.OfType<ICanvas>();

        public bool IsDefault => this.Name.NamePart == "Update";
        
        public bool IsOptional => false;

        public bool AlignPinsByIndex => false;

        public bool SupportsPins => true;

        /// <summary>
        /// Lazy iterator: nothing is created and no link is added until it is enumerated. The local
        /// position carries over between templates, so each template's pins start where the
        /// previous template ended. Each top-level patch gets its own proxy list, which is added as
        /// its children only after its whole sub patch tree is built.
        /// </summary>
        public static IEnumerable<Patch> Create(IEnumerable<IPatch> templates, Point2 position, List<Link> links, bool createProxies, bool sortPinsByX)
        {
            foreach (var template in templates)
            {
                var proxies = new List<ControlPoint>();
                var patch = Create(template, ref position, ref links, ref proxies, createProxies, sortPinsByX).AddChildren(proxies);
                yield return patch;
            }
        }

        /// <summary>
        /// Lays out the template's inputs in a row at the cursor and its outputs 80 below, then
        /// moves the cursor to the end of the wider row at the original Y before recursing into sub
        /// patches. Example: from (0,0) with 3 inputs and 1 output, the inputs end at X 180 and the
        /// outputs end at (60,80), so the cursor becomes (180,0).
        /// </summary>
        static Patch Create(IPatch template, ref Point2 position, ref List<Link> links, ref List<ControlPoint> proxies, bool createProxies, bool sortPinsByX)
        {
            var patch = Patch.Create(name: template.Name, sortPinsByX: sortPinsByX);
            var pins = template.Children.OfType<IPin>().Where(p => p.Visibility == PinVisibility.Show);
            var p0 = position;
            CreatePins(ref patch, ref links, ref proxies, pins.Where(p => p.IsInput), ref position, createProxies);
            var inputsWidth = position.X;
            position = p0 + new Point2(0, 80);
            CreatePins(ref patch, ref links, ref proxies, pins.Where(p => p.IsOutput), ref position, createProxies);
            position = new Point2(System.Math.Max(inputsWidth, position.X), p0.Y);
            foreach (var sp in template.SubPatches)
            {
                var spChild = Create(sp, ref position, ref links, ref proxies, createProxies, sortPinsByX);
                patch = patch.AddChild(spChild);
            }
            return patch;
        }

        /// <summary>
        /// Each shown pin gets a zero-size rectangle at the cursor, and the cursor then moves 60 to
        /// the right. With createProxies, the rectangle goes to a new control point that is joined
        /// to the pin by a hidden link, and the link and proxy go to the shared lists. Otherwise
        /// the pin itself gets the rectangle.
        /// </summary>
        static void CreatePins(ref Patch patch, ref List<Link> links, ref List<ControlPoint> proxies, IEnumerable<IPin> pinDefinitons, ref Point2 position, bool createProxies)
        {
            foreach (var pinDef in pinDefinitons)
            {
                if (pinDef.Visibility == PinVisibility.Show)
                {
                    var remainingSpace = new Rectangle2(position, Size2.Empty);
                    var pin = Pin.Create(
                        name: pinDef.Name,
                        pinDef.Kind);
                    if (createProxies)
                    {
                        var proxy = ControlPoint.Create(remainingSpace);
                        // Input pins list the pin first and the proxy second; output pins use the
                        // reverse order.
                        var ids = pinDef.IsInput ? ImmutableArray.Create(pin.Identity, proxy.Identity) : ImmutableArray.Create(proxy.Identity, pin.Identity);
                        var link = Link.Create(ids, isHidden: true);
                        links.Add(link);
                        proxies.Add(proxy);
                    }
                    else
                    {
                        pin = pin.WithBounds(remainingSpace);
                    }
                    patch = patch.AddChild(pin);
                    position += new Point2(60, 0);
                }
            }
        }

        /// <summary>
        /// Every kind except InterfaceDefinition gets a Create sub patch, and ContainerDefinition
        /// also gets an Update patch. Any type definition kind additionally gets a
        /// ProcessDefinition with a serialized id, hidden unless the kind is ContainerDefinition.
        /// </summary>
        public Patch EnrichMasterPatch(ChoiceBasedNodeReference nodeReference)
        {
            var result = this;

            if (nodeReference.Kind != ElementKind.InterfaceDefinition)
            {
                result = result.AddChild(Create(name: NameAndVersion.Create));

                // Add an Update patch to each sub container by default
                if (nodeReference.Kind == ElementKind.ContainerDefinition)
                    result = result.AddChild(Create(name: NameAndVersion.Update));
            }

            // Add NodeDefinitions as container
            if (nodeReference.Kind.IsAnyTypeDefinition())
            {
                var definition = ProcessDefinition.Create().AttachSerializedId() as ProcessDefinition;
                if (nodeReference.Kind != ElementKind.ContainerDefinition)
                    definition = definition.WithIsHidden(true);
                
                result = result.WithChildren(result.Children.Add(definition));
                
                // Wraps the patch in a parentless red VL.Model.Patch and syncs its process
                // definition with false. It then returns the green node of the definition's parent
                // patch, so whatever the sync changed is part of the result.
                result = ((result.CreateRed(null) as VL.Model.Patch).ProcessDefinition.Sync(false)).ParentPatch.Green;
            }

            return result;
        }

        public override string ToString()
        {
            return this.Name.IsEmpty ? base.ToString() : (string)this.Name;
        }

        [ObsoleteAttribute]
        [IgnoreInEqualityComparison]
        internal bool isExplicitlyHidden;

        internal bool IsExplicitlyHidden => isExplicitlyHidden;
        [ObsoleteAttribute]
        internal Patch WithIsExplicitlyHidden(bool x)
        {
            this.isExplicitlyHidden = x;
            return this;
        }


        /// <summary>
        /// Passes previous on only when it is a VL.Model.Patch; any other element becomes null.
        /// </summary>
        internal override VL.Model.Element CreateRed(VL.Model.Compound parent, 
            VL.Model.Element previous = null, 
            bool inBatchUpdate = false)
        {
            return new VL.Model.Patch(parent, previous as VL.Model.Patch, this, inBatchUpdate);
        }
    }
}
