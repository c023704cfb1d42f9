/*
 * Builder nodes that turn one geometry provider into another. Each node calls BindNew, whose
 * lambda builds a new geometry from the input's geometry through the matching PathGeometryMethods
 * call. It then wraps the derived provider with ShareInParallel, using the same delay value for
 * every node. Nodes chain by taking a previous node's provider as input, so a path is built up
 * from a start geometry one segment at a time. Combine binds two input providers and hands both
 * geometries to one lambda. All work happens inside the lambdas, so the node methods only compose
 * providers.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Runtime.CompilerServices;
using SharpDX;
using SharpDX.Direct2D1;
using VL.Lib.Basics.Resources;
using VL.Lib.Collections;

namespace VL.Geometry
{
    public static class PathGeometrySelectNodes
    {
        /// <summary>
        /// This value is passed to every ShareInParallel call below, so changing it changes all the
        /// nodes at once.
        /// </summary>
        static int DelayDisposalInMilliseconds = 100;

        public static IResourceProvider<PathGeometry> AddLine(IResourceProvider<PathGeometry> input, Vector2 to)
        {
            return input
                .BindNew(geometry => PathGeometryMethods.AddLine(geometry, to))
                .ShareInParallel(DelayDisposalInMilliseconds);
        }

        /// <summary>
        /// The tos sequence is captured by the lambda and is enumerated each time the lambda runs,
        /// not when AddLines is called.
        /// </summary>
        public static IResourceProvider<PathGeometry> AddLines(IResourceProvider<PathGeometry> input, IEnumerable<Vector2> tos)
        {
            return input
                .BindNew(geometry => PathGeometryMethods.AddLines(geometry, tos))
                .ShareInParallel(DelayDisposalInMilliseconds);
        }

        public static IResourceProvider<PathGeometry> AddBezier(IResourceProvider<PathGeometry> input, Vector2 control1, Vector2 control2, Vector2 to)
        {
            return input
                .BindNew(geometry => PathGeometryMethods.AddBezier(geometry, control1, control2, to))
                .ShareInParallel(DelayDisposalInMilliseconds);
        }

        /// <summary>
        /// All three sequences are captured by reference and read each time the lambda runs. Any
        /// item beyond the shortest sequence is dropped by PathGeometryMethods.AddBeziers.
        /// </summary>
        public static IResourceProvider<PathGeometry> AddBeziers(IResourceProvider<PathGeometry> input, IEnumerable<Vector2> controls1, IEnumerable<Vector2> controls2, IEnumerable<Vector2> tos)
        {
            return input
                .BindNew(geometry => PathGeometryMethods.AddBeziers(geometry, controls1, controls2, tos))
                .ShareInParallel(DelayDisposalInMilliseconds);
        }

        public static IResourceProvider<PathGeometry> AddQuadraticBezier(IResourceProvider<PathGeometry> input, Vector2 control, Vector2 to)
        {
            return input
                .BindNew(geometry => PathGeometryMethods.AddQuadraticBezier(geometry, control, to))
                .ShareInParallel(DelayDisposalInMilliseconds);
        }

        public static IResourceProvider<PathGeometry> AddQuadraticBeziers(IResourceProvider<PathGeometry> input, IEnumerable<Vector2> controls, IEnumerable<Vector2> tos)
        {
            return input
                .BindNew(geometry => PathGeometryMethods.AddQuadraticBeziers(geometry, controls, tos))
                .ShareInParallel(DelayDisposalInMilliseconds);
        }
        /// <summary>
        /// The new figure begins at to. Segments added by later nodes in a chain go into that
        /// figure.
        /// </summary>
        public static IResourceProvider<PathGeometry> MoveTo(IResourceProvider<PathGeometry> input, Vector2 to)
        {
            return input
                .BindNew(geometry => PathGeometryMethods.MoveTo(geometry, to))
                .ShareInParallel(DelayDisposalInMilliseconds);
        }

        public static IResourceProvider<PathGeometry> Simplify(IResourceProvider<PathGeometry> inputGeometry, float flatteningTolerance)
        {
            return inputGeometry
                .BindNew(geometry => PathGeometryMethods.Simplify(geometry, flatteningTolerance))
                .ShareInParallel(DelayDisposalInMilliseconds);
        }

        public static IResourceProvider<PathGeometry> Outline(IResourceProvider<PathGeometry> inputGeometry, float flatteningTolerance)
        {
            return inputGeometry
                .BindNew(geometry => PathGeometryMethods.Outline(geometry, flatteningTolerance))
                .ShareInParallel(DelayDisposalInMilliseconds);
        }

        public static IResourceProvider<PathGeometry> Combine(IResourceProvider<PathGeometry> inputGeometry1, IResourceProvider<PathGeometry> inputGeometry2, CombineMode combineMode, float flatteningTolerance)
        {
            // Both providers feed one lambda, so the combined geometry is built from the two
            // inputs' geometries together. The same delay is then applied through ShareInParallel
            // as in the other nodes.
            return inputGeometry1.BindNew(inputGeometry2, (geo1, geo2) => PathGeometryMethods.Combine(geo1, geo2, combineMode, flatteningTolerance)).ShareInParallel(DelayDisposalInMilliseconds);
        }
    }
}
