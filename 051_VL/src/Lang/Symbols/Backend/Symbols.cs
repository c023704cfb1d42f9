/*
 * Defines the backend graph of a patch. Data hubs (constants, pins and pads) carry a type, a fixed
 * sink flag and a list of connected hubs. Nodes (operation applications and regions) own input and
 * output pins and belong to a patch, and regions in turn hold sub-patches. Every concrete type
 * overrides Dispatch to call the IPatchVisitor overload for itself. Each Copy method copies its
 * own fields and then chains to its base class's Copy, which is how PatchShallowCopier fills a
 * newly constructed object. The containment properties walk upward to the owning patch and return
 * null when that patch is null.
 */
using Microsoft.Cci;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

namespace VL.Lang.Symbols.Backend
{
    /// <summary>
    /// IsSink is readonly and fixed at construction, while Type, DefaultValue and Connections stay
    /// mutable; IsSource is its negation.
    /// </summary>
    public abstract class DataHub : PatchSymbol
    {
        public Type Type;
        public readonly bool IsSink;
        public IValue DefaultValue;
        /// <summary>
        /// Node.IsSink and Node.IsSource judge a node by whether these lists are empty on its pins.
        /// </summary>
        public List<DataHub> Connections = new List<DataHub>();
        public bool HasMultipleConsumers = false;

        public DataHub(string name, Type type, bool isSink) : base(name)
        {
            Type = type;
            IsSink = isSink;
        }

        public bool IsSource
        {
            get { return !IsSink; }
        }

        /// <summary>
        /// IsSink is not copied, because it is readonly and must match through the constructor.
        /// AddRange appends rather than replaces, so the copy matches the source only when called
        /// on a fresh hub, as PatchShallowCopier does. The listed hubs are the same objects as in
        /// the source.
        /// </summary>
        public void Copy(DataHub dataHub)
        {
            Type = dataHub.Type;
            DefaultValue = dataHub.DefaultValue;
            Connections.AddRange(dataHub.Connections);
            HasMultipleConsumers = dataHub.HasMultipleConsumers;
            base.Copy(dataHub);
        }

        public override OperationDefinition ContainingOperation
        {
            get
            {
                // Returns null when the hub has no patch. Pin resolves ContainingPatch through its
                // Node, so a pin whose Node is null throws before this check is reached.
                if (ContainingPatch == null)
                    return null;
                return ContainingPatch.ContainingOperation;
            }
        }

        public override ConcreteType ContainingType
        {
            get
            {
                if (ContainingPatch == null)
                    return null;
                return ContainingPatch.ContainingType;
            }
        }

        public abstract Patch ContainingPatch { get; }

        public override string ToString()
        {
            // Type is dereferenced without a check, so a hub whose Type is null throws
            // NullReferenceException here.
            return base.ToString() + ": " + Type.ToString();
        }
    }

    public class Constant : DataHub
    {
        public Patch Owner;

        /// <summary>
        /// A constant passes isSink false, so it is always a source.
        /// </summary>
        public Constant(string name, Type type, IValue value) : base(name, type, false)
        {
            DefaultValue = value;
        }

        public override Patch ContainingPatch
        {
            get { return Owner; }
        }

        public void Copy(Constant constant)
        {
            Owner = constant.Owner;
            base.Copy(constant);
        }

        public override void Dispatch(IPatchVisitor visitor)
        {
            visitor.Visit(this);
        }
    }

    public class Pin : DataHub
    {
        public Node Node;
        public VL.Lang.Symbols.Pin Definition;
        public Pin RelatedPin;
        public bool IsState;
        public bool IsIterationCountPin;

        public Pin(string name, Type type, bool isInput) : base(name, type, isInput)
        {
        }

        /// <summary>
        /// The constructor flag isInput becomes IsSink, so input pins are sinks and output pins are
        /// sources.
        /// </summary>
        public bool IsInput
        {
            get { return IsSink; }
        }

        public bool IsOutput
        {
            get { return !IsSink; }
        }

