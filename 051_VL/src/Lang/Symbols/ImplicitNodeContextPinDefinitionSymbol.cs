/*
 * A pin definition with no patch element behind it: a fixed input pin called "Node Context" whose
 * type comes from the platform's NodeContext type.
 */
namespace VL.Lang.Symbols
{
    sealed class ImplicitNodeContextPinDefinitionSymbol : VirtualPinDefinitionSymbol
    {
        public ImplicitNodeContextPinDefinitionSymbol(INodeDefinitionSymbol containingNode, IPlatformTypes platformTypes) : base(containingNode)
        {
            // The node goes to the base as Parent and is also kept here, so Parent and
            // ContainingNode return the same object.
            ContainingNode = containingNode;
            // The type is looked up once at construction, and the Type property returns this
            // stored value.
            Type = platformTypes.NodeContext;
        }

        public override Model.ElementKind Kind => Model.ElementKind.InputPin;

        public override string Name => "Node Context";

        public override ITypeSymbol Type { get; }

        public override INodeDefinitionSymbol ContainingNode { get; }

        public override Model.PinVisibility Visibility => Model.PinVisibility.OptionalVanishing;

        public override Model.PinExpositionMode Exposition => Model.PinExpositionMode.IncludeInNode;

        public override ParameterModifier Modifier => ParameterModifier.None;
    }
}
