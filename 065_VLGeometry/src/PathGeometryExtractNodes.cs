/*
 * Query nodes that read a path geometry held by a resource provider and return plain values. Each
 * node passes a lambda to Using, which gets the provided geometry and returns the lambda's result,
 * so the geometry is only touched inside that call. Bounds, stroke hit testing and point
 * extraction go to PathGeometryMethods. Figure and segment counts, area, length, point at length
 * and fill hit testing call Direct2D directly. The flattening tolerance defaults to 0.25 wherever
 * it is optional.
 */
using VL.Lib.Basics.Resources;
using SharpDX;
using SharpDX.Direct2D1;
using SharpDX.Mathematics.Interop;
using VL.Lib.Collections;
using System.Collections.Immutable;

namespace VL.Geometry
{
    public static class PathGeometryExtractNodes
    {
        public static bool StrokeContainsPoint(IResourceProvider<PathGeometry> input, Vector2 point, float strokeWidth, float flatteningTolerance = 0.25f)
        {
            return input.Using(geometry =>
            {
                return PathGeometryMethods.StrokeContainsPoint(geometry, point, strokeWidth, flatteningTolerance);
            });
        }

        public static RectangleF GetBounds(IResourceProvider<PathGeometry> input, bool widenByStroke, float strokeWidth, float flatteningTolerance = 0.25f)
        {
            return input.Using(geometry =>
            {
                return PathGeometryMethods.GetBounds(geometry, widenByStroke, strokeWidth, flatteningTolerance);
            });
        }

        public static Spread<Spread<Vector2>> GetPoints(IResourceProvider<PathGeometry> input, float flatteningTolerance, bool flatten)
        {
            return input.Using(geometry =>
            {
                return PathGeometryMethods.GetPoints(geometry, flatteningTolerance, flatten);
            });
        }

        public static int FigureCount(IResourceProvider<PathGeometry> input)
        {
            return input.Using(geometry => geometry.FigureCount);
        }

        public static int SegmentCount(IResourceProvider<PathGeometry> input)
        {
            return input.Using(geometry => geometry.SegmentCount);
        }

        public static float ComputeArea(IResourceProvider<PathGeometry> input, float flatteningTolerance = 0.25f)
        {
            return input.Using(geometry => geometry.ComputeArea(flatteningTolerance));
        }

        public static float ComputeLength(IResourceProvider<PathGeometry> input, float flatteningTolerance = 0.25f)
        {
            return input.Using(geometry => geometry.ComputeLength(flatteningTolerance));
        }

        public static void ComputePointAtLength(IResourceProvider<PathGeometry> input, float length, out Vector2 point, out Vector2 unitTangentVector, float flatteningTolerance = 0.25f)
        {
            // C# lambdas cannot capture an out parameter, so the tangent is written to this local
            // inside the lambda and copied out after Using returns.
            RawVector2 unitTangentVectorRaw = default;
            point = input.Using(geometry => geometry.ComputePointAtLength(length, flatteningTolerance, out unitTangentVectorRaw));
            unitTangentVector = unitTangentVectorRaw;
        }

        public static bool FillContainsPoint(IResourceProvider<PathGeometry> input, Vector2 point, float flatteningTolerance = 0.25f)
        {
            return input.Using(geometry =>
            {
                // Direct2D reports the hit test as a raw interop bool, which is cast to bool for
                // the node's result.
                return (bool)geometry.FillContainsPoint(point, flatteningTolerance);
            });
        }
    }
}