        /// <summary>
        /// Resolved through the owning node, so Node must be set before ContainingPatch,
        /// ContainingOperation or ContainingType is read.
        /// </summary>
        public override Patch ContainingPatch
        {
            get { return Node.Owner; }
        }

        /// <summary>
        /// Node, Definition and RelatedPin are copied as references, so a copied pin still points
        /// at the source's node and related pin until something redirects them.
        /// </summary>
        public void Copy(Pin pin)
        {
            Node = pin.Node;
            Definition = pin.Definition;
            RelatedPin = pin.RelatedPin;
            IsState = pin.IsState;
            IsIterationCountPin = pin.IsIterationCountPin;
            base.Copy(pin);
        }

        public override void Dispatch(IPatchVisitor visitor)
        {
            visitor.Visit(this);
        }
    }

    public abstract class Pad : DataHub
    {
        public Patch Owner;

        /// <summary>
        /// Direction is the opposite of pins: isSink = !isInlet, so an inlet pad is a source and an
        /// outlet pad is a sink. Example: AlivePad passes isInlet false, giving IsSink true.
        /// </summary>
        public Pad(string name, Type type, bool isInlet) : base(name, type, !isInlet)
        {
        }

        public override Patch ContainingPatch
        {
            get { return Owner; }
        }

        public void Copy(Pad pad)
        {
            Owner = pad.Owner;
            base.Copy(pad);
        }
    }

    public class ParameterPad : Pad
    {
        public VL.Lang.Symbols.Pin RelatedPinDefinition;

        /// <summary>
        /// Type and direction come from the pin definition, so an input pin definition yields an
        /// inlet pad, which is a source. A null definition throws NullReferenceException.
        /// </summary>
        public ParameterPad(string name, VL.Lang.Symbols.Pin relatedPinDefinition) : base(name, relatedPinDefinition.Type, relatedPinDefinition.IsInput)
        {
            RelatedPinDefinition = relatedPinDefinition;
        }

        public void Copy(ParameterPad pad)
        {
            RelatedPinDefinition = pad.RelatedPinDefinition;
            base.Copy(pad);
        }

        public override void Dispatch(IPatchVisitor visitor)
        {
            visitor.Visit(this);
        }
    }

    public abstract class RelatedPad : Pad
    {
        /// <summary>
        /// The loop and vector region queries follow this link from inlet and outlet pads to the
        /// pins they return.
        /// </summary>
        public Pin RelatedPin;

        public RelatedPad(string name, Type type, bool isInlet) : base(name, type, isInlet)
        {
        }

        public Region ContainingRegion
        {
            // Returns null when the pad has no patch; otherwise it returns that patch's Region.
            get
            {
                if (ContainingPatch == null)
                    return null;
                return ContainingPatch.Region;
            }
        }

        public void Copy(RelatedPad pad)
        {
            RelatedPin = pad.RelatedPin;
            base.Copy(pad);
        }
    }

    public class RegionPad : RelatedPad
    {
        public RegionPad(string name, Type type, bool isInlet) : base(name, type, isInlet)
        {
        }

        public void Copy(RegionPad pad)
        {
            base.Copy(pad);
        }

        public override void Dispatch(IPatchVisitor visitor)
        {
            visitor.Visit(this);
        }
    }

    public class AccumulatorPad : RelatedPad
    {
        public AccumulatorPad(string name, Type type, bool isInlet) : base(name, type, isInlet)
        {
        }

        public void Copy(AccumulatorPad pad)
        {
            base.Copy(pad);
        }

        public override void Dispatch(IPatchVisitor visitor)
        {
            visitor.Visit(this);
        }
    }

    public class IterationPad : RelatedPad
    {
        /// <summary>
        /// Always passes isInlet true, so an iteration pad is always a source.
        /// </summary>
        public IterationPad(string name, Type type) : base(name, type, true)
        {
        }

        public void Copy(IterationPad pad)
        {
            base.Copy(pad);
        }

