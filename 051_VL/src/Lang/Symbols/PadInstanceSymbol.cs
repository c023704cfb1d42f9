/*
 * Wraps a pad for one patch instance and resolves its slot and its type for that instance.
 */
using VL.Model;

namespace VL.Lang.Symbols
{
    public sealed class PadInstanceSymbol : DataHubInstanceSymbol, IPadSymbol
    {
        public PadInstanceSymbol(PatchInstanceSymbol containingPatch, IDataHubSymbol orginalSymbol)
            : base(orginalSymbol)
        {
            ContainingPatch = containingPatch;
        }

        public new IPadSymbol OriginalSymbol => FOriginalSymbol as IPadSymbol;

        public override PatchInstanceSymbol ContainingPatch { get; }

        public override ISymbol Parent => ContainingPatch;

        public bool IsConstant => OriginalSymbol.IsConstant;

        public override Model.CompileTimeValue Value => OriginalSymbol.Value;

        ISlotSymbol FSlot;
        /// <summary>
        /// Null when the original has no slot. Otherwise the root map supplies the slot instance,
        /// or the original slot itself when slots are not instantiated. A null lookup is not stored
        /// and is tried again on the next read.
        /// </summary>
        public ISlotSymbol Slot => 
            OriginalSymbol.Slot is object ? 
            FSlot ?? InterlockedHelper.Init(ref FSlot, RootPatch.GetInstanceSymbol(OriginalSymbol.Slot)) : 
            null;

        ITypeSymbol FType;
        /// <summary>
        /// Prefers the slot's type; without a slot, the original type is cloned with the TypeMap.
        /// </summary>
        public ITypeSymbol Type => FType ?? InterlockedHelper.Init(ref FType, Slot?.Type ?? OriginalSymbol.Type.CreateCloneBySubstitution(ContainingPatch.TypeMap));

        public override T Dispatch<T>(ISymbolVisitor<T> visitor) => visitor.Visit(this);

        public override int GetHashCode() => OriginalSymbol.GetHashCode();

        public override bool Equals(object obj)
        {
            if (object.ReferenceEquals(this, obj))
                return true;
            return Equals(obj as PadInstanceSymbol);
        }
    }
}
