using System;
using VL.Core;
using VL.Lib.Collections;
using static VL.Lib.Collections.Spread.SpreadGenerators;

namespace _VL_Collections_.Collections.Spread
{
    /// <summary>
    /// Count values spread over Width around Center: Centered puts each in the middle of its share,
    /// LeftJustified/RightJustified at its start/end, Block from one edge to the other (both included).
    /// Phase shifts the values by that share of the width (wrapping inside it; not with Block).
    /// </summary>
    public sealed class LinearSpread_P
    {
        public static LinearSpread_P Create(NodeContext Node_Context) => new LinearSpread_P();

        public static LinearSpread_P CreateDefault() => new LinearSpread_P();

        public LinearSpread_P Update(float Center, float Width, LinearSpreadAlignment Alignment, float Phase, int Count, out Spread<float> Output)
        {
            var count = Math.Max(0, Count);
            var builder = new SpreadBuilder<float>(count);
            var start = Center - Width / 2;
            for (int i = 0; i < count; i++)
            {
                float share;
                switch (Alignment)
                {
                    case LinearSpreadAlignment.Block:
                        builder.Add(count == 1 ? Center : start + Width * i / (count - 1));
                        continue;
                    case LinearSpreadAlignment.LeftJustified: share = i; break;
                    case LinearSpreadAlignment.RightJustified: share = i + 1; break;
                    default: share = i + 0.5f; break;
                }
                var position = share / count + Phase;
                position -= (float)Math.Floor(position);
                if (Alignment == LinearSpreadAlignment.RightJustified && position == 0)
                    position = 1;
                builder.Add(start + Width * position);
            }
            Output = builder.ToSpread();
            return this;
        }
    }
}
