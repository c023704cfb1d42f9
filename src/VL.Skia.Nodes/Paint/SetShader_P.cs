/*
 * Hands on a copy of the input paint, or of the default paint when the input is null, with its
 * shader replaced by the given one, null included. The input paint itself stays as it was.
 */
using SkiaSharp;
using VL.Core;

namespace _VL_Skia_.Graphics.Skia.Paint
{
    /// <summary>Sets the shader a paint fills with (e.g. a gradient).</summary>
    public sealed class SetShader_P
    {
        public static SetShader_P Create(NodeContext Node_Context) => new SetShader_P();

        public static SetShader_P CreateDefault() => new SetShader_P();

        public SetShader_P Update(SkiaPaint_R Input, SKShader Shader, ref SkiaPaint_R Output)
        {
            Output = SkiaPaint_R.With(Input, paint => paint.Shader = Shader);
            return this;
        }
    }
}
