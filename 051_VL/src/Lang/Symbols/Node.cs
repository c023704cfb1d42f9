/*
 * Nodes with ordered input and output pin lists, a node type and an AutoEvaluate flag, plus
 * derived views over those pins: regular pins, state pins and pin groups. NodeInNode places a node
 * inside a Patch. NodeApplication ties it to a NodeDefinition that supplies its help text, and the
 * generic subclass holds a typed Definition that it renders in its own place. Freeze freezes every
 * pin, makes both lists read-only and caches the pin-group count, so grouping queries on a frozen
 * node do not walk the pins again.
 */
using System.Collections.Generic;
using System.Linq;
using VL.Lang.Model;

namespace VL.Lang.Symbols
{
    public abstract class Node : CategorizableSymbol
    {
        private IList<Pin> FInputs;
        private IList<Pin> FOutputs;
        private ushort FPinGroupCount;
        private NodeType FNodeType;
        private bool FAutoEvaluate;

        /// <summary>
        /// The base constructor gets the parent category. The node type goes through the private
        /// checked setter, which can't throw here because the node is new.
        /// </summary>
        public Node(NodeType nodetype, Category parent) : base(parent)
        {
            this.NodeType = nodetype;
            this.FInputs = new List<Pin>();
            this.FOutputs = new List<Pin>();
        }

        public void Copy(Node node)
        {
            base.Copy(node);

            this.Inputs.AssignFrom(node.Inputs);
            this.Outputs.AssignFrom(node.Outputs);
            this.NodeType = node.NodeType;
            this.AutoEvaluate = node.AutoEvaluate;
        }

        public IList<Pin> Inputs
        {
            get { return FInputs; }
        }

        /// <summary>
        /// The count is cast to ushort, so it is only meaningful for up to 65535 pins.
        /// </summary>
        public ushort InputCount
        {
            get { return (ushort)FInputs.Count; }
        }

        public IList<Pin> Outputs
        {
            get { return FOutputs; }
        }

        public ushort OutputCount
        {
            get { return (ushort)FOutputs.Count; }
        }

        /// <summary>
        /// This collects the distinct non-zero Group values across inputs and outputs. For example,
        /// pins with groups 0, 1, 1 and 2 give 1 and 2, so the count is 2.
        /// </summary>
        public IEnumerable<ushort> PinGroups
        {
            get { return this.InAndOutputs.Where(p => p.Group > 0).Select(p => p.Group).Distinct(); }
        }

        public ushort PinGroupCount
        {
            // Before freezing, the count is recounted on every call. After freezing, it returns
            // the value that Freeze stored.
            get { return IsFrozen ? FPinGroupCount : (ushort)this.PinGroups.Count(); }
        }

        public bool HasPinGroup
        {
            get { return PinGroupCount > 0; }
        }

        public IEnumerable<Pin> InAndOutputs
        {
            get { return Inputs.Concat(Outputs); }
        }

        /// <summary>
        /// Inputs drop both state pins and the Enabled pin. Outputs drop only state pins, because
        /// an Enabled pin is only checked on the input side.
        /// </summary>
        public IEnumerable<Pin> RegularInputs
        {
            get
            {
                return Inputs.Where(i => !i.IsState && !i.IsEnabledPin);
            }
        }

        public IEnumerable<Pin> RegularOutputs
        {
            get
            {
                return Outputs.Where(o => !o.IsState);
            }
        }

        public NodeType NodeType
        {
            get { return FNodeType; }
            private set { ThrowIfFrozen(); FNodeType = value; }
        }

        public bool AutoEvaluate
        {
            get { return FAutoEvaluate; }
            set { ThrowIfFrozen(); FAutoEvaluate = value; }
        }

        /// <summary>
        /// This is true when any input or output is marked as state.
        /// </summary>
        public bool HasState
        {
            get { return Inputs.Any(p => p.IsState) || Outputs.Any(p => p.IsState); }
        }

        /// <summary>
        /// The type of the state - might be <c>null</c>.
        /// </summary>
        public Type StateType
        {
            get
            {
                // The state output's type is preferred and the state input's type is the fallback.
                // A node with neither gives null.
                var p = StateOutput ?? StateInput;
                return p == null ? null : p.Type;
            }
        }

        /// <summary>
        /// Will be <c>null</c> if node has no state.
        /// </summary>
        public Pin StateInput
        {
            get
            {
                return Inputs.FirstOrDefault(p => p.IsState);
            }
        }

        /// <summary>
        /// Will be <c>null</c> if node has no state.
        /// </summary>
        public Pin StateOutput
        {
            get
            {
                return Outputs.FirstOrDefault(p => p.IsState);
            }
        }

