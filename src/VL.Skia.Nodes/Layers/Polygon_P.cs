/*
 * Builds a new path from the points on each Update and wraps it in a PathLayer_C, so no earlier
 * output is changed; the first point starts the contour and each further point adds a line.
 */
using System.Collections.Generic;
using SkiaSharp;
using Stride.Core.Mathematics;
using VL.Core;

namespace _VL_Skia_.Graphics.Skia.Layers
{
    /// <summary>A path through the points (closed back to the first one when Closed) drawn with a paint.</summary>
    public sealed class Polygon_P
    {
        public static Polygon_P Create(NodeContext Node_Context) => new Polygon_P();

        public static Polygon_P CreateDefault() => new Polygon_P();

        public Polygon_P Update(IEnumerable<Vector2> Points, bool Closed, SkiaPaint_R Paint, SKPathFillType Fill_Type, bool Enabled, out PathLayer_C Output)
        {
            var path = new SkiaSharp.SKPath { FillType = Fill_Type };
            var first = true;
            // Null points are treated like an empty sequence and give an empty path.
            foreach (var p in Points ?? new Vector2[0])
            {
                if (first)
                    path.MoveTo(p.X, p.Y);
                else
                    path.LineTo(p.X, p.Y);
                first = false;
            }
            // !first means at least one point was added, so an empty input is never closed; three
            // points with Closed give a triangle.
            if (Closed && !first)
                path.Close();
            Output = new PathLayer_C(path, Paint, Enabled);
            return this;
        }
    }
}
