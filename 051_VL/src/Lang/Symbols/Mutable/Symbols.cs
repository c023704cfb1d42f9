/*
 * Concrete mutable symbols for a patch graph: nodes with their pins and child patches, pads bound
 * to slots, slots, links, control points and patches. Data hubs keep one list of link symbols, and
 * incoming and outgoing links are filtered from it by which end refers to the hub. Each hub kind
 * decides whether it can be a sink or a source and which type it offers on each side. Patches and
 * nodes hold children in mutable lists, and their derived collections are rebuilt on each read,
 * except a patch's flooded symbol set, which stays cached until Symbols is replaced through its
 * setter. Each Copy runs the base copy, then copies its own fields.
 */
using VL.Core;
using VL.Model;
using System.Linq;
using System.Collections.Generic;
using System.Collections.Immutable;
using System;
using System.Text.Json.Nodes;
using SkiaSharp;
namespace VL.Lang.Symbols.Mutable
{
    public sealed class NodeSymbol : NamedSymbol, INodeSymbol
    {
        /// <summary>
        /// Creates one pin per definition input, then one per output, so the pin order in Symbols
        /// follows the definition.
        /// </summary>
        public static NodeSymbol FromDefinition(ISymbol parent, INodeDefinitionSymbol definition)
        {
            var node = new NodeSymbol(parent, definition);
            foreach (var o in definition.Inputs)
                node.Symbols.Add(new PinSymbol(node, o));
            foreach (var o in definition.Outputs)
                node.Symbols.Add(new PinSymbol(node, o));
            return node;
        }

        /// <summary>
        /// Holds pins, border control points and child patches, from which the filtered properties
        /// below are computed on each read.
        /// </summary>
        public List<ISymbol> Symbols { get; set; } = new List<ISymbol>();

        public ImmutableArray<IFragmentSymbol> Fragments { get; set; } = [];

        public NodeSymbol(ISymbol parent, INodeDefinitionSymbol definition)
            : base(definition.Kind, parent, definition.Name)
        {
            NodeDefinition = definition;
        }

        public IEnumerable<IBorderControlPointSymbol> ControlPoints => Symbols.OfType<IBorderControlPointSymbol>();

        /// <summary>
        /// Only Top-aligned control points count as inputs; every other alignment counts as output.
        /// </summary>
        public IEnumerable<IBorderControlPointSymbol> InputControlPoints => ControlPoints.Where(c => c.Alignment == Alignment.Top);

        public IEnumerable<IBorderControlPointSymbol> OutputControlPoints => ControlPoints.Where(c => c.Alignment != Alignment.Top);

        public ImmutableArray<IPinSymbol> Inputs => PatchAndDataflowHelpers.GetInputs(this).ToImmutableArray();

        public ImmutableArray<IPinSymbol> Outputs => PatchAndDataflowHelpers.GetOutputs(this).ToImmutableArray();

        /// <summary>
        /// A node is a region as soon as it holds at least one child patch.
        /// </summary>
        public bool IsRegion => Patches.Any();

        public bool IsAtomic => true;

        public INodeDefinitionSymbol NodeDefinition { get; set; }

        /// <summary>
        /// Takes the first ancestor patch from GetAncestors that holds any link symbol, else the
        /// first ancestor patch at all, and is null when there is none.
        /// </summary>
        public IPatchSymbol TopPatch => PatchAndDataflowHelpers.GetAncestors(this).OfType<IPatchSymbol>().FirstOrDefault(p => p.Symbols.OfType<ILinkSymbol>().Any()) 
            ?? PatchAndDataflowHelpers.GetAncestors(this).OfType<IPatchSymbol>().FirstOrDefault();

        public ImmutableArray<IPatchSymbol> Patches => Symbols.OfType<IPatchSymbol>().ToImmutableArray();

        public IEnumerable<IPinSymbol> Pins => Symbols.OfType<IPinSymbol>();

