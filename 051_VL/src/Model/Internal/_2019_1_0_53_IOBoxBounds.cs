/*
 * Moves pads that show a value box vertically, shifting Bounds and, when present, ExplicitBounds
 * by the same amount; pads without a value box stay where they are.
 */
using System.Collections.Immutable;

namespace VL.Model.Internal
{
    class _2019_1_0_53_IOBoxBounds : ConverterBase
    {
        public _2019_1_0_53_IOBoxBounds(System.Version version, ImmutableDictionary<string, System.Type> typeMap) : base(version, typeMap)
        {
        }

        internal override Document Convert(Document doc)
        {
            return doc.UpdateDescendents<Document, Pad>(Convert, default);
        }

        private object Convert(Pad pad, Compound parent)
        {
            if (pad.ShowValueBox)
            {
                // Example: height 20 gives halfheight -10 and extraNewBorder 3, so Y drops by 3;
                // height 14 or 15 gives 0, because -15 / 2 truncates to -7.
                int halfheight = -pad.Bounds.Size.Height / 2;
                int extraNewBorder = -7 - halfheight;
                pad = pad.WithBounds(pad.Bounds.WithPosition(new Point2(pad.Bounds.Position.X, pad.Bounds.Position.Y - extraNewBorder)));
                if (pad.ExplicitBounds.HasValue)
                {
                    pad = pad.WithExplicitBounds(pad.ExplicitBounds.Value.WithPosition(new Point2(pad.ExplicitBounds.Value.Position.X, pad.ExplicitBounds.Value.Position.Y - extraNewBorder)));
                }
            }
            return pad;
        }
    }
}
