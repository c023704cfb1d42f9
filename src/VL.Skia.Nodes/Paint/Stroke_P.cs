/*
 * Hands on a copy of the input paint, or of the default paint when the input is null, switched to
 * stroking, with colour, width, join, cap and miter limit all set from the inputs. Other settings,
 * such as antialiasing and the shader, carry over from the input, and the input paint itself stays
 * unchanged.
 */
using SkiaSharp;
using Stride.Core.Mathematics;
using VL.Core;

namespace _VL_Skia_.Graphics.Skia.Paint
{
    /// <summary>Makes the paint stroke outlines in the colour, width, join, cap and miter limit.</summary>
    public sealed class Stroke_P
    {
        public static Stroke_P Create(NodeContext Node_Context) => new Stroke_P();

        public static Stroke_P CreateDefault() => new Stroke_P();

        public Stroke_P Update(SkiaPaint_R Input, Color4 Color, float Stroke_Width, SKStrokeJoin Join, SKStrokeCap Cap, float Miter, ref SkiaPaint_R Output)
        {
            Output = SkiaPaint_R.With(Input, paint =>
            {
                paint.Style = SKPaintStyle.Stroke;
                paint.Color = SkiaPaint_R.ToSKColor(Color);
                paint.StrokeWidth = Stroke_Width;
                paint.StrokeJoin = Join;
                paint.StrokeCap = Cap;
                paint.StrokeMiter = Miter;
            });
            return this;
        }
    }
}
