/*
 * A patch pin that is always state and always hidden, with its direction read from the InputPin
 * and OutputPin flags of the element's kind.
 */
namespace VL.Lang.Symbols;

using VL.Model;
using VL.Model.Internal;

sealed class PatchedStatePatchPinSymbol : PatchedPatchPinSymbol
{
    public PatchedStatePatchPinSymbol(PatchSymbol containingPatch, IPin pin, PatchSymbol rootPatch)
        : base(containingPatch, pin, rootPatch)
    {}

    public override bool IsInput => Kind.HasFlagFast(ElementKind.InputPin);

    public override bool IsOutput => Kind.HasFlagFast(ElementKind.OutputPin);

    public override ElementKind Kind => Element.Kind;

    public override PinVisibility Visibility => PinVisibility.Hidden;

    protected override bool GetIsState() => true;
}
