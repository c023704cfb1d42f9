/*
 * Symbol for an outbox pad, which has no slot. Its type comes only from its annotation, or else
 * from a fresh type parameter.
 */
using VL.Model;

namespace VL.Lang.Symbols
{
    sealed class PatchedOutboxPadSymbol : PatchedPadSymbol
    {
        ITypeSymbol FInstancedType;

        public PatchedOutboxPadSymbol(PatchedPatchSymbol containingPatch, Pad pad) : base(containingPatch, pad)
        {
        }

        public override ISlotSymbol Slot => null;

        protected override ITypeSymbol InstancedType
        {
            get
            {
                // The result is cached in FInstancedType. With no annotated type, the fallback is
                // a type parameter named "T" followed by the pad's name.
                return InterlockedHelper.CacheNoLock(ref FInstancedType, () =>
                {
                    return AnnotatedType?.InstantiateAndSpecializeIfNeccessary()
                        ?? new TypeParameterSymbol(null, $"T{Name}");
                });
            }
        }
    }
}
