/*
 * Red-tree view of a slot, a named piece of state with a default value, an optional type
 * annotation, tags, a summary and remarks. Every property reads the immutable green Internal.Slot,
 * and each With method returns a new Slot built through WithGreen. Pads reach the slot through
 * their Slot property, and AccessorPads collects them from the parent.
 */
using VL.Model.Internal;
using System.Linq;
using VL.Core;
using System.Collections.Generic;
using System.Collections.Immutable;

namespace VL.Model
{
    /// <summary>
    /// A slot allows to encapsulate a piece of state. It comes with a default value and possible a type annotation.
    /// </summary>
    public sealed class Slot : Element, IRenameable<Slot>, INamed, ISlot, IElement, VL.Core.ITaggedInfo, VL.Core.IInfo, ITypeAnnotatable<Slot>, IEditableTaggedInfo<Slot>, IEditableInfo<Slot>
    {
        Slot IRenameable<Slot>.WithName(string value) => WithName(value);

        /// <summary>
        /// A null or whitespace name is ignored, and the slot comes back unchanged.
        /// </summary>
        public Slot WithName(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
                return this;

            return this.WithGreen(Green.WithName(value));
        }

        internal Slot(Compound parent, Slot previous, Internal.Slot green, bool inBatchUpdate)
            : base(parent, previous, green, inBatchUpdate)
        {
        }

        internal new Internal.Slot Green => base.Green as Internal.Slot;

        /// <summary>
        /// The green identity is cast to SlotId and hides the base Identity.
        /// </summary>
        public new SlotId Identity => (SlotId)Green.Identity;

        public string Name => Green.Name;

        public ITypeSymbolReference TypeAnnotation => Green.TypeAnnotation;

        /// <summary>
        /// Scans the parent's actual children on each call for pads whose Slot equals this slot, so
        /// the result isn't cached.
        /// </summary>
        public IEnumerable<Pad> AccessorPads => Parent.ActualChildren.OfType<Pad>().Where(p => p.Slot == this);

        public override string VirtualName => Name;

        /// <summary>
        /// Read through the green's ISlot implementation of Value.
        /// </summary>
        public CompileTimeValue Value => ((ISlot)Green).Value;

        public Slot WithTypeAnnotation(ITypeSymbolReference typeAnnotation) => this.WithGreen(Green.WithTypeAnnotation(typeAnnotation));

        public Slot WithValue(CompileTimeValue value) => this.WithGreen(Green.WithValue(value));

        public override string ToString() => "Slot: " + Name;

        public ImmutableArray<string> Tags => Green.Tags;

        public string Summary => Green.Summary;

        public string Remarks => Green.Remarks;

        public Slot WithSummary(string value) => this.WithGreen(Green.WithSummary(value));

        public Slot WithRemarks(string value) => this.WithGreen(Green.WithRemarks(value));

        public Slot WithTags(IEnumerable<string> value) => this.WithGreen(Green.WithTags(value));

        ITypeSymbolReference ISlot.TypeAnnotation => TypeAnnotation;

        CompileTimeValue ISlot.Value => Value;
    }
}
