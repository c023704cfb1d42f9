using System.Linq;
using SkiaSharp;
using Stride.Core.Mathematics;
using VL.Core;
using VL.Lib.Collections;

namespace _VL_Skia_.Graphics.Skia.Paint.Shaders
{
    /// <summary>
    /// A shader running through the colours from Start to End (evenly spaced unless positions are
    /// given), transformed by the matrix; beyond the ends the tile mode decides.
    /// </summary>
    public sealed class LinearGradient_P
    {
        public static LinearGradient_P Create(NodeContext Node_Context) => new LinearGradient_P();

        public static LinearGradient_P CreateDefault() => new LinearGradient_P();

        public LinearGradient_P Update(Vector2 Start, Vector2 End, Spread<Color4> Colors, Spread<float> Positions, Matrix Transformation, SKShaderTileMode Tile_Mode, ref SKShader Output)
        {
            var colors = (Colors ?? Spread<Color4>.Empty).Select(SkiaPaint_R.ToSKColor).ToArray();
            var positions = Positions != null && Positions.Count == colors.Length ? Positions.ToArray() : null;
            var m = Transformation;
            var matrix = new SKMatrix(m.M11, m.M21, m.M41, m.M12, m.M22, m.M42, 0, 0, 1);
            Output = colors.Length == 0 ? null : SKShader.CreateLinearGradient(new SKPoint(Start.X, Start.Y), new SKPoint(End.X, End.Y), colors, positions, Tile_Mode, matrix);
            return this;
        }
    }
}
