/*
 * Models a pad in a patch, which either stands alone with its own type annotation, value and
 * attributes in its green element, or reads and writes them through a slot of the parent patch.
 * When Green.SlotId points to a slot, Name, TypeAnnotation and Value come from that slot, and
 * writes to them are sent to the slot. The pad is then mapped back into the new tree. Renaming
 * moves the pad between slots and copies data between pad and slot. It can also remove or rename a
 * slot that this pad was the last one to use. IO boxes are unnamed pads without a slot, and they
 * can be converted to and from slot accessors.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using VL.Core;
using VL.Model.Internal;

namespace VL.Model
{
    public sealed class Pad : DataHub,
        IRenameable<Pad>, INamed,
        IPad, IDataHub, IElement, IHasBounds, IPositionAndSizeable, IHasXOffset, IHasYOffset, ICommentable<Pad>, ITypeAnnotatable<Pad>
    {
        Pad IRenameable<Pad>.WithName(string value)
        {
            return this.WithName(value);
        }

        protected override DataHub _WithName(string value)
        {
            return this.WithName(value);
        }

        /// <summary>
        /// Renaming means pointing the pad at the slot with the new name. A slot left behind with
        /// no other accessor is either renamed in place or removed.
        /// </summary>
        public Pad WithName(string value)
        {
            var pad = this;

            var slot = pad.Slot;

            var newSlot = pad.ParentPatch.GetOrAddSlot(value);
            
            if (newSlot != null)
            {
                // The slot list of the tree before the edit has no slot with this name only when
                // GetOrAddSlot has just created it. In that case the new slot takes over this
                // pad's type, value and attributes.
                if (ParentPatch.Slots.None(s => s.Name == value))
                {
                    newSlot = newSlot
                        .WithTypeAnnotation(this.TypeAnnotation)
                        .WithValue(this.Value)
                        .WithAttributes(this.Attributes);
                }

                pad = newSlot.Parent.GetNewElement(this);
            }
            else if (slot != null)
            {
                // No slot was found for the new name, so the pad keeps its old slot's type, value
                // and attributes as its own before it is detached.
                pad = pad.WithSlot(null)
                    .WithTypeAnnotation(slot.TypeAnnotation)
                    .WithValue(slot.Value)
                    .WithAttributes(slot.Attributes);
            }

            // Runs only when the pad leaves a slot of which it was the sole accessor.
            if (!object.ReferenceEquals(newSlot, slot) && slot != null && slot.AccessorPads.Count() == 1)
            {
                // If the target slot was just created and has no accessors yet, the old slot is
                // renamed instead. This keeps its identity and data, and the freshly created slot
                // is dropped.
                if (newSlot != null && newSlot.AccessorPads.Count() == 0)
                    return slot.WithName(value).Parent.GetNewElement(this);
                else
                    pad = pad.ParentPatch.RemoveChild(slot).GetNewElement(pad);
            }

            return pad.WithSlot(newSlot);
        }

        internal Pad(Compound parent, Pad previous, VL.Model.Internal.Pad green, bool inBatchUpdate)
            : base(parent, previous, green, inBatchUpdate)
        {
        }

        internal new VL.Model.Internal.Pad Green => base.Green as VL.Model.Internal.Pad;

        public new PadId Identity => (PadId)base.Identity;

        public override Rectangle2 Bounds => Green.Bounds;

        public bool ShowValueBox => Green.ShowValueBox;

        public ImmutableDictionary<string, object> ValueBoxSettings => Green.ValueBoxSettings;

        public override string Name => Slot?.Name;

        public override ITypeSymbolReference TypeAnnotation => Slot == null ? Green.TypeAnnotation : Slot.TypeAnnotation;

        /// <summary>
        /// A constant has neither a slot nor incoming links. A shown pad with no slot that has
        /// incoming but no outgoing links counts as an out box instead.
        /// </summary>
        public bool IsConstant => Slot == null && IncomingLinks.None();
        
        public bool IsOutBox => ShowValueBox && Slot == null && IncomingLinks.Any() && OutgoingLinks.None();

        public bool IsIOBox => Green.IsIOBox;

        public override bool IsSynchronous => false;

        public override Patch SourcePatch => ParentPatch;

        public override Patch SinkPatch => ParentPatch;

        /// <summary>
        /// The serialized value of the slot wins over the pad's own value when the pad has a slot.
        /// </summary>
        public object SerializedValue => Slot?.Green.Value?.SerializedValue ?? Green.Value?.SerializedValue;

        public override bool IsConnected => Links.Any();

        /// <summary>
        /// Yields nothing for a pad that is already an IO box. Otherwise it yields exactly one
        /// converted pad.
        /// </summary>
        public IEnumerable<Pad> ConvertToIOBox()
        {
            if (IsIOBox)
                yield break;

            var pad = this.RemoveSlotIfPadWasLastAccessor();

            var p = Green;
            // The comment, name and type are read from this pad, which still knows its slot, and
            // not from the pad whose slot may have been removed. Example: a pad on slot "x" with
            // no comment becomes an IO box commented "x" and typed like the slot.
            yield return pad.WithGreen(p.With(isIOBox: true, showValueBox: true, slotId: SlotId.Invalid, comment: Comment ?? Name, typeAnnotation: new ImmutableObjectGraph.Optional<ITypeSymbolReference>(this.Slot?.TypeAnnotation ?? TypeAnnotation)));
        }

        public IEnumerable<Pad> ConvertToFieldAccessor()
        {
            if (IsIOBox)
            {
                // An IO box has no slot, so Name is null and the comment is used as the slot name.
                var slot = this.ParentNode?.SinglePatch?.GetOrAddSlot(this.Name ?? this.Comment);
                var newPad = slot?.Parent.GetNewElement<Pad>(this) ?? this;
                                            // These Optionals mean, only change that value when differing from null here.
                yield return newPad.WithGreen(Green.With(isIOBox: false, showValueBox: false, slotId: slot?.Identity ?? SlotId.Invalid, comment: null, typeAnnotation: null, value: default(ImmutableObjectGraph.Optional<CompileTimeValue>), explicitBounds: null));
            }
        }

        public new Pad WithTypeAnnotation(ITypeSymbolReference typeAnnotation)
        {
            // With a slot, the type goes onto the slot, shared by all its accessor pads, and this
            // pad is then found again in the updated patch.
            if (this.Slot != null)
                return this.Slot.WithTypeAnnotation(typeAnnotation).ParentPatch.GetNewElement(this);

            return this.WithGreen(Green.WithTypeAnnotation(typeAnnotation));
        }

        public new Pad WithValue(CompileTimeValue value)
        {
            if (this.Slot != null)
                return this.Slot.WithValue(value).ParentPatch.GetNewElement(this);

            return this.WithGreen(Green.WithValue(value));
        }

        protected override DataHub _WithTypeAnnotation(ITypeSymbolReference value)
        {
            return this.WithTypeAnnotation(value);
        }

        protected override DataHub _WithValue(CompileTimeValue value)
        {
            return this.WithValue(value);
        }

        public Pad WithValueBoxSettings(ImmutableDictionary<string, object> value)
        {
            return this.WithGreen(Green.WithValueBoxSettings(value));
        }

        private Slot _slot;
        public Slot Slot
        {
            get
            {
                // The slot is looked up lazily and cached. A slot id of zero or less means no
                // slot, and the getter then returns null.
                if (_slot == null && Green.SlotId > 0)
                    _slot = (Slot)ParentPatch.GetChild(Green.SlotId);
                return _slot;
            }
        }

        public SlotId SlotId => Green.SlotId;

        public override CompileTimeValue Value => Slot != null ? Slot.Value : Green.Value;

        public override string ToString()
        {
            return $"Pad: {Name ?? Comment}";
        }

        public Pad WithBounds(Rectangle2 value, bool @explicit)
        {
            // With explicit set, the rectangle is also stored as the explicit bounds. Otherwise
            // only the current bounds change.
            return this.WithGreen(
                @explicit ?
                    Green.WithBounds(value).WithExplicitBounds(value)
                    :
                    Green.WithBounds(value));
        }

        public Pad WithPosition(Point2 value)
        {
            // Position and size changes always count as explicit bounds.
            return WithBounds(new Rectangle2(value, Size), true);
        }

        public Pad WithSize(Size2 value)
        {
            return WithBounds(new Rectangle2(Position, value), true);
        }

        Element IPositionAndSizeable.WithPosition(Point2 value)
        {
            return this.WithPosition(value);
        }

        Element IPositionAndSizeable.WithSize(Size2 value)
        {
            return this.WithSize(value);
        }

        public Pad WithComment(string value)
        {
            return this.WithGreen(Green.WithComment(value));
        }

        public Pad WithShowValueBox(bool value)
        {
            return this.WithGreen(Green.WithShowValueBox(value));
        }

        public Pad WithSlot(Slot value)
        {
            return this.WithGreen(Green.WithSlotId(value?.Identity ?? SlotId.Invalid));
        }

        public const string StringTypeSetting = "stringtype";
        
        /// <summary>
        /// Both checks are false when there are no value box settings or no "stringtype" entry.
        /// </summary>
        public bool IsComment => StringType.Comment.Equals(ValueBoxSettings?.GetValueOrDefault(StringTypeSetting));

        public bool IsHyperLink => StringType.Hyperlink.Equals(ValueBoxSettings?.GetValueOrDefault(StringTypeSetting));

        public int XOffset => 2;

        public int YOffset => 9;
    }
}