        public IEnumerable<ILinkSymbol> IngoingLinks
        {
            get
            {
                // The iterator is lazy, so TopPatch is resolved on enumeration. A link is yielded
                // when its sink lies within this node and its source does not, so links with both
                // ends inside are skipped.
                foreach (var symbol in TopPatch.Symbols)
                {
                    if (symbol is ILinkSymbol link
                        && PatchAndDataflowHelpers.IsAncestorOf(this, link.DataSink)
                        && !PatchAndDataflowHelpers.IsAncestorOf(this, link.DataSource))
                        yield return link;
                }
            }
        }

        /// <summary>
        /// Null when the element is not an INode.
        /// </summary>
        public new INode Element => base.Element as INode;
        ImmutableArray<ISymbol> ICompoundSymbol.Symbols => this.Symbols.ToImmutableArray();

        public bool Skip { get; internal set; }

        bool INodeSymbol.Skip => Skip;

        public override T Dispatch<T>(ISymbolVisitor<T> visitor) => visitor.Visit(this);

        public void Copy(INodeSymbol node)
        {
            base.Copy(node);

            // Makes a new list so later additions do not change the source node's list; the child
            // symbols themselves are shared.
            Symbols = new List<ISymbol>(node.Symbols);
        }
    }

    public sealed class PadSymbol : DataHubSymbol, IPadSymbol
    {
        /// <summary>
        /// The pad takes its name from the slot, and its type always follows Slot.Type.
        /// </summary>
        public PadSymbol(ISymbol parent, ISlotSymbol slot) : base(ElementKind.PadWithoutValueBox, parent, slot?.Name)
        {
            Slot = slot;
        }

        /// <summary>
        /// A pad can be either end of a link, while a pin's direction depends on its kind and
        /// owner.
        /// </summary>
        public override bool CanBeSink => true;
        public override bool CanBeSource => true;

        public object? ConstantValue { get; set; }

        public bool IsConstant => false;

        public override bool IsSynchronous => false;

        public override ITypeSymbol SinkType => Type;

        public ISlotSymbol Slot { get; }

        public override ITypeSymbol SourceType => Type;

        public ITypeSymbol Type => Slot.Type;

        public override T Dispatch<T>(ISymbolVisitor<T> visitor) => visitor.Visit(this);

        public void Copy(IPadSymbol slot)
        {
            base.Copy(slot);
        }
    }

    public sealed class SlotSymbol : NamedSymbol, ISlotSymbol
    {
        public ImmutableArray<IPadSymbol> AccessorPads { get; internal set; } = ImmutableArray<IPadSymbol>.Empty;

        public SlotSymbol(IPatchSymbol parent, string name, ITypeSymbol type, UniqueId id)
            : base(ElementKind.SlotFlag, parent, name)
        {
            Name = name;
            Type = type;
            // The tracing id comes from the volatile part of the slot's unique id.
            UniqueId = id;
            TracingId = id.VolatileId;
        }

        /// <summary>
        /// Null when the parent is not a patch.
        /// </summary>
        public new IPatchSymbol Parent => base.Parent as IPatchSymbol;

        public CompileTimeValue InitialValue { get; set; }

        public bool IsAutoGenerated => true;

        public bool IsStatic => false;

        public ITypeSymbol Type { get; set; }

        public override T Dispatch<T>(ISymbolVisitor<T> visitor) => visitor.Visit(this);

        public void Copy(ISlotSymbol slot)
        {
            base.Copy(slot);

            InitialValue = slot.InitialValue;
            Name = slot.Name;
            Type = slot.Type;
        }
    }

    public sealed class LinkSymbol : Symbol, ILinkSymbol
    {
        /// <summary>
        /// Links have kind None and no name; the ends are stored as given.
        /// </summary>
        public LinkSymbol(ISymbol parent, IDataHubSymbol source, IDataHubSymbol sink) : base(ElementKind.None, parent)
        {
            DataSource = source;
            DataSink = sink;
        }

