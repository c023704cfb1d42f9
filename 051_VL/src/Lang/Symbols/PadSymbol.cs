/*
 * Pad bound to a slot, taking its name, and its type for both sink and source, from that slot. It
 * can always be both sink and source and is never synchronous. Whether it acts as sink or source
 * at a given moment is decided by PatchAndDataflowHelpers.
 */
using VL.Model;

namespace VL.Lang.Symbols
{
    public sealed class PadSymbol : DataHubSymbol, IPadSymbol
    {

        public PadSymbol(ISymbol parent, ISlotSymbol slot) : base(ElementKind.PadOrFieldFlag, parent, slot.Name)
        {
            Slot = slot;
        }

        public override bool CanBeSink => true;

        public override bool CanBeSource => true;

        public object ConstantValue { get; set; }

        /// <summary>
        /// Stays false even when ConstantValue has been set.
        /// </summary>
        public bool IsConstant => false;

        public override bool IsSynchronous => false;

        public override ITypeSymbol SinkType => Type;

        public ISlotSymbol Slot { get; }

        public override ITypeSymbol SourceType => Type;

        public ITypeSymbol Type => Slot.Type;

        public override T Dispatch<T>(ISymbolVisitor<T> visitor) => visitor.Visit(this);

        public bool IsSink(IPatchSymbol moment) => PatchAndDataflowHelpers.IsSink_Default(this, moment);

        public bool IsSource(IPatchSymbol moment) => PatchAndDataflowHelpers.IsSource_Default(this, moment);
    }
}
