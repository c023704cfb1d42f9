/*
 * Provides simple mutable implementations of the model interfaces, used to build patch
 * descriptions in code, such as the Using region's Create/Update template. Each Element draws a
 * fresh identity when constructed. Compound exposes its editable Children list to ICompound only
 * as an immutable snapshot, taken on first access and never refreshed. Patch filters Children by
 * type on each access to derive inputs, outputs, subpatches, definitions and canvases, and Connect
 * adds Link elements to the children. Several interface members return fixed values, such as no
 * attributes, a zero touch count, no descendant lookup and empty or default bounds.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

using VL.Core;
using VL.Core.Diagnostics;
using VL.Lang.Platforms;
using VL.Lang.Symbols;
using VL.Model;
using VL.Model.Internal;

namespace VL.MutableModel
{
    public class Element : IElement
    {
        /// <summary>
        /// Zero means unset, in which case HotSwapId falls back to TracingId.
        /// </summary>
        private uint FHotSwapId;

        public Element(ElementKind kind, ICompound? parent)
        {
            Kind = kind;
            Parent = parent;
            Identity = (uint)Model.Internal.Element.ProduceNewIdentity();
        }

        public ElementKind Kind { get; set; }

        public ICompound? Parent { get; }

        public uint Identity { get; set; }

        public uint TracingId { get; set; }

        public string? SerializedId { get; set; }

        public uint HotSwapId
        {
            get
            {
                // For example, with FHotSwapId 0 and TracingId 7 the getter returns 7; after
                // setting 5 it returns 5, and setting 0 restores the fallback.
                if (FHotSwapId > 0)
                    return FHotSwapId;
                return TracingId;
            }
            set { FHotSwapId = value; }
        }

        ImmutableArray<IAttributeData> IElement.Attributes => ImmutableArray<IAttributeData>.Empty;

        uint IElement.TouchCount => 0;
    }

    public class Compound : Element, ICompound
    {
        ImmutableArray<IElement> FChildren;

        public virtual List<IElement> Children { get; set; } = new List<IElement>();

        public Compound(ElementKind kind, ICompound? parent) : base(kind, parent)
        {
        }

        ImmutableArray<IElement> ICompound.Children 
        { 
            // The first read copies Children into the cached array; later edits to the list, or a
            // replaced list, are not visible through ICompound.Children.
            get => FChildren.IsDefault ? InterlockedHelper.Init(ref FChildren, this.Children) : FChildren; 
        }

        IElement? ICompound.GetDescendent(uint id)
        {
            // No descendant lookup is done: every id yields null.
            return null;
        }
    }

    public class Patch : Compound, IPatch
    {
        public ImmutableArray<string> ExplicitTypeParameters { get; set; } = ImmutableArray<string>.Empty;

        public ImmutableArray<string> Tags { get; set; } = ImmutableArray<string>.Empty;

        public ImmutableHashSet<uint> ParticipatingElements { get; set; } = ImmutableHashSet<uint>.Empty;

        public Patch(ElementKind kind, ICompound? parent = null, string? name = null)
            : base(kind, parent)
        {
            Name = name;
        }

        public NameAndVersion Name { get; set; }

        public Category? Category { get; set; }

        public bool AlignPinsByIndex { get; set; }

        public bool IsGeneric { get; set; }

        public bool IsDefault { get; set; }

        public bool IsOptional { get; set; }

        public bool IsDebug { get; set; }

        public bool SupportsPins { get; set; }

        public bool SortPinsByX { get; set; }

        /// <summary>
        /// Recomputed on each access from the pin kinds' InputPin flag; a pin whose kind carries
        /// both flags appears in both Inputs and Outputs.
        /// </summary>
        public ImmutableArray<IPin> Inputs => ImmutableArray.ToImmutableArray(this.Children.OfType<IPin>().Where(p => p.IsInput));

        public ImmutableArray<IPin> Outputs => ImmutableArray.ToImmutableArray(this.Children.OfType<IPin>().Where(p => p.IsOutput));

        public string? Remarks { get; set; }

        public string? Summary { get; set; }

        /// <summary>
        /// These are lazy filters, so each enumeration reflects the current Children list.
        /// </summary>
        public virtual IEnumerable<IPatch> SubPatches => this.Children.OfType<IPatch>();

        public virtual IEnumerable<INodeDefinition> Definitions => this.Children.OfType<INodeDefinition>();

        public virtual IEnumerable<ICanvas> Canvases => this.Children.OfType<ICanvas>();

        public string? FragmentId { get; set; }

        public void Connect(IDataHub source, IDataHub sink)
        {
            var connection = new Link(this, source, sink);

            // When the parent is a Patch, the link is added to the parent's children as well as
            // this patch's; otherwise only this patch holds it.
            if (this.Parent is Patch p)
                p.Children.Add(connection);

            this.Children.Add(connection);
        }
        public override string ToString()
        {
            return $"{typeof(Patch).FullName}: {this.Name}";
        }
    }

    public abstract class DataHub : Element, IDataHub
    {
        public DataHub(ElementKind kind, ICompound? parent)
            : base(kind, parent)
        {

        }

        public string? Name { get; set; }

        public ITypeSymbolReference? TypeAnnotation { get; set; }


        public CompileTimeValue? Value { get; set; }
    }


    public class Pin : DataHub, IPin
    {
        global::VL.Model.PinGroupEditModes? global::VL.Model.IPin.PinGroupEditMode => global::VL.Model.IPinDefaults.PinGroupEditMode(this);

        public Pin(ElementKind kind, ICompound parent, string? name)
            : base(kind, parent)
        {
            // A null or blank name is replaced by a placeholder that contains the parent's
            // identity, so parent must be non-null here.
            if (string.IsNullOrWhiteSpace(name))
                name = "NO PIN NAME SET, FILE CORRUPT? Parent ID: " + parent.Identity.ToString();
            Name = name;
        }

        public static Pin FromDefinition(INode parent, IPinDefinitionSymbol definition)
        {
            // The pin copies kind and name from the definition; other properties keep their
            // defaults.
            return new Pin(definition.Kind, parent, definition.Name);
        }


        public bool IsInput => this.Kind.HasFlagFast(ElementKind.InputPin);

        public bool IsOutput => this.Kind.HasFlagFast(ElementKind.OutputPin);

        public bool IsStatePin => this.Kind.HasFlagFast(ElementKind.StatePin);

        public PinVisibility Visibility { get; set; }

        /// <summary>
        /// Always true, independent of Visibility.
        /// </summary>
        public bool IsHidden => true;

        public PinExpositionMode? Exposition { get; set; }


        public bool IsPinGroup { get; set; }

        public string? PinGroupName { get; set; }

        public int PinGroupDefaultCount { get; set; }

        public AppServices.CompilerServices.CustomRegion.NodeOrRegionChoice? NodeOrRegionChoice { get; set; }

        public AppServices.CompilerServices.CustomRegion.SupportedBorderControlPoints? SupportedBorderControlPoints { get; set; }

        public TypeReference? BorderControlPointConstraint { get; set; }

        public override string ToString()
        {
            return typeof(Pin).FullName + ": " + Name;
        }
    }

    public class Pad : DataHub, IPad, IHasBounds
    {
        global::VL.Model.Size2 global::VL.Model.IHasBounds.Size => global::VL.Model.IHasBoundsDefaults.Size(this);

        global::VL.Model.Point2 global::VL.Model.IHasBounds.Position => global::VL.Model.IHasBoundsDefaults.Position(this);

        public Pad(ElementKind kind, IPatch parent) 
            : base(kind, parent)
        {

        }

        public bool IsConstant { get; set; }

        public bool IsOutBox { get; set; }

        public ISlot? Slot { get; set; }

        /// <summary>
        /// Slot identity cast to SlotId, or 0 when no slot is assigned.
        /// </summary>
        SlotId IPad.SlotId => (SlotId)(this.Slot?.Identity ?? 0);

        /// <summary>
        /// Pads report default bounds.
        /// </summary>
        Rectangle2 IHasBounds.Bounds => default;
    }

    public class ControlPoint : DataHub, IControlPoint, IHasBounds
    {
        global::VL.Model.Size2 global::VL.Model.IHasBounds.Size => global::VL.Model.IHasBoundsDefaults.Size(this);

        public ControlPoint(ElementKind kind, ICompound parent, Alignment alignment = Alignment.None)
            : base(kind, parent)
        {
            this.Alignment = alignment;
        }

        public Alignment Alignment { get; set; }

        public bool IsProxy { get; set; }

        public IDataHub? ReferencedHub { get; set; }

        public Point2 Position { get; set; }

        /// <summary>
        /// Bounds carry the position with a default size.
        /// </summary>
        Rectangle2 IHasBounds.Bounds => new Rectangle2(this.Position, default);
    }
}
