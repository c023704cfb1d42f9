/*
 * Models a constant as an inlet pad of pad type Constant, handing the optional type reference and
 * value to the pad base.
 */
using System.Drawing;
using VL.Core.Model;
using VL.Model;

namespace VL.Lang.Model
{
    public class VLConstant : VLPad
    {
        public VLConstant(string name, PointF pos, NameAndVersion moment, TypeReference typeReference = null, string value = null)
            : base(name, pos, moment, VLPadDirection.Inlet, VLPadType.Constant, typeReference, value)
        {

        }

        /// <summary>
        /// Supplies a PositionProperty, whose MarkChanged does something only when its owner is a
        /// VLPatchCast.
        /// </summary>
        protected override EditableProperty<PointF> CreatePositionProperty()
        {
            return new PositionProperty("Position");
        }
    }
}
