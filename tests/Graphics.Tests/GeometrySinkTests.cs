/*
 * Streams figures by hand into the VL.Geometry sinks and checks what comes out. StreamToPoints
 * collects every point of a figure into its own list in points, bezier control points included.
 * StreamWithoutEndFigure forwards calls to a target sink but holds an open EndFigure back until
 * the next BeginFigure, so the last open figure is never ended. Its closed field shows whether the
 * last figure was ended. RecordingSink stands in as that target and logs each call as text.
 */
using System.Collections.Generic;
using System.Linq;
using SharpDX;
using SharpDX.Direct2D1;
using SharpDX.Mathematics.Interop;
using VL.Geometry;
using Xunit;

namespace Graphics.Tests
{
    /// <summary>
    /// The geometry sinks of VL.Geometry (065): what a path geometry streams into them. Direct2D
    /// itself runs only on Windows, so the figures are streamed by hand as Direct2D would.
    /// </summary>
    public class GeometrySinkTests
    {
        [Fact]
        public void StreamToPointsCollectsOnePointListPerFigure()
        {
            using (var sink = new StreamToPoints())
            {
                sink.BeginFigure(new RawVector2(0, 0), FigureBegin.Filled);
                sink.AddLines(new[] { new RawVector2(1, 0), new RawVector2(1, 1) });
                sink.EndFigure(FigureEnd.Closed);
                sink.BeginFigure(new RawVector2(5, 5), FigureBegin.Hollow);
                sink.AddBezier(new BezierSegment { Point1 = new RawVector2(6, 5), Point2 = new RawVector2(7, 6), Point3 = new RawVector2(7, 7) });
                sink.EndFigure(FigureEnd.Open);
                sink.Close();

                Assert.Equal(2, sink.points.Count);
                // The first figure yields its start point and both line points; the Closed end
                // adds no point back to the start.
                Assert.Equal(new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(1, 1) }, sink.points[0].ToArray());
                // The bezier contributes Point1, Point2 and Point3 in that order after the start
                // point.
                Assert.Equal(new[] { new Vector2(5, 5), new Vector2(6, 5), new Vector2(7, 6), new Vector2(7, 7) }, sink.points[1].ToArray());
            }
        }

        [Fact]
        public void StreamWithoutEndFigureKeepsTheLastOpenFigureOpen()
        {
            var target = new RecordingSink();
            using (var sink = new StreamWithoutEndFigure(target))
            {
                // Before any figure, the sink counts as closed.
                Assert.True(sink.closed);
                sink.BeginFigure(new RawVector2(0, 0), FigureBegin.Filled);
                sink.AddLine(new RawVector2(1, 0));
                sink.EndFigure(FigureEnd.Open);
                sink.BeginFigure(new RawVector2(2, 2), FigureBegin.Filled);
                sink.AddLine(new RawVector2(3, 2));
                sink.EndFigure(FigureEnd.Open);
                // Close itself is not forwarded either: the target's log ends with the second
                // line.
                sink.Close();

                // the first figure is ended once the second begins; the second stays open
                Assert.False(sink.closed);
                Assert.Equal(new[] { "Begin 0,0", "Line 1,0", "End Open", "Begin 2,2", "Line 3,2" }, target.Calls);
            }
        }

        [Fact]
        public void StreamWithoutEndFigurePassesAClosedEndOn()
        {
            var target = new RecordingSink();
            using (var sink = new StreamWithoutEndFigure(target))
            {
                sink.BeginFigure(new RawVector2(0, 0), FigureBegin.Filled);
                sink.AddLine(new RawVector2(1, 0));
                sink.EndFigure(FigureEnd.Closed);

                // A Closed end is passed through at once and sets closed again.
                Assert.True(sink.closed);
                Assert.Equal(new[] { "Begin 0,0", "Line 1,0", "End Closed" }, target.Calls);
            }
        }

        /// <summary>
        /// Logs calls as text so that the forwarded order can be compared as one list; the other
        /// segment kinds log only their kind.
        /// </summary>
        private sealed class RecordingSink : CallbackBase, GeometrySink
        {
            public readonly List<string> Calls = new List<string>();
            public void BeginFigure(RawVector2 p, FigureBegin figureBegin) => Calls.Add($"Begin {p.X},{p.Y}");
            public void EndFigure(FigureEnd figureEnd) => Calls.Add($"End {figureEnd}");
            public void AddLine(RawVector2 p) => Calls.Add($"Line {p.X},{p.Y}");
            public void Close() => Calls.Add("Close");
            public void SetFillMode(FillMode fillMode) { }
            public void SetSegmentFlags(PathSegment vertexFlags) { }
            /// <summary>
            /// Splits the batch into single Line entries, so the log does not depend on how lines
            /// were batched.
            /// </summary>
            public void AddLines(RawVector2[] points) { foreach (var p in points) AddLine(p); }
            public void AddBezier(BezierSegment bezier) => Calls.Add("Bezier");
            public void AddBeziers(BezierSegment[] beziers) => Calls.Add("Beziers");
            public void AddQuadraticBezier(QuadraticBezierSegment bezier) => Calls.Add("Quadratic");
            public void AddQuadraticBeziers(QuadraticBezierSegment[] beziers) => Calls.Add("Quadratics");
            public void AddArc(ArcSegment arc) => Calls.Add("Arc");
        }
    }
}
