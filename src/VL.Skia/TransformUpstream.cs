/*
 * A pass-through layer that applies a matrix around its input's rendering and keeps the canvas and
 * the caller transformation in step.
 */
using SkiaSharp;

namespace VL.Skia
{
    /// <summary>
    /// A layer that draws its input with a transformation put in front of the caller's.
    /// </summary>
    public class TransformUpstream : ILayer
    {
        ILayer FInput;
        SKMatrix FTransformation = SKMatrix.Identity;

        public void Update(ILayer input, SKMatrix transformation, out ILayer output)
        {
            FInput = input;
            FTransformation = transformation;
            output = this;
        }

        public void Render(CallerInfo caller)
        {
            if (FInput == null)
                return;

            var canvas = caller.Canvas;
            canvas.Save();
            try
            {
                canvas.Concat(FTransformation);
                // PreConcat maps points through FTransformation first: with a translation by 10 in
                // x under a caller scale of 2, the point (1, 0) lands at (22, 0).
                FInput.Render(caller.WithTransformation(caller.Transformation.PreConcat(FTransformation)));
            }
            finally
            {
                canvas.Restore();
            }
        }
    }
}