        public IDataHubSymbol DataSink { get; set; }

        public IDataHubSymbol DataSource { get; set; }

        public bool IsFeedback { get; set; }

        public bool IsReference { get; set; }

        public override T Dispatch<T>(ISymbolVisitor<T> visitor) => visitor.Visit(this);

        public void Copy(ILinkSymbol link)
        {
            base.Copy(link);

            DataSink = link.DataSink;
            DataSource = link.DataSource;
            IsFeedback = link.IsFeedback;
            IsReference = link.IsReference;
        }
    }

    public abstract class DataHubSymbol : NamedSymbol, IDataHubSymbol
    {
        bool global::VL.Lang.Symbols.IDataHubSymbol.IsUserConnected => global::VL.Lang.Symbols.IDataHubSymbolDefaults.IsUserConnected(this);

        /// <summary>
        /// Holds links in both directions; IncomingLinks and OutgoingLinks filter it on each read.
        /// </summary>
        public List<ILinkSymbol> Connections { get; set; } = new List<ILinkSymbol>();

        public DataHubSymbol(VL.Model.ElementKind kind, ISymbol parent, string name) : base(kind, parent, name)
        {
        }

        /// <summary>
        /// Is this hub part of a synchronous execution graph (ControlPoints, Statefulness)
        /// </summary>
        public virtual bool IsSynchronous { get; } = false;

        public bool IsConnected => Connections.Any();

        public CompileTimeValue Value { get; set; } = null;

        public virtual CompileTimeValue? DefaultValue => null;

        /// <summary>
        /// Incoming links have this hub as sink and outgoing links have it as source, compared by
        /// reference; a link with this hub at both ends appears in both.
        /// </summary>
        public ImmutableArray<ILinkSymbol> IncomingLinks => Connections.Where(l => l.DataSink == this).ToImmutableArray();

        public ImmutableArray<ILinkSymbol> OutgoingLinks => Connections.Where(l => l.DataSource == this).ToImmutableArray();

        /// <summary>
        /// Source and sink patch are both the patch that contains this hub.
        /// </summary>
        public IPatchSymbol SourcePatch => PatchAndDataflowHelpers.GetContainingPatch(this);

        public IPatchSymbol SinkPatch => PatchAndDataflowHelpers.GetContainingPatch(this);

        public abstract bool CanBeSink { get; }
        public abstract bool CanBeSource { get; }

        public abstract ITypeSymbol SinkType { get; }
        public abstract ITypeSymbol SourceType { get; }

        public string FragmentId { get; set; }

        IDataHub IDataHubSymbol.Element => Element as IDataHub;

        public void Copy(IDataHubSymbol hub)
        {
            base.Copy(hub);

            // Rebuilds Connections from the source's incoming links, then its outgoing links, so a
            // link listed in both appears twice.
            Connections = new List<ILinkSymbol>(hub.IncomingLinks.Concat<ILinkSymbol>(hub.OutgoingLinks));
            Value = hub.Value;
            FragmentId = hub.FragmentId;
        }
    }

    public sealed class PinSymbol : DataHubSymbol, IPinSymbol
    {
        bool global::VL.Lang.Symbols.IPinSymbol.IsVisible => global::VL.Lang.Symbols.IPinSymbolDefaults.IsVisible(this);

        public PinSymbol(ISymbol parent, IPinDefinitionSymbol definition) : base(definition.Kind, parent, definition.Name)
        {
            Definition = definition;
        }

        /// <summary>
        /// On a node an input pin is a sink and an output pin a source; for any other parent the
        /// roles swap, so an input pin acts as a source.
        /// </summary>
        public override bool CanBeSink => (Parent is INodeSymbol) ? IsInput : IsOutput;

        public override bool CanBeSource => (Parent is INodeSymbol) ? IsOutput : IsInput;

        public override Model.CompileTimeValue? DefaultValue => Definition.DefaultValue;

        public IPinDefinitionSymbol Definition { get; set; }

