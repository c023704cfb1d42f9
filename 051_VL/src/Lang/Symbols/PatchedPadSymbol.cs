/*
 * Binds a pad element in a patch to a type, a value and a slot, and checks the result for errors.
 * The abstract base holds the shared type, value, message and unused logic. PatchedSinglePadSymbol
 * owns an anonymous slot made in its constructor, while PatchedSlotPadSymbol refers to a named
 * slot supplied later through Init. Reading Value records why deserialization would fail, and
 * CollectMessages reports that reason afterwards. A cached check flags pads whose outgoing links
 * may read the slot before the single initializing moment writes it.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using VL.Core;
using VL.Lang.Properties;
using ElementKind = VL.Model.ElementKind;

namespace VL.Lang.Symbols
{
    internal abstract class PatchedPadSymbol : PatchedDataHubSymbol, IPatchedPadSymbol
    {
        /// <summary>
        /// Stays null until the internal setter runs; the getter substitutes the dummy type in the
        /// meantime.
        /// </summary>
        private ITypeSymbol FType;
        /// <summary>
        /// Written as a side effect of reading Value when the stored value cannot be deserialized
        /// for Type.
        /// </summary>
        private string FDeserializeFailReason;

        public PatchedPadSymbol(PatchSymbol rootPatch, PatchSymbol containingPatch, Model.IPad pad)
            : base(containingPatch, pad)
        {
            this.RootPatch = rootPatch;
        }

        public abstract ISlotSymbol Slot { get; }

        public PatchSymbol RootPatch { get; }

        /// <summary>
        /// Constant means the pad keeps its own anonymous value and no link feeds it.
        /// </summary>
        public bool IsConstant => Slot is PatchedAnonymousSlotSymbol && IncomingLinks.None();

        public new Model.IPad Element => base.Element as Model.IPad;

        public new PatchSymbol Parent => base.Parent as PatchSymbol;

        public override ElementKind Kind => Element.Kind;

        #region ISymbol impl

        public override PatchSymbol ContainingPatch => Parent;

        #endregion

        #region IBoundValueSymbol impl

        public ITypeSymbol Type
        {
            get => FType ?? Dummy.TypeSymbol;
            internal set => FType = value;
        }

        public sealed override ITypeSymbol SinkType => Type;

        public sealed override ITypeSymbol SourceType => Type;

        public sealed override PatchSymbol SourcePatch => Parent;

        public sealed override PatchSymbol SinkPatch => Parent;

        public bool HasGenericType => Type.IsOpen();

        /// <summary>
        /// Only pads whose parent is an IndyPatchSymbol report as synchronous.
        /// </summary>
        public override bool IsSynchronous => Parent is IndyPatchSymbol;

        #endregion

        public override Model.CompileTimeValue Value
        {
            get
            {
                var value = Element.Value;
                // A value that cannot be deserialized for this type is withheld by returning null;
                // the reason stays in FDeserializeFailReason for CollectMessages.
                if (value != null && value.DeserializeWillFailAtRuntime(Type, out FDeserializeFailReason))
                {
                    // Don't propagate
                    return null;
                }

                return value;
            }
        }

        internal override void CollectMessages(MessageCollectionContext context)
        {
            base.CollectMessages(context);

            if (!RootPatch.AreTypeParametersAllowed && HasGenericType)
            {
                context.Report(NewMessage(Element, MessageSeverity.Error,
                    M.TypeParametersNotAllowedPadWhat,
                    M.TypeParametersNotAllowedPadWhy,
                    M.TypeParametersNotAllowedPadHow));
            }

            // Messages already collected for the slot are reported again under this pad's id, so
            // they also show on the pad.
            if (Slot is PatchedSymbol slotSymbol)
            {
                foreach (var message in context.GetMessages(slotSymbol))
                {
                    context.Report(message.WithElementId(UniqueId));
                }
            }

            // Report error if pad is through in record
            if (RootPatch.GetTopLevelDefinition() is ISymbol t &&
                t.Kind.HasFlag(ElementKind.RecordType) &&
                IsThroughPad())
            {
                context.Report(NewMessage(Element, MessageSeverity.Error,
                    M.ThroughPadInRecordWhat,
                    M.ThroughPadInRecordWhy,
                    M.ThroughPadInRecordHow));
            }

            // Value is read first and fills FDeserializeFailReason, so the reason tested on the
            // right reflects the current value.
            if (Value == null && FDeserializeFailReason != null)
            {
                context.Report(NewMessage(Element, MessageSeverity.Error,
                    FDeserializeFailReason));
            }

            if (PotentiallyUninitializedPad)
            {
                context.Report(NewMessage(Element, MessageSeverity.Error,
                    M.PotentiallyUninitializedPadWhat,
                    M.PotentiallyUninitializedPadWhy,
                    M.PotentiallyUninitializedPadHow));
            }
        }

        /// <summary>
        /// A pad is through when some non-reference incoming link and some non-reference outgoing
        /// link lie on the same moment, as decided by IsOnSameMoment.
        /// </summary>
        bool IsThroughPad()
        {
            return IncomingLinks.Where(l => !l.IsReference).Any(inLink =>
                OutgoingLinks.Where(l => !l.IsReference).Any(outLink => 
                    PatchAndDataflowHelpers.IsOnSameMoment(inLink, outLink)));
        }

        public sealed override T Dispatch<T>(ISymbolVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }

        #region Unused analysis

        protected override bool GetIsUnused()
        {
            // The pad is unused when its parent patch is unused, its type is unused, or it has a
            // slot other than itself that is unused.
            return Parent.IsUnused ||
                   Type.IsUnused ||
                   Slot != null && Slot != this && Slot.IsUnused;
        }

        #endregion

        #region Potentially unitialized pads

        private bool? FPotentiallyUninitializedPad;
        /// <summary>
        /// Computed by Get on first access and cached afterwards.
        /// </summary>
        private bool PotentiallyUninitializedPad => FPotentiallyUninitializedPad ??= Get();

        /// <summary>
        /// Returns the first subpatch of the link's subpatch container that uses the link, which
        /// serves as the link's moment; returns null when the link has no such container.
        /// </summary>
        internal static IPatchSymbol GetScopeForLink(ISymbol link)
        {
            var subPatchContainer = PatchAndDataflowHelpers.GetSubPatchContainer(link);
            if (subPatchContainer == null)
                return null;
            return PatchAndDataflowHelpers.GetSubPatchesUsingTheSymbol(subPatchContainer, link).FirstOrDefault();
        }

        /// <summary>
        /// Returns true when the pad may be read before its slot is written. For example: no
        /// incoming links, a named slot written only inside one subpatch, and an outgoing link on a
        /// moment outside that subpatch gives true.
        /// </summary>
        private bool Get()
        {
            // If there is an input link -> fully initialized
            if (IncomingLinks.Any())
                return false;

            var slot = Slot;
            // Pads without a slot, or with their own anonymous slot, are not checked further.
            if (slot == null || slot is PatchedAnonymousSlotSymbol)
                return false;

            var initializers = slot.AccessorPads
                .SelectMany(p => p.IncomingLinks)
                .Select(GetScopeForLink)
                .Distinct();
            // Distinct merges writers in the same moment. When writers sit in two or more
            // different moments, the pad counts as initialized.
            if (initializers.Many())
                return false;

            var momentThatInitsThePadLaterOn = initializers.FirstOrDefault();
            // The moment is null when no accessor pad has incoming links, or when the single
            // writer has no scope; any outgoing link then makes the pad potentially uninitialized.
            if (momentThatInitsThePadLaterOn == null && OutgoingLinks.Any())
                return true;

            // If there is an initializer on an outer moment -> potentially uninitialized
            if (OutgoingLinks.Any(l => l.IsOnOuterMoment(momentThatInitsThePadLaterOn)))
                return true;

            return false;
        }

        #endregion
    }

    internal sealed class PatchedSinglePadSymbol : PatchedPadSymbol
    {
        private readonly PatchedAnonymousSlotSymbol FSlot;

        internal PatchedSinglePadSymbol(PatchSymbol rootPatch, PatchSymbol containingPatch, Model.IPad pad)
            : base(rootPatch, containingPatch, pad)
        {
            // The slot is built with this pad, so each single pad and its anonymous slot refer to
            // each other one to one.
            FSlot = new PatchedAnonymousSlotSymbol(containingPatch, this);
        }

        public new PatchSymbol Parent => base.Parent;

        public override PatchSymbol ContainingPatch => Parent;

        public override ElementKind Kind => ElementKind.PadOrFieldFlag;

        /// <summary>
        /// The name uses the serialized id, while the anonymous slot's name uses the stable name
        /// based on the id.
        /// </summary>
        public override string Name => "__pad_" + Element.SerializedId;

        public override ISlotSymbol Slot => FSlot;

        #region Unused analysis

        protected override bool GetIsUnused()
        {
            // The pad is also unused when its anonymous slot needs a backing field that the
            // stateless parent cannot provide.
            return base.GetIsUnused() ||
                   (!Parent.IsStateful && FSlot.NeedsBackingFieldButParentIsStateless);
        }

        #endregion
    }

    internal sealed class PatchedSlotPadSymbol : PatchedPadSymbol
    {
        internal PatchedSlotPadSymbol(PatchSymbol rootPatch, PatchSymbol containingPatch, Model.IPad dataHub)
            : base(rootPatch, containingPatch, dataHub)
        {
        }

        public override ISlotSymbol Slot => PatchedSlot;

        public PatchedSlotSymbol PatchedSlot { get; private set; }

        /// <summary>
        /// PatchedSlot stays null until Init runs. A null slot makes the pad unused, allows its own
        /// type reference, and triggers the missing-slot warning. The annotated type is copied from
        /// the slot.
        /// </summary>
        internal void Init(PatchedSlotSymbol slot)
        {
            PatchedSlot = slot;
            AnnotatedType = slot?.AnnotatedType;
        }

        #region Unused analysis

        protected override bool GetIsUnused() => PatchedSlot == null || base.GetIsUnused();

        /// <summary>
        /// Only a pad without a slot may carry its own type reference; otherwise the type
        /// annotation comes from the slot through Init.
        /// </summary>
        protected override bool CanHaveTypeReference() => PatchedSlot == null;

        #endregion

        internal override void CollectMessages(MessageCollectionContext context)
        {
            base.CollectMessages(context);

            if (PatchedSlot == null)
            {
                context.Report(NewMessage(Element, MessageSeverity.ProbablyWrongButCouldBeDesired,
                    $"The referenced slot {Element.SlotId} doesn't exist."));
            }
        }
    }
}
