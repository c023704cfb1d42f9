/*
 * Represents the state pin of a member operation, named "Input" or "Output" and typed as the
 * operation's containing type. Outside the operation it is normally shown. The exception is the
 * output of an immutable type's non-create operation whose sink pads write no field.
 */
using System;
using System.Linq;
using VL.Core;
using VL.Model;

namespace VL.Lang.Symbols
{
    sealed class PatchedStatePinDefinitionSymbol : PatchedPinDefinitionSymbol
    {
        internal PatchedStatePinDefinitionSymbol(PatchedMemberOperationDefinitionSymbol containingPatch, ElementKind kind) : base(containingPatch, kind)
        {
        }

        public new PatchedMemberOperationDefinitionSymbol ContainingPatch => base.ContainingPatch as PatchedMemberOperationDefinitionSymbol;

        public IConcreteTypeSymbol ContainingType => ContainingPatch.ContainingType;

        public override NameAndVersion Name => (NameAndVersion)(this.IsInput ? "Input" : "Output");

        public override ITypeSymbol Type => ContainingType;

        public override PinVisibility VisibilityOutside
        {
            get
            {
                // An immutable type's state output matters only when the operation yields a
                // changed instance. Create operations always show it, while other operations hide
                // it unless some sink pad's slot refers to a field.
                if (ContainingType.IsImmutableDefinition && this.IsOutput)
                {
                    if (!ContainingPatch.IsCreate)
                    {
                        var constructor = PatchAndDataflowHelpers.GetSinkPads(ContainingPatch);
                        if (!constructor.Any(p => p.Slot?.Field != null))
                        {
                            return PinVisibility.Hidden;
                        }
                    }
                }
                return PinVisibility.Show;
            }
        }

        /// <summary>
        /// Inside the operation the state pin is always optional, whatever the outside visibility.
        /// </summary>
        public override PinVisibility VisibilityInside => PinVisibility.Optional;
    }
}
