/*
 * Hands on a copy of the input paint, or of the default paint when the input is null, with only
 * its colour replaced; each channel is clamped to 0..1 and scaled to a byte.
 */
using Stride.Core.Mathematics;
using VL.Core;

namespace _VL_Skia_.Graphics.Skia.Paint
{
    public sealed class SetColor_P
    {
        public static SetColor_P Create(NodeContext Node_Context) => new SetColor_P();

        public static SetColor_P CreateDefault() => new SetColor_P();

        public SetColor_P Update(SkiaPaint_R Input, Color4 Color, ref SkiaPaint_R Output)
        {
            Output = SkiaPaint_R.With(Input, paint => paint.Color = SkiaPaint_R.ToSKColor(Color));
            return this;
        }
    }
}
