/*
 * Builds new Direct2D path geometries from existing ones and answers queries on them. Each builder
 * creates a fresh PathGeometry on the shared default factory, opens its sink, lets the input or
 * Direct2D write into it, and closes it, so the input geometry is only read. All Add methods and
 * MoveTo go through AddGeometry, which replays the input and then appends segments to its last
 * figure. Simplify, Outline and Combine write Direct2D's output straight into the new sink. The
 * caller owns every returned geometry.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using SharpDX;
using SharpDX.Direct2D1;
using SharpDX.Mathematics.Interop;
using VL.Lib.Collections;

namespace VL.Geometry
{
    public static class PathGeometryMethods
    {
        /// <summary>
        /// Replays input through a StreamWithoutEndFigure wrapper around the new geometry's sink,
        /// runs add on the raw sink, then ends the last figure and closes the sink. Segments from
        /// add are therefore appended to the input's final figure instead of starting a new path.
        /// </summary>
        private static PathGeometry AddGeometry(PathGeometry input, Action<GeometrySink> add)
        {
            var result = new PathGeometry(Defaults.DefaultFactory);
            using (var streamingSink = result.Open())
            using (var sink = new StreamWithoutEndFigure(streamingSink))
            {
                input.Stream(sink);
                // Direct2D only accepts segments inside a begun figure. When the wrapper reports
                // closed, a filled figure is begun at the origin so the appended segments have one
                // to join.
                if (sink.closed)
                {
                    sink.BeginFigure(Vector2.Zero, FigureBegin.Filled);
                }
                add(streamingSink);
                // The figure that received the new segments is ended open, so the path is not
                // joined back to its start point.
                streamingSink.EndFigure(FigureEnd.Open);
                streamingSink.Close();
            }
            return result;
        }

        public static PathGeometry AddLine(PathGeometry input, Vector2 to)
        {
            return AddGeometry(input, sink =>
            {
                sink.AddLine(to);
            });
        }

        public static PathGeometry AddLines(PathGeometry input, IEnumerable<Vector2> tos)
        {
            return AddGeometry(input, sink =>
            {
                foreach (var to in tos)
                    sink.AddLine(to);
            });
        }

        public static PathGeometry AddBezier(PathGeometry input, Vector2 control1, Vector2 control2, Vector2 to)
        {
            return AddGeometry(input, sink =>
            {
                var bezier = new BezierSegment();
                bezier.Point1 = control1;
                bezier.Point2 = control2;
                bezier.Point3 = to;
                sink.AddBezier(bezier);
            });
        }

        /// <summary>
        /// The three sequences are walked in step and stop at the shortest one. For example, 3
        /// first controls, 3 second controls and 2 end points give 2 cubic segments, and the extra
        /// items are ignored.
        /// </summary>
        public static PathGeometry AddBeziers(PathGeometry input, IEnumerable<Vector2> controls1, IEnumerable<Vector2> controls2, IEnumerable<Vector2> tos)
        {
            return AddGeometry(input, sink =>
            {
                using (var ec1 = controls1.GetEnumerator())
                using (var ec2 = controls2.GetEnumerator())
                using (var et = tos.GetEnumerator())
                    while (ec1.MoveNext() && ec2.MoveNext() && et.MoveNext())
                    {
                        var bezier = new BezierSegment();
                        bezier.Point1 = ec1.Current;
                        bezier.Point2 = ec2.Current;
                        bezier.Point3 = et.Current;
                        sink.AddBezier(bezier);
                    }
            });
        }

        public static PathGeometry AddQuadraticBezier(PathGeometry input, Vector2 control, Vector2 to)
        {
            return AddGeometry(input, sink =>
            {
                var bezier = new QuadraticBezierSegment();
                bezier.Point1 = control;
                bezier.Point2 = to;
                sink.AddQuadraticBezier(bezier);
            });
        }

        /// <summary>
        /// Control and end points are paired in order. With 4 controls and 1 end point, only one
        /// quadratic segment is added.
        /// </summary>
        public static PathGeometry AddQuadraticBeziers(PathGeometry input, IEnumerable<Vector2> controls, IEnumerable<Vector2> tos)
        {
            return AddGeometry(input, sink =>
            {
                using (var ec1 = controls.GetEnumerator())
                using (var et = tos.GetEnumerator())
                    while (ec1.MoveNext() && et.MoveNext())
                    {
                        var bezier = new QuadraticBezierSegment();
                        bezier.Point1 = ec1.Current;
                        bezier.Point2 = et.Current;
                        sink.AddQuadraticBezier(bezier);
                    }
            });
        }

        public static PathGeometry MoveTo(PathGeometry input, Vector2 to)
        {
            return AddGeometry(input, sink =>
            {
                // The current figure is ended open, and a new figure is begun at to. AddGeometry
                // later ends this new figure too, so it starts at to.
                sink.EndFigure(FigureEnd.Open);
                sink.BeginFigure(to, FigureBegin.Filled);
            });
        }

        public static PathGeometry Simplify(PathGeometry input, float flatteningTolerance)
        {
            var result = new PathGeometry(Defaults.DefaultFactory);
            using (var sink = result.Open())
            {
                // The Lines option replaces curves with straight segments that stay within
                // flatteningTolerance of the original shape.
                input.Simplify(GeometrySimplificationOption.Lines, flatteningTolerance, sink);
                sink.Close();
            }
            return result;
        }

        public static PathGeometry Outline(PathGeometry input, float flatteningTolerance)
        {
            var result = new PathGeometry(Defaults.DefaultFactory);
            using (var sink = result.Open())
            {
                input.Outline(flatteningTolerance, sink);
                sink.Close();
            }
            return result;
        }

        public static PathGeometry Combine(PathGeometry input1, PathGeometry input2, CombineMode combineMode, float flatteningTolerance)
        {
            var result = new PathGeometry(Defaults.DefaultFactory);
            using (var sink = result.Open())
            {
                // Direct2D combines the two inputs with the given mode and writes the result into
                // the new geometry's sink.
                input1.Combine(input2, combineMode, sink);
                sink.Close();
            }
            return result;
        }

        /// <summary>
        /// Determines whether a point is within a geometry's stroked region.
        /// </summary>
        public static bool StrokeContainsPoint(PathGeometry input, Vector2 point, float strokeWidth, float flatteningTolerance = 0.25f)
        {
            // A stroke style with default properties is created for this single test and disposed
            // afterwards. The identity transform means the point is tested in the geometry's own
            // coordinates.
            using (var strokeStyle = new StrokeStyle(Defaults.DefaultFactory, new StrokeStyleProperties()))
                return input.StrokeContainsPoint(point, strokeWidth, strokeStyle, (RawMatrix3x2)Matrix3x2.Identity, flatteningTolerance);
        }

        public static RectangleF GetBounds(PathGeometry input, bool widenByStroke, float strokeWidth, float flatteningTolerance = 0.25f)
        {
            // Widened bounds also include the area covered by a stroke of strokeWidth, while plain
            // bounds cover only the geometry itself.
            var bounds = widenByStroke ? input.GetWidenedBounds(strokeWidth, flatteningTolerance) : input.GetBounds();
            // Direct2D bounds are given as edges and are turned into position and size. For
            // example, left 2, top 3, right 10, bottom 7 gives x 2, y 3, width 8, height 4.
            return new RectangleF(bounds.Left, bounds.Top, bounds.Right - bounds.Left, bounds.Bottom - bounds.Top);
        }

        public static Spread<Spread<Vector2>> GetPoints(PathGeometry input, float flatteningTolerance, bool flatten)
        {
            // The points are read from the sink before it is disposed at the end of the using
            // block.
            using (var sink = new StreamToPoints())
            {
                if (flatten)
                {
                    // Flattens the input Path geometry
                    input.Simplify(GeometrySimplificationOption.Lines, flatteningTolerance, sink);
                }
                else
                {
                    // Direct streaming
                    input.Stream(sink);
                }
                return sink.points;
            }
        }
    }
}
