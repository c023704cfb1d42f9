/*
 * Symbol for a patch pin that carries the node context. Its name, kind and direction are read
 * straight from the model pin. The pin is fixed as hidden from outside, locally exposed and not
 * part of the state, and its instanced type is always the platform's NodeContext type.
 */
using VL.Model;
using VL.MutableModel;

namespace VL.Lang.Symbols
{
    sealed class PatchedNodeContextPatchPinSymbol : PatchedPatchPinSymbol
    {
        public PatchedNodeContextPatchPinSymbol(PatchSymbol containingPatch, IPin pin)
            : base(containingPatch, pin)
        {
        }

        public override string Name => Element.Name;

        public override ElementKind Kind => Element.Kind;

        public override bool IsInput => Element.IsInput;

        public override bool IsOutput => Element.IsOutput;

        public override PinVisibility VisibilityOutside => PinVisibility.Hidden;

        public override PinExpositionMode Exposition => PinExpositionMode.Local;

        protected override bool GetIsState()
        {
            return false;
        }

        protected override ITypeSymbol GetInstancedType()
        {
            return PlatformTypes.NodeContext; 
        }
    }
}