        public override void Dispatch(IPatchVisitor visitor)
        {
            visitor.Visit(this);
        }
    }

    public class AlivePad : Pad
    {
        /// <summary>
        /// Always passes isInlet false, so an alive pad is always a sink.
        /// </summary>
        public AlivePad(string name, Type type) : base(name, type, false)
        {
        }

        public void Copy(AlivePad pad)
        {
            base.Copy(pad);
        }

        public override void Dispatch(IPatchVisitor visitor)
        {
            visitor.Visit(this);
        }
    }

    public class FieldPad : Pad
    {
        public ProductTypeField Field;

        /// <summary>
        /// The type is taken from field.Type, so a null field throws NullReferenceException.
        /// </summary>
        public FieldPad(string name, ProductTypeField field, bool isInlet) : base(name, field.Type, isInlet)
        {
            Field = field;
        }

        public void Copy(FieldPad pad)
        {
            Field = pad.Field;
            base.Copy(pad);
        }

        public override void Dispatch(IPatchVisitor visitor)
        {
            visitor.Visit(this);
        }
    }

    public abstract class Node : PatchSymbol
    {
        public Patch Owner;
        public List<Pin> Inputs = new List<Pin>();
        public List<Pin> Outputs = new List<Pin>();

        public Node(string name) : base(name)
        {
        }

        /// <summary>
        /// The lists are appended, and the appended pins are the source node's own objects, whose
        /// Node still refers to that source node.
        /// </summary>
        public void Copy(Node node)
        {
            Inputs.AddRange(node.Inputs);
            Outputs.AddRange(node.Outputs);
            Owner = node.Owner;
            base.Copy(node);
        }

        /// <summary>
        /// Unlike DataHub.IsSink, this is derived from connections. It is true when no output has a
        /// connection, and also when there are no outputs at all, because All over an empty list is
        /// true.
        /// </summary>
        public bool IsSink
        {
            get { return Outputs.All(o => o.Connections.Count == 0); }
        }

        /// <summary>
        /// True when no input has a connection, including a node without inputs.
        /// </summary>
        public bool IsSource
        {
            get { return Inputs.All(i => i.Connections.Count == 0); }
        }

        public override OperationDefinition ContainingOperation
        {
            get
            {
                if (Owner == null)
                    return null;
                return Owner.ContainingOperation;
            }
        }

        public override ConcreteType ContainingType
        {
            get
            {
                if (Owner == null)
                    return null;

                return Owner.ContainingType;
            }
        }
    }

    public class OperationApplication : Node
    {
        public OperationDefinition Definition;
        public List<Type> GenericArguments = new List<Type>();

        public OperationApplication(string name, OperationDefinition definition) : base(name)
        {
            Definition = definition;
        }

        public void Copy(OperationApplication operation)
        {
            Definition = operation.Definition;
            GenericArguments.AddRange(operation.GenericArguments);
            base.Copy(operation);
        }

        public override void Dispatch(IPatchVisitor visitor)
        {
            visitor.Visit(this);
        }

        /// <summary>
        /// The first input flagged IsState, or null if none is flagged.
        /// </summary>
        public Pin StateInput
        {
            get { return Inputs.FirstOrDefault(p => p.IsState); }
        }

        public Pin StateOutput
        {
            get { return Outputs.FirstOrDefault(p => p.IsState); }
        }

        /// <summary>
        /// Position-based: the first input in list order, or null when there are none.
        /// </summary>
        public Pin MainInput
        {
            get { return Inputs.FirstOrDefault(); }
        }

        public Pin MainOutput
        {
            get { return Outputs.FirstOrDefault(); }
        }
    }

    public abstract class Region : Node
    {
        public Region(string name) : base(name)
        {
        }

        public void Copy(Region region)
        {
            base.Copy(region);
        }

        /// <summary>
        /// The sources referenced by this region including all sub patches.
        /// </summary>
        public abstract IEnumerable<DataHub> ReferencedSources { get; }
    }

