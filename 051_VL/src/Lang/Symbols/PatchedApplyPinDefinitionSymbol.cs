/*
 * Defines the boolean Apply pin that a patch exposes, with default value true and a hidden inside
 * view. The pin counts as unused when the base says so or when
 * PatchAndDataflowHelpers.SupportsApplyPin rejects the containing patch's inputs and outputs. That
 * check goes through InterlockedHelper.CacheNoLock, with the nullable field passed by ref as its
 * backing store.
 */
using System.Linq;
using VL.Model;
using VL.Core;

namespace VL.Lang.Symbols
{
    sealed class PatchedApplyPinDefinitionSymbol : PatchedPinDefinitionSymbol
    {
        private bool? FInAndOutputTypesMatch;

        internal PatchedApplyPinDefinitionSymbol(PatchedPatchSymbol containingPatch)
            :  base(containingPatch, ElementKind.ApplyPin)
        {
        }

        public override object DefaultValue => true;

        public override NameAndVersion Name => "Apply";

        public override ITypeSymbol Type => SymbolSource.Host.Boolean;

        public override bool IsUnused => base.IsUnused || !InAndOutputTypesMatch;

        public bool InAndOutputTypesMatch => InterlockedHelper.CacheNoLock<bool>(ref FInAndOutputTypesMatch, GetInAndOutputTypesMatch);

        /// <summary>
        /// From outside, the pin is only optional when the patch has at least one input. Otherwise
        /// it is visible.
        /// </summary>
        public override PinVisibility VisibilityOutside => ContainingPatch.Inputs.Any() ? PinVisibility.Optional : PinVisibility.Visible;

        public override PinVisibility VisibilityInside => PinVisibility.Hidden;

        private bool GetInAndOutputTypesMatch()
        {
            return PatchAndDataflowHelpers.SupportsApplyPin(ContainingPatch.Inputs, ContainingPatch.Outputs);
        }
    }
}
