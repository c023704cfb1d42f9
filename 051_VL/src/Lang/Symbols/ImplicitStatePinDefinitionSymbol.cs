/*
 * An implicit state pin of a layer operation whose type is the instance type of the operation's
 * patched containing type. Input pins pass the instance as this, and other pins return it. The pin
 * has no element of its own and reports the operation's element instead. Its visibility holds the
 * field's default until ComputeVisibility is called with a patch.
 */
namespace VL.Lang.Symbols
{
    sealed class ImplicitStatePinDefinitionSymbol : VirtualPinDefinitionSymbol
    {
        Model.PinVisibility FVisibility;

        internal ImplicitStatePinDefinitionSymbol(LayerOperationDefinitionSymbol operation, Model.ElementKind kind, string name) : base(operation)
        {
            Kind = kind;
            Name = name;
        }

        /// <summary>
        /// This is null when the base Parent is not a LayerOperationDefinitionSymbol, and Element,
        /// ContainingNode and ContainingType all read through it.
        /// </summary>
        public new LayerOperationDefinitionSymbol Parent => base.Parent as LayerOperationDefinitionSymbol;

        public override Model.IElement Element => Parent.Element;

        public override INodeDefinitionSymbol ContainingNode => Parent;

        public override Model.ElementKind Kind { get; }

        public PatchedConcreteTypeSymbol ContainingType => Parent.ContainingType;

        public override string Name { get; }

        public override ITypeSymbol Type => ContainingType.InstanceType;

        public override Model.PinVisibility Visibility => FVisibility;

        public override Model.PinExpositionMode Exposition => Model.PinExpositionMode.IncludeInNode;

        public override ParameterModifier Modifier => IsInput ? ParameterModifier.@this : ParameterModifier.@return;

        public void ComputeVisibility(PatchSymbol patch)
        {
            var visibility = Model.PinVisibility.Hidden;

            // Only an output pin of an immutable type, on a non-null patch that is a splitter or
            // getter, becomes Optional. Every other case, including a null patch, stays Hidden.
            if (ContainingType.IsImmutableDefinition &&
                IsOutput &&
                patch != null &&
                (patch.IsSplitter || patch.IsGetter))
            {
                visibility = Model.PinVisibility.Optional;
            }

            FVisibility = visibility;
        }
    }
}