    public class NeutralRegion : Region
    {
        /// <summary>
        /// The single sub-patch; ReferencedSources throws if it is null.
        /// </summary>
        public Patch Patch;

        public NeutralRegion(string name) : base(name)
        {
        }

        public void Copy(NeutralRegion region)
        {
            Patch = region.Patch;
            base.Copy(region);
        }

        public override IEnumerable<DataHub> ReferencedSources
        {
            get { return Patch.ReferencedSources; }
        }

        public override void Dispatch(IPatchVisitor visitor)
        {
            visitor.Visit(this);
        }
    }

    public class AbstractionRegion : Region
    {
        public Patch Patch;

        public AbstractionRegion(string name) : base(name)
        {
        }

        /// <summary>
        /// Single throws InvalidOperationException unless the region has exactly one output.
        /// </summary>
        public Pin FunctionValuePin
        {
            get { return Outputs.Single(); }
        }

        public void Copy(AbstractionRegion region)
        {
            Patch = region.Patch;
            base.Copy(region);
        }

        public override IEnumerable<DataHub> ReferencedSources
        {
            get { return Patch.ReferencedSources; }
        }

        public override void Dispatch(IPatchVisitor visitor)
        {
            visitor.Visit(this);
        }
    }

    public abstract class LoopRegion : Region
    {
        /// <summary>
        /// CreatePatch may be null, while ReferencedSources reads UpdatePatch in both branches.
        /// </summary>
        public Patch CreatePatch;
        public Patch UpdatePatch;

        /// <summary>
        /// Helper type for the state pins.
        /// </summary>
        public ProductType PrivateHelperType;

        /// <summary>
        /// CollectionInputs are the input Pin on this region node in fact.
        /// These input pin's are only used for pin creation and to determine the type
        /// of the pads.
        ///
        /// also:
        /// The collectioninputs sent to the create and update LinkPatch are
        /// the IterationPins in fact
        /// </summary>
        public LoopRegion(string name) : base(name)
        {
        }

        public void Copy(LoopRegion region)
        {
            CreatePatch = region.CreatePatch;
            UpdatePatch = region.UpdatePatch;
            PrivateHelperType = region.PrivateHelperType;
            base.Copy(region);
        }

        public override IEnumerable<DataHub> ReferencedSources
        {
            get
            {
                // Distinct drops a source that both patches reference, so a hub used in create and
                // in update is listed once.
                if (CreatePatch != null)
                    return CreatePatch.ReferencedSources.Concat(UpdatePatch.ReferencedSources).Distinct();
                else
                    return UpdatePatch.ReferencedSources;
            }
        }

        public IEnumerable<Pin> CollectionInputs
        {
            get
            {
                // The into clause starts a query continuation, so the second p is the related pin,
                // not a patch. Only related pins that have no RelatedPin of their own are kept,
                // and Distinct merges a pin that pads in several patches relate to.
                return
                    (from p in this.Patches()
                    from pad in p.Inlets.OfType<RelatedPad>()
                    where pad.RelatedPin != null
                    select pad.RelatedPin into p
                    where p.RelatedPin == null
                    select p
                    ).Distinct();
            }
        }

        public IEnumerable<Pin> CollectionOutputs
        {
            get
            {
                // The same query as CollectionInputs, run over outlet pads instead of inlet pads.
                return
                    (from p in this.Patches()
                    from pad in p.Outlets.OfType<RelatedPad>()
                    where pad.RelatedPin != null
                    select pad.RelatedPin into p
                    where p.RelatedPin == null
                    select p
                    ).Distinct();
            }
        }
    }

    public class ForLoopRegion : LoopRegion
    {
        /// <summary>
        /// Copied by reference in Copy, like the other region fields.
        /// </summary>
        public Pin IterationCountPin;

        public ForLoopRegion(string name) : base(name)
        {
        }

        public void Copy(ForLoopRegion region)
        {
            IterationCountPin = region.IterationCountPin;
            base.Copy(region);
        }