        /// <summary>
        /// Kind is a flag set, so IsInput, IsOutput and IsState are tested independently.
        /// </summary>
        public bool IsInput => Kind.HasFlagFast(VL.Model.ElementKind.InputPin);

        public bool IsOutput => Kind.HasFlagFast(VL.Model.ElementKind.OutputPin);

        public bool IsState => Kind.HasFlagFast(VL.Model.ElementKind.StatePin);

        public bool IsPinGroupPin => false;

        /// <summary>
        /// Is this pin part of a synchronous execution graph (ControlPoints, Statefulness)
        /// </summary>
        public override bool IsSynchronous => Definition.IsSynchronous;

        public override ITypeSymbol SinkType => Type;
        public override ITypeSymbol SourceType => Type;

        public ITypeSymbol Type => Definition.Type;

        public PinVisibility Visibility => PatchAndDataflowHelpers.GetDictatedVisibility(this);

        public PinExpositionMode Exposition { get; set; }

        public override T Dispatch<T>(ISymbolVisitor<T> visitor) => visitor.Visit(this);

        public void Copy(IPinSymbol pin)
        {
            base.Copy(pin);
        }
    }

    public sealed class ControlPointSymbol : DataHubSymbol, IControlPointSymbol
    {
        public ControlPointSymbol(VL.Model.ElementKind kind, ISymbol parent, string name) : base(kind, parent, name)
        {
        }

        public Alignment Alignment { get; set; }

        public override sealed bool CanBeSink => true;

        public override sealed bool CanBeSource => true;

        public override sealed bool IsSynchronous => true;

        public override sealed ITypeSymbol SinkType => Type;

        public override sealed ITypeSymbol SourceType => Type;

        public ITypeSymbol Type { get; set; }

        public override T Dispatch<T>(ISymbolVisitor<T> visitor) => visitor.Visit(this);

        public void Copy(IControlPointSymbol controlPoint)
        {
            base.Copy(controlPoint);

            Alignment = controlPoint.Alignment;
            // Type comes from the source's SourceType, which for a plain control point equals its
            // Type.
            Type = controlPoint.SourceType;
        }
    }

    public sealed class BorderControlPointSymbol : DataHubSymbol, IBorderControlPointSymbol
    {
        public BorderControlPointSymbol(VL.Model.ElementKind kind, ISymbol parent, string name) : base(kind, parent, name)
        {
        }

        public Alignment Alignment { get; set; }

        /// <summary>
        /// The counterpart is the other end of the first feedback link, cast to a border control
        /// point; it is null when there is no such link or the other end is another kind of hub.
        /// </summary>
        public IBorderControlPointSymbol CounterPart => PatchAndDataflowHelpers.GetConnections(this).Where(l => l.IsFeedback).Select(l => PatchAndDataflowHelpers.OtherEnd(l, this) as IBorderControlPointSymbol).FirstOrDefault();

        public bool IsSplicer => Kind.HasFlagFast(VL.Model.ElementKind.SplicerControlPoint);

        public bool IsAccumulator => Kind.HasFlagFast(VL.Model.ElementKind.AccumulatorControlPoint);

        /// <summary>
        /// Only InnerType is checked; OuterType plays no part.
        /// </summary>
        public bool HasValidType => InnerType.IsNotDummy();

        public ITypeSymbol InnerType { get; set; }

        public ITypeSymbol OuterType { get; set; }

        public override sealed bool CanBeSink => true;

        public override sealed bool CanBeSource => true;

        public override sealed bool IsSynchronous => true;

        /// <summary>
        /// A Top-aligned point takes the outer type in and gives the inner type out; any other
        /// alignment reverses this, taking the inner type in and giving the outer type out.
        /// </summary>
        public override sealed ITypeSymbol SinkType => Alignment == Alignment.Top ? OuterType : InnerType;

        public override sealed ITypeSymbol SourceType => Alignment == Alignment.Top ? InnerType : OuterType;

