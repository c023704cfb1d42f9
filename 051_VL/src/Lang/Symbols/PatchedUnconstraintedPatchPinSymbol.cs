/*
 * A patch pin whose name and direction come straight from its element. It is state only when
 * constructed with isState, which ORs the StatePin flag into its reported kind.
 */
namespace VL.Lang.Symbols;

using VL.Model;
using VL.Model.Internal;

sealed class PatchedUnconstraintedPatchPinSymbol : PatchedPatchPinSymbol
{
    ElementKind FStateFlag;

    public PatchedUnconstraintedPatchPinSymbol(PatchSymbol containingPatch, IPin pin, bool isState, PatchSymbol rootPatch)
        : base(containingPatch, pin, rootPatch)
    {
        // The default flag leaves the element's kind unchanged, so GetIsState then depends on the
        // element's own flags.
        this.FStateFlag = isState ? ElementKind.StatePin : default;
    }

    public override string Name => Element.Name;

    public override ElementKind Kind => Element.Kind | this.FStateFlag;

    public override bool IsInput => Element.IsInput;

    public override bool IsOutput => Element.IsOutput;

    protected override bool GetIsState() => this.Kind.HasFlagFast(ElementKind.StatePin);
}
