using SkiaSharp;
using Stride.Core.Mathematics;
using VL.Core;

namespace _VL_Skia_.Graphics.Skia.Paint
{
    /// <summary>Makes the paint fill shapes in the colour (or with the shader, when one is given).</summary>
    public sealed class Fill_P
    {
        public static Fill_P Create(NodeContext Node_Context) => new Fill_P();

        public static Fill_P CreateDefault() => new Fill_P();

        public Fill_P Update(SkiaPaint_R Input, Color4 Color, SKShader Shader, out SkiaPaint_R Output)
        {
            Output = SkiaPaint_R.With(Input, paint =>
            {
                paint.Style = SKPaintStyle.Fill;
                paint.Color = SkiaPaint_R.ToSKColor(Color);
                paint.Shader = Shader;
            });
            return this;
        }
    }
}
