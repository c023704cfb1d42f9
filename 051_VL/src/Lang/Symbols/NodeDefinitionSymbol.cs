/*
 * Abstract base for node definitions. It holds input and output pin definitions, generic type
 * parameters and templates, and derives state, genericity and specialization answers from them.
 * Most flag setters call ThrowIfFrozen, and Freeze also freezes the generic parameters, so
 * configuration has to be done before freezing. As a resolver it looks names up only among its own
 * pins.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using VL.Core;
using VL.Model;

namespace VL.Lang.Symbols
{
    public abstract class NodeDefinitionSymbol : DefinitionSymbol, IResolver, INodeDefinitionSymbol
    {
        private IConcreteTypeSymbol FContainingType;
        private bool FBoundToType;
        private bool FShowCategory;
        private bool FSupportsBorderControlPoints;
        private INodeDefinitionSymbol FUnspecializedVersion;

        public ImmutableArray<PinDefinitionSymbol> Inputs { get; internal set; }
        public ImmutableArray<PinDefinitionSymbol> Outputs { get; internal set; }
        public ImmutableArray<TypeParameterSymbol> GenericParameters { get; set; } = ImmutableArray<TypeParameterSymbol>.Empty;

        public ImmutableArray<IPatchTemplate> Templates { get; internal set; } = ImmutableArray<IPatchTemplate>.Empty;

        public NodeDefinitionSymbol(ElementKind kind, ISymbol parent, NameAndVersion name, Category category)
            : base(kind, parent, name, category)
        {
            // A definition declared directly inside a concrete type starts bound to it; Copy may
            // overwrite this later.
            IsBoundToType = parent is IConcreteTypeSymbol;
        }

        /// <summary>
        /// Runs after base.Copy. IsBoundToType, ShowCategory and UnspecializedVersion go through
        /// ThrowIfFrozen, so the target must still be unfrozen. FContainingType is copied raw: a
        /// source that only fell back to its parent passes on null, and the target then falls back
        /// to its own parent.
        /// </summary>
        public void Copy(NodeDefinitionSymbol nodeDefinition)
        {
            base.Copy(nodeDefinition);


            FContainingType = nodeDefinition.FContainingType;
            GenericParameters = nodeDefinition.GenericParameters;
            IsBoundToType = nodeDefinition.IsBoundToType;
            ShowCategory = nodeDefinition.ShowCategory;
            UnspecializedVersion = nodeDefinition.UnspecializedVersion;
            RegionStateType = nodeDefinition.RegionStateType;
        }

        /// <summary>
        /// The lengths are cast to ushort, so counts above 65535 wrap around.
        /// </summary>
        public ushort InputCount => (ushort)Inputs.Length;
        public ushort OutputCount => (ushort)Outputs.Length;
        /// <summary>
        /// True if any input or output pin carries the StatePin flag.
        /// </summary>
        public bool HasState => Inputs.Any(p => p.IsState) || Outputs.Any(p => p.IsState);

        public IEnumerable<PinDefinitionSymbol> Pins => Inputs.Concat(Outputs);

        /// <summary>
        /// Returns the first state pin in order, or null when there is none.
        /// </summary>
        public PinDefinitionSymbol StateInput => Inputs.FirstOrDefault(p => p.IsState);
        public PinDefinitionSymbol StateOutput => Outputs.FirstOrDefault(p => p.IsState);

        public IEnumerable<IGrouping<string, IPinDefinitionSymbol>> PinGroups => PatchAndDataflowHelpers.GetPinGroups(this);

        public ITypeSymbol RegionStateType { get; private set; }

        /// <summary>
        /// Prefers the state output's type over the state input's, and gives null when the node has
        /// no state pin.
        /// </summary>
        public virtual ITypeSymbol StateType => (StateOutput ?? StateInput)?.Type;

        public IConcreteTypeSymbol ContainingType
        {
            // An explicitly set containing type wins. Otherwise it is the parent if that is a
            // concrete type, else null.
            get { return FContainingType ?? Parent as IConcreteTypeSymbol; }
            set
            {
                ThrowIfFrozen();
                FContainingType = value;
            }
        }

        public bool IsSpecialized => UnspecializedVersion != null;

        public bool IsBoundToType
        {
            get { return FBoundToType; }
            set
            {
                ThrowIfFrozen();
                FBoundToType = value;
            }
        }

        public bool ShowCategory
        {
            get { return FShowCategory; }
            set
            {
                ThrowIfFrozen();
                FShowCategory = value;
            }
        }

        public bool SupportsBorderControlPoints
        {
            get { return FSupportsBorderControlPoints; }
            set
            {
                ThrowIfFrozen();
                FSupportsBorderControlPoints = value;
            }
        }

        IReadOnlyList<ITypeParameterSymbol> INodeDefinitionSymbol.TypeParameters => GenericParameters;

        public INodeDefinitionSymbol UnspecializedVersion
        {
            get { return FUnspecializedVersion; }
            internal set
            {
                ThrowIfFrozen();
                FUnspecializedVersion = value;
            }
        }
        /// <summary>
        /// Generic if there are type parameters or node parameters. NodeParameters is empty here,
        /// so only an override can make it count.
        /// </summary>
        public bool IsGeneric => GenericParameters.Any() || NodeParameters.Any();

        public virtual IReadOnlyList<INodeDefinitionSymbol> NodeParameters => System.Array.Empty<INodeDefinitionSymbol>();

        public bool IsAdaptiveLeave => PatchAndDataflowHelpers.GetIsAdaptiveLeave(this);

        IReadOnlyList<IPinDefinitionSymbol> INodeDefinitionSymbol.Inputs => Inputs;
        IReadOnlyList<IPinDefinitionSymbol> INodeDefinitionSymbol.Outputs => Outputs;
        IEnumerable<IPatchTemplate> INodeDefinitionSymbol.Templates => Templates;

        public IReadOnlyList<ITypeSymbol> TypeArguments => System.Array.Empty<ITypeSymbol>();

        public IReadOnlyList<INodeDefinitionSymbol> NodeArguments => System.Array.Empty<INodeDefinitionSymbol>();

        /// <summary>
        /// When base.Freeze returns true, this returns true at once and leaves the generic
        /// parameters alone. Otherwise it freezes each of them and returns false.
        /// </summary>
        public override bool Freeze()
        {
            if (base.Freeze())
                return true;

            foreach (var gp in GenericParameters)
                gp.Freeze();

            return false;
        }

        /// <summary>
        /// Searches inputs then outputs through FilterByNameAndType with IPinSymbol as the type
        /// argument, passing matchSubString through.
        /// </summary>
        public System.Collections.Generic.IEnumerable<INamedSymbol> ResolveByName(string name, bool matchSubString = false)
            => Pins.FilterByNameAndType<IPinSymbol>(name, matchSubString);
    }
}