        /// <summary>
        /// The guard returns early for a node that is already frozen, so pins are not frozen twice
        /// and the lists are not wrapped again.
        /// </summary>
        public override void Freeze()
        {
            if (IsFrozen)
                return;

            var inputs = FInputs as List<Pin>;
            if (inputs != null)
            {
                foreach (var pin in inputs)
                {
                    pin.Freeze();
                }
                this.FInputs = inputs.AsReadOnly();
            }

            var outputs = FOutputs as List<Pin>;
            if (outputs != null)
            {
                // At this point this.Outputs is still the same List instance as outputs, so the
                // loop covers the pins about to be wrapped.
                foreach (var pin in this.Outputs)
                {
                    pin.Freeze();
                }
                this.FOutputs = outputs.AsReadOnly();
            }
            // This is computed before base.Freeze. Once IsFrozen reports true, PinGroupCount only
            // reads this field and no longer counts.
            this.FPinGroupCount = this.PinGroupCount;
            base.Freeze();
        }
    }

    /// <summary>
    /// A node that lives inside a Patch. It passes a null category to Node, since its place is
    /// given by Owner rather than by a category.
    /// </summary>
    public abstract class NodeInNode : Node
    {
        public Patch Owner { get; set; }

        /// <summary>
        /// This exposes the symbol's Source as a VLCodeElement. It is null when the source is of
        /// another type.
        /// </summary>
        public VLCodeElement VLPatchCastForMainThread
        {
            get { return this.Source as VLCodeElement; }
            set { this.Source = value; }
        }

        public NodeInNode(NodeType nodetype, Patch owner) : base(nodetype, null)
        {
            this.Owner = owner;
        }

        public void Copy(NodeInNode node)
        {
            base.Copy(node);
            this.Owner = node.Owner;
        }

        /// <summary>
        /// This is true by default. ProcessApplication overrides it to false, because its pins
        /// appear on its nested operations.
        /// </summary>
        public virtual bool OwnsPins
        {
            get { return true; }
        }
    }

    /// <summary>
    /// A node of type Application whose meaning comes from a definition.
    /// </summary>
    public abstract class NodeApplication : NodeInNode
    {
        public abstract NodeDefinition NodeDefinition { get; }
        public NodeReference NodeReference { get; set; }

        public NodeApplication(Patch owner) : base(NodeType.Application, owner) { }

        public void Copy(NodeApplication application)
        {
            base.Copy(application);

            this.NodeReference = application.NodeReference;
        }

        /// <summary>
        /// Help is read from the definition and is null when there is none. The setter still stores
        /// into base, but this getter never returns that stored value.
        /// </summary>
        public override string Help
        {
            get
            {
                if (NodeDefinition != null)
                    return NodeDefinition.Help;

                return null;
            }
            set
            {
                base.Help = value;
            }
        }
    }

    /// <summary>
    /// This adds a strongly typed Definition and exposes it through the abstract NodeDefinition
    /// property.
    /// </summary>
    public abstract class NodeApplication<TNodeDefinition, TVLNodeApplication> : NodeApplication
        where TNodeDefinition : NodeDefinition
        where TVLNodeApplication : VLNodeApplication
    {
        public NodeApplication(Patch owner) : base(owner) { }

        public void Copy(NodeApplication<TNodeDefinition, TVLNodeApplication> application)
        {
            base.Copy(application);

            this.Definition = application.Definition;
        }

        public TNodeDefinition Definition { get; set; }

        public override NodeDefinition NodeDefinition { get { return Definition; } }

        /// <summary>
        /// Dumps the definition - nothing more - we are only interested in the resulting definition!
        /// </summary>
        internal override void AppendToRendering<T>(SymbolRendering r, System.Text.StringBuilder b)
        {
            // SymbolRendering is used as a nullable elsewhere, so it is a struct. Switching off
            // the parameter count therefore changes only this call's copy.
            if (Definition != null)
            {
                r.IncludeParameterCount = false;
                Definition.AppendToRendering<NodeDefinition>(r, b);
            }
            else
                b.Append(this.Name);
        }

        /// <summary>
        /// The source is appended as " - source" only when a definition exists, the tooltip setting
        /// is on and GetSymbolSource gives a non-null value. Otherwise the input string comes back
        /// unchanged.
        /// </summary>
        protected string ShowSymbolSource(string result)
        {
            if (NodeDefinition != null)
                if (VL.Core.Properties.Settings.Default.TooltipShowSymbolSource)
                {
                    var source = this.NodeDefinition.GetSymbolSource();
                    if (source != null)
                        result += string.Format(" - {0}", source);
                }
            return result;
        }
    }
}
