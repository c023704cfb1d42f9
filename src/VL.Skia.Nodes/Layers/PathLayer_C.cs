/*
 * An immutable layer holding a path, a paint and an enabled flag; Render draws the path with the
 * paint, or with the default black fill when no paint is set.
 */
using SkiaSharp;
using VL.Skia;

namespace _VL_Skia_.Graphics.Skia.Layers
{
    /// <summary>Draws a path with a paint (nothing while disabled or without a path).</summary>
    public sealed class PathLayer_C : ILayer
    {
        public PathLayer_C(SkiaSharp.SKPath path, SkiaPaint_R paint, bool enabled)
        {
            Path = path;
            Paint = paint;
            Enabled = enabled;
        }

        public SkiaSharp.SKPath Path { get; }

        public SkiaPaint_R Paint { get; }

        public bool Enabled { get; }

        public static PathLayer_C CreateDefault() => new PathLayer_C(null, null, false);

        public void Render(CallerInfo caller)
        {
            // A disabled layer or a null path draws nothing; an empty path that isn't null is
            // still handed to DrawPath.
            if (!Enabled || Path is null)
                return;
            caller.Canvas.DrawPath(Path, (Paint ?? SkiaPaint_R.CreateDefault()).Paint);
        }
    }
}