        /// <summary>
        /// Dispatches as IControlPointSymbol, so visitors handle border control points through the
        /// control point overload.
        /// </summary>
        public override T Dispatch<T>(ISymbolVisitor<T> visitor) => visitor.Visit((IControlPointSymbol)this);

        public void Copy(IBorderControlPointSymbol controlPoint)
        {
            base.Copy(controlPoint);

            Alignment = controlPoint.Alignment;
            InnerType = controlPoint.InnerType;
            OuterType = controlPoint.OuterType;
        }
    }

    public sealed class PatchSymbol : NamedSymbol, IPatchSymbol
    {
        public VL.Model.IPatch PatchDescription { get; set; } = Dummy.Patch;

        public PatchSymbol(ElementKind kind, ISymbol parent, string name) : base(kind, parent, name)
        {
        }

        public bool IsStateful { get; set; }

        public bool IsRequired { get; set; }

        public bool IsDefault { get; set; }

        public bool IsDebug { get; set; }

        public ImmutableArray<IPinSymbol> Inputs => Pins.Where(p => p.IsInput).ToImmutableArray();

        public ImmutableArray<IPinSymbol> Outputs => Pins.Where(p => p.IsOutput).ToImmutableArray();

        public ImmutableArray<IPatchSymbol> Patches => Symbols.OfType<IPatchSymbol>().ToImmutableArray();

        public IEnumerable<IPinSymbol> Pins => Symbols.OfType<IPinSymbol>();

        public IEnumerable<ISymbol> Nodes => Symbols.OfType<INodeSymbol>();

        private List<ISymbol> FSymbols = new List<ISymbol>();

        public IConcreteTypeSymbol DelegateType { get; set; }

        /// <summary>
        /// Each read calls GetExecutionGraph with forceBuild set.
        /// </summary>
        public ExecutionGraph Graph => PatchAndDataflowHelpers.GetExecutionGraph(this, forceBuild: true);

        public ImmutableArray<ITypeParameterSymbol> ExplicitTypeParameters { get; }

        public List<ISymbol> Symbols
        {
            get => FSymbols;
            // Replacing the list clears the flooded cache, but changing the list in place, for
            // example through Add, does not.
            set
            {
                ThrowIfFrozen();
                FSymbols = value;
                FFloodedSymbols = null;
            }
        }

        private HashSet<ISymbol>? FFloodedSymbols;
        /// <summary>
        /// Built on first read from a traversal of this patch and kept until Symbols is replaced.
        /// </summary>
        public HashSet<ISymbol> FloodedSymbols => FFloodedSymbols ?? InterlockedHelper.Init(ref FFloodedSymbols, GetFloodedSymbols());

        ImmutableArray<ISymbol> ICompoundSymbol.Symbols => this.Symbols.ToImmutableArray();

        public override T Dispatch<T>(ISymbolVisitor<T> visitor) => visitor.Visit(this);

        public void Copy(IPatchSymbol patch)
        {
            base.Copy(patch);

            IsStateful = patch.IsStateful;
            IsRequired = patch.IsRequired;
            IsDefault = patch.IsDefault;
            PatchDescription = patch.PatchDescription;
            // Assigns through the Symbols setter, so this throws when frozen and clears the
            // flooded cache.
            Symbols = new List<ISymbol>(patch.Symbols);
        }

        /// <summary>
        /// Convenient method to add a new symbol to the patch.
        /// </summary>
        public T Add<T>(Func<T> factory)
            where T : ISymbol
        {
            var symbol = factory();
            // Appends to the current list without resetting a cached FloodedSymbols.
            Symbols.Add(symbol);
            return symbol;
        }

        HashSet<ISymbol> GetFloodedSymbols()
        {
            // The traversal is seeded with this patch's own symbols as a set, and the traverser is
            // disposed once Run returns its result.
            using var t = new FloodTraverser(this, this, null, this.Symbols.ToHashSet(), null, true);
            return t.Run();
        }
    }
}
