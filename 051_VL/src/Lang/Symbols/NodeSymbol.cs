/*
 * Instance of a node definition placed under a parent symbol, taking its kind and name from that
 * definition. Its pins, control points, fragments, patches and links are assigned after
 * construction and default to empty. Combined views such as Pins, ControlPoints and Symbols are
 * rebuilt as concatenations on each read. State pins and the state type are looked up through
 * PatchAndDataflowHelpers.
 */
using System.Collections.Generic;
using System.Linq;
using VL.Model;

namespace VL.Lang.Symbols
{
    public sealed class NodeSymbol : NamedSymbol, INodeSymbol
    {
        public NodeSymbol(ISymbol parent, INodeDefinitionSymbol definition) : base(definition.Kind, parent, definition.Name)
        {
            NodeDefinition = definition;
        }

        public INodeDefinitionSymbol NodeDefinition { get; }
        public IEnumerable<IFragmentSymbol> Fragments { get; set; } = Enumerable.Empty<IFragmentSymbol>();
        public IEnumerable<ILinkSymbol> IngoingLinks { get; set; } = Enumerable.Empty<ILinkSymbol>();
        public IEnumerable<IBorderControlPointSymbol> InputControlPoints { get; set; } = Enumerable.Empty<IBorderControlPointSymbol>();
        public List<IPinSymbol> Inputs { get; set; } = new List<IPinSymbol>();
        public IEnumerable<IBorderControlPointSymbol> OutputControlPoints { get; set; } = Enumerable.Empty<IBorderControlPointSymbol>();

        public IEnumerable<IBorderControlPointSymbol> ControlPoints => InputControlPoints.Concat(OutputControlPoints);

        public List<IPinSymbol> Outputs { get; set; } = new List<IPinSymbol>();
        public IEnumerable<IPatchSymbol> Patches { get; set; } = Enumerable.Empty<IPatchSymbol>();
        public IEnumerable<IPinSymbol> Pins => Inputs.Concat(Outputs);
        public IEnumerable<IGrouping<string, IPinSymbol>> PinGroups { get; set; } = Enumerable.Empty<IGrouping<string, IPinSymbol>>();

        IReadOnlyList<IPinSymbol> INodeSymbol.Inputs => Inputs;
        IReadOnlyList<IPinSymbol> INodeSymbol.Outputs => Outputs;
        /// <summary>
        /// The order is inputs, outputs, input control points, output control points, fragments,
        /// then patches.
        /// </summary>
        public IEnumerable<ISymbol> Symbols => Pins.Concat(ControlPoints).Concat(Fragments).Concat(Patches);
        /// <summary>
        /// Whether the node is a process comes only from the runtime type of its definition.
        /// </summary>
        public bool IsProcess => NodeDefinition is IProcessDefinitionSymbol;
        /// <summary>
        /// A node counts as a region as soon as it has any patch.
        /// </summary>
        public bool IsRegion => Patches.Any();

        public IConcreteTypeSymbol PrivateHelperType { get; set; }

        public override T Dispatch<T>(ISymbolVisitor<T> visitor) => visitor.Visit(this);

        public IPinSymbol StateInput => PatchAndDataflowHelpers.GetStateInput(this);
        public IPinSymbol StateOutput => PatchAndDataflowHelpers.GetStateOutput(this);
        public ITypeSymbol StateType => PatchAndDataflowHelpers.GetStateType(this);
    }
}