        public override void Dispatch(IPatchVisitor visitor)
        {
            visitor.Visit(this);
        }
    }

    public class ForEachLoopRegion : LoopRegion
    {
        public ForEachLoopRegion(string name) : base(name)
        {
        }

        public void Copy(ForEachLoopRegion region)
        {
            base.Copy(region);
        }

        public override void Dispatch(IPatchVisitor visitor)
        {
            visitor.Visit(this);
        }
    }

    /// <summary>
    /// Has the same create/update patch pair and ReferencedSources logic as LoopRegion but derives
    /// from Region directly, and adds a map from pads to split or join nodes.
    /// </summary>
    public class VectorRegion : Region
    {
        public Patch CreatePatch;
        public Patch UpdatePatch;

        /// <summary>
        /// Helper type for the state pins.
        /// </summary>
        public ProductType PrivateHelperType;

        /// <summary>
        /// CollectionInputs are the input Pin on this region node in fact.
        /// These input pin's are only used for pin creation and to determine the type
        /// of the pads
        ///
        /// also:
        /// The collectioninputs sent to the create and update LinkPatch are
        /// the split nodes in fact
        /// </summary>
        public Dictionary<Pad, OperationApplication> SplitAndJoinNodes = new Dictionary<Pad, OperationApplication>();

        public VectorRegion(string name) : base(name)
        {
        }

        public void Copy(VectorRegion region)
        {
            CreatePatch = region.CreatePatch;
            UpdatePatch = region.UpdatePatch;
            PrivateHelperType = region.PrivateHelperType;
            // Add throws ArgumentException if the target already holds a key; on a freshly
            // constructed region the map starts empty. Keys and values stay the source's own pads
            // and nodes.
            foreach (var kv in region.SplitAndJoinNodes)
                SplitAndJoinNodes.Add(kv.Key, kv.Value);
            base.Copy(region);
        }

        public override IEnumerable<DataHub> ReferencedSources
        {
            get
            {
                if (CreatePatch != null)
                    return CreatePatch.ReferencedSources.Concat(UpdatePatch.ReferencedSources).Distinct();
                else
                    return UpdatePatch.ReferencedSources;
            }
        }

        public IEnumerable<Pin> VectorInputs
        {
            get
            {
                // Same shape as LoopRegion.CollectionInputs: related pins of inlet pads that have
                // no RelatedPin themselves, with duplicates removed.
                return
                    (from p in this.Patches()
                    from pad in p.Inlets.OfType<RelatedPad>()
                    where pad.RelatedPin != null
                    select pad.RelatedPin into p
                    where p.RelatedPin == null
                    select p
                    ).Distinct();
            }
        }

        public IEnumerable<Pin> VectorOutputs
        {
            get
            {
                return
                    (from p in this.Patches()
                    from pad in p.Outlets.OfType<RelatedPad>()
                    where pad.RelatedPin != null
                    select pad.RelatedPin into p
                    where p.RelatedPin == null
                    select p
                    ).Distinct();
            }
        }

        public override void Dispatch(IPatchVisitor visitor)
        {
            visitor.Visit(this);
        }
    }

    public class IfElseRegion : Region
    {
        /// <summary>
        /// Set by reference in Copy, together with TruePatch.
        /// </summary>
        public Pin ConditionPin;
        public Patch TruePatch;

        public IfElseRegion(string name) : base(name)
        {
        }

        public void Copy(IfElseRegion region)
        {
            ConditionPin = region.ConditionPin;
            TruePatch = region.TruePatch;
            base.Copy(region);
        }

        /// <summary>
        /// Only TruePatch is consulted, and a null TruePatch throws.
        /// </summary>
        public override IEnumerable<DataHub> ReferencedSources
        {
            get { return TruePatch.ReferencedSources; }
        }

        public override void Dispatch(IPatchVisitor visitor)
        {
            visitor.Visit(this);
        }
    }
}
