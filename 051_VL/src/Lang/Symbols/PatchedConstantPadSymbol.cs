/*
 * Symbol for a constant pad, which has no slot. Its type is taken from the constant's runtime
 * value, then from its annotation, and otherwise from a fresh type parameter.
 */
using VL.Model;

namespace VL.Lang.Symbols
{
    sealed class PatchedConstantPadSymbol : PatchedPadSymbol
    {
        ITypeSymbol FInstancedType;

        public PatchedConstantPadSymbol(PatchedPatchSymbol containingPatch, Pad pad) : base(containingPatch, pad)
        {
        }

        public override ISlotSymbol Slot => null;

        protected override ITypeSymbol InstancedType
        {
            get
            {
                // The type is computed once and then kept in FInstancedType for later calls.
                return InterlockedHelper.CacheNoLock(ref FInstancedType, () =>
                {
                    var constant = ConstantValue;
                    var dotNetType = constant?.GetType();
                    // A non-null constant's .NET type wins over the annotation. Only when the
                    // constant is null, or its type can't be mapped, is the annotated type used.
                    // After that comes a parameter named "T" plus the pad name.
                    return dotNetType?.ToVlType()
                        ?? AnnotatedType?.InstantiateAndSpecializeIfNeccessary()
                        ?? new TypeParameterSymbol(null, $"T{Name}");
                });
            }
        }
    }
}
