using SkiaSharp;
using Stride.Core.Mathematics;
using VL.Core;
using VL.Skia;

namespace _VL_Skia_.Graphics.Skia.Transform
{
    /// <summary>Draws a layer under a 2D transformation (the X/Y part of the matrix).</summary>
    public sealed class Transform_P : ILayer
    {
        ILayer input;
        SKMatrix transformation = SKMatrix.Identity;

        public static Transform_P Create(NodeContext Node_Context) => new Transform_P();

        public static Transform_P CreateDefault() => new Transform_P();

        public Transform_P Update(ILayer Input, Matrix Transformation, out ILayer Output)
        {
            input = Input;
            // Reads the Stride matrix with row vectors: M11, M21 and M41 form the first SKMatrix
            // row, and M12, M22 and M42 the second. Z and perspective terms are dropped, and
            // Persp2 = 1 keeps the result affine.
            transformation = new SKMatrix
            {
                ScaleX = Transformation.M11,
                SkewX = Transformation.M21,
                TransX = Transformation.M41,
                SkewY = Transformation.M12,
                ScaleY = Transformation.M22,
                TransY = Transformation.M42,
                Persp2 = 1
            };
            Output = this;
            return this;
        }

        public void Render(CallerInfo caller)
        {
            if (input is null)
                return;
            var canvas = caller.Canvas;
            // Save and Restore bracket the Concat, so the transformation reaches only the input
            // layer and not what is drawn after it.
            canvas.Save();
            canvas.Concat(ref transformation);
            input.Render(caller);
            canvas.Restore();
        }
    }
}
