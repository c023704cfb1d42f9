using SkiaSharp;
using Stride.Core.Mathematics;

namespace _VL_Skia_.Graphics.Skia.SKPath
{
    public static partial class _Operations_
    {
        public static SkiaSharp.SKPath CreateDefault() => new SkiaSharp.SKPath();
    }
}

namespace _VL_Skia_.Graphics.Skia.Paths
{
    public static partial class _Operations_
    {
        /// <summary>Adds the rectangle as a closed contour to the path and hands the path on.</summary>
        public static void AddRect(SkiaSharp.SKPath Input, RectangleF Rectangle, SKPathDirection Direction, out SkiaSharp.SKPath Output)
        {
            Input.AddRect(new SKRect(Rectangle.Left, Rectangle.Top, Rectangle.Right, Rectangle.Bottom), Direction);
            Output = Input;
        }
    }
}
