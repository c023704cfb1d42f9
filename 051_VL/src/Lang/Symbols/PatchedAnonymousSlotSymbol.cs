/*
 * Models the storage behind a pad that has no named slot of its own. The pad creates this symbol
 * for itself, so that pad is the only accessor. The slot takes its type and initial value from the
 * pad and builds its name from the element's stable id. Whether a backing field is needed is
 * computed once and cached. That flag decides whether the slot is static, and it raises a warning
 * and marks the slot unused when the parent patch keeps no state.
 */
using System.Collections.Immutable;
using VL.Core;
using ElementKind = VL.Model.ElementKind;

#nullable enable

namespace VL.Lang.Symbols
{
    internal sealed class PatchedAnonymousSlotSymbol : PatchedNamedSymbol, IPatchedSlotSymbol
    {
        /// <summary>
        /// Caches the result of GetNeedsBackingField; null means it has not been computed yet.
        /// </summary>
        bool? FNeedsBackingField;

        internal PatchedAnonymousSlotSymbol(PatchSymbol containingPatch, PatchedSinglePadSymbol padSymbol)
            : base(containingPatch, padSymbol.Element)
        {
            PadSymbol = padSymbol;
            // The owning pad is the only accessor, so the array always holds exactly that one
            // entry at construction.
            AccessorPads = ImmutableArray.Create<IPadSymbol>(PadSymbol);
        }

        new public Model.IPad Element => (Model.IPad)base.Element!;

        new public PatchSymbol Parent => (PatchSymbol)base.Parent!;

        public PatchedSinglePadSymbol PadSymbol { get; }

        #region IHasAttributes impl

        public string? Summary => null;

        public string? Remarks => null;

        public ImmutableArray<string> Tags => ImmutableArray<string>.Empty;

        #endregion

        public override ElementKind Kind => ElementKind.SlotFlag;

        /// <summary>
        /// The name is "__slot_" plus the element's stable name based on its id, so it does not
        /// depend on any user-given label.
        /// </summary>
        public override string Name => "__slot_" + Element.GetStableNameBasedOnId();

        public bool IsUsed => true;

        /// <summary>
        /// The first read computes and stores the flag; later reads return the cached value without
        /// recomputing.
        /// </summary>
        public bool NeedsBackingField => FNeedsBackingField ?? (FNeedsBackingField = this.GetNeedsBackingField()).Value;

        /// <summary>
        /// True only when a backing field is needed but the parent patch is not stateful, so no
        /// instance exists to hold the field.
        /// </summary>
        public bool NeedsBackingFieldButParentIsStateless => !Parent!.IsStateful && NeedsBackingField;

        public ImmutableArray<IPadSymbol> AccessorPads { get; internal set; }

        #region IBoundValueSymbol impl

        public ITypeSymbol Type => PadSymbol.Type;

        #endregion

        #region ISlotSymbol impl

        /// <summary>
        /// A constant pad can become static only when it needs no per-instance backing field.
        /// </summary>
        public bool IsStatic => PadSymbol.IsConstant && !NeedsBackingField;

        public Model.CompileTimeValue InitialValue => PadSymbol.Value;

        public ISlotSymbol Slot => this;

        ISymbol? ISymbol.Parent => Parent;

        #endregion

        internal override void CollectMessages(MessageCollectionContext context)
        {
            // The stateless-parent case is checked first, and the ref struct case only when it
            // does not apply, so at most one of these two messages is reported.
            if (NeedsBackingFieldButParentIsStateless)
            {
                context.Report(NewMessage(Element, MessageSeverity.ProbablyWrongButCouldBeDesired,
                    Properties.M.NeedsBackingFieldButParentIsStatelessWhat,
                    Properties.M.NeedsBackingFieldButParentIsStatelessWhy,
                    Properties.M.NeedsBackingFieldButParentIsStatelessHow));
            }
            else if (Type is IConcreteTypeSymbol concreteType && concreteType.IsRefLikeType)
            {
                context.Report(NewMessage(Element, MessageSeverity.ProbablyWrongButCouldBeDesired, "A ref struct can't be used in instance fields."));
            }

            base.CollectMessages(context);
        }

        #region Unused analysis

        protected override bool GetIsUnused()
        {
            // The slot counts as unused if the base says so, it needs a field the parent cannot
            // hold, its type is unused, or its type is a ref struct.
            if (!base.GetIsUnused()
                && !NeedsBackingFieldButParentIsStateless
                && !Type.IsUnused
                && !(Type is IConcreteTypeSymbol t && t.IsRefLikeType))
            {
                return false;
            }

            return true;
        }

        #endregion

        #region ISymbol impl

        public override T Dispatch<T>(ISymbolVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }

        #endregion
    }
}
