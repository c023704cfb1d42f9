/*
 * Builds one matrix per Update that scales, then rotates, then translates. Render concatenates
 * that matrix onto the canvas between Save and Restore, and hands the input layer a CallerInfo
 * whose Transformation includes the matrix.
 */
using SkiaSharp;
using Stride.Core.Mathematics;
using VL.Core;
using VL.Skia;

namespace _VL_Skia_.Graphics.Skia.Transform
{
    /// <summary>Draws a layer scaled, then rotated (in cycles), then translated.</summary>
    public sealed class TransformSRT_P : ILayer
    {
        ILayer input;
        SKMatrix matrix = SKMatrix.Identity;

        public static TransformSRT_P Create(NodeContext Node_Context) => new TransformSRT_P();

        public static TransformSRT_P CreateDefault() => new TransformSRT_P();

        public TransformSRT_P Update(ILayer Input, Vector2 Scaling, float Rotation, Vector2 Translation, out ILayer Output)
        {
            input = Input;
            var m = SKMatrix.CreateScale(Scaling.X, Scaling.Y);
            // Rotation is given in cycles, so 0.25 becomes 90 degrees. PostConcat applies each
            // step after the previous one: the point (1, 0), with scale 2, rotation 0.25 and
            // translation (5, 0), goes to (2, 0), then (0, 2), then (5, 2).
            m = m.PostConcat(SKMatrix.CreateRotationDegrees(Rotation * 360));
            matrix = m.PostConcat(SKMatrix.CreateTranslation(Translation.X, Translation.Y));
            Output = this;
            return this;
        }

        public void Render(CallerInfo caller)
        {
            if (input is null)
                return;
            var canvas = caller.Canvas;
            canvas.Save();
            canvas.Concat(ref matrix);
            input.Render(caller.WithTransformation(caller.Transformation.PreConcat(matrix)));
            canvas.Restore();
        }
    }
}
