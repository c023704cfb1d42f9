/*
 * Provides the base for elements placed in a body, which have a position, a size and a link to the
 * body that contains them. Their position property marks the document of the outermost containing
 * patch as changed, rather than each enclosing element. ContainingBody is set when the element is
 * rooted, and FullName is built from it.
 */
using System.Drawing;
using VL.Core;
using VL.Core.Collections;
using VL.Core.Model;

namespace VL.Lang.Model
{
    internal class PositionProperty : EditableProperty<PointF>
    {
        public PositionProperty(string name)
            : base(name)
        {
        }

        /// <summary>
        /// Each step from owner to outer patch to document can be null, and any null step makes
        /// this do nothing.
        /// </summary>
        public override void MarkChanged()
        {
            var vLPatchCast = this.Owner as VLPatchCast;
            if (vLPatchCast == null)
                return;
            var containingPatch = vLPatchCast.OuterContainingPatch;
            if (containingPatch == null)
                return;
            var document = containingPatch.Document;
            if (document == null)
                return;
            // We only mark the outermost patch dirty so that we don't have to touch the nodes above. 
            // This is important for performance
            document.MarkChanged();
        }
    }

    public abstract class VLPatchCast : VLNamedCodeElement, IRenameable
    {
        public abstract VLPatchCastType PatchCastType { get; }

        public EditableProperty<PointF> Position { get; private set; }

        public EditableProperty<SizeF> Size { get; private set; }

        public VLBody ContainingBody { get; private set; }

        public VLPatch OuterContainingPatch
        {
            get
            {
                return ContainingBody?.OutermostBody?.ContainingPatch;
            }
        }

        public VLPatchCast(string name, PointF pos)
            : base(name)
        {
            // This virtual call runs from the base constructor, so an override runs before the
            // derived constructor body and must not depend on derived fields.
            Position = CreatePositionProperty();
            Position.ValueChanged += Position_ValueChanged;
            // The starting position is set without a history entry.
            Position.SetValueNoHistory(pos);

            Size = new EditableProperty<SizeF>("Size");
            // Size starts at zero width and height.
            Size.SetValueNoHistory(new SizeF(0, 0));

            Add(Position);
            Add(Size);
        }

        protected virtual EditableProperty<PointF> CreatePositionProperty()
        {
            return new PositionProperty("Position");
        }

        protected override void OnRootingChanged(RootingAction rooting)
        {
            switch (rooting)
            {
                case RootingAction.Rooted:
                    // This is null when the owner's owner is not a VLBody. Unrooting does not
                    // clear it, so it keeps the last body.
                    ContainingBody = Owner.Owner as VLBody;

                    break;
                case RootingAction.ToBeUnrooted:
                default:
                    break;
            }

            base.OnRootingChanged(rooting);
        }

        void Position_ValueChanged(IViewableProperty<PointF> property, PointF newValue, PointF oldValue)
        {

        }

        public override string FullName
        {
            // Needs ContainingBody, so it throws NullReferenceException before the element is
            // first rooted.
            get { return ContainingBody.UniqueName + "." + UniqueName; }
        }
    }
}
