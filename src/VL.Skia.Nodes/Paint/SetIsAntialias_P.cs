/*
 * Hands on a copy of the input paint, or of the default black fill when the input is null, with
 * only its antialias flag changed; the input paint itself stays as it was.
 */
using VL.Core;

namespace _VL_Skia_.Graphics.Skia.Paint
{
    public sealed class SetIsAntialias_P
    {
        public static SetIsAntialias_P Create(NodeContext Node_Context) => new SetIsAntialias_P();

        public static SetIsAntialias_P CreateDefault() => new SetIsAntialias_P();

        public SetIsAntialias_P Update(SkiaPaint_R Input, bool Is_Antialias, ref SkiaPaint_R Output)
        {
            Output = SkiaPaint_R.With(Input, paint => paint.IsAntialias = Is_Antialias);
            return this;
        }
    }
}
