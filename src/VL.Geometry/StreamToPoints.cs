using System.Collections.Generic;
using SharpDX;
using SharpDX.Direct2D1;
using SharpDX.Mathematics.Interop;
using VL.Lib.Collections;

namespace VL.Geometry
{
    /// <summary>
    /// Collects the points a geometry streams into it: one spread per figure, holding the start
    /// point and then the points of each segment in order (for curves their control points and end
    /// point, for arcs the end point).
    /// </summary>
    public sealed class StreamToPoints : CallbackBase, GeometrySink
    {
        private readonly List<Spread<Vector2>> figures = new List<Spread<Vector2>>();
        private List<Vector2> figure;

        /// <summary>The points of every figure ended so far.</summary>
        public Spread<Spread<Vector2>> points = Spread<Spread<Vector2>>.Empty;

        public void BeginFigure(RawVector2 startPoint, FigureBegin figureBegin)
        {
            figure = new List<Vector2> { startPoint };
        }

        public void EndFigure(FigureEnd figureEnd)
        {
            if (figure == null)
                return;
            figures.Add(figure.ToSpread());
            figure = null;
            points = figures.ToSpread();
        }

        public void Close()
        {
            EndFigure(FigureEnd.Open);
        }

        public void SetFillMode(FillMode fillMode)
        {
        }

        public void SetSegmentFlags(PathSegment vertexFlags)
        {
        }

        public void AddLine(RawVector2 point) => figure?.Add(point);

        public void AddLines(RawVector2[] ointsRef)
        {
            foreach (var point in ointsRef)
                AddLine(point);
        }

        public void AddBezier(BezierSegment bezier)
        {
            AddLine(bezier.Point1);
            AddLine(bezier.Point2);
            AddLine(bezier.Point3);
        }

        public void AddBeziers(BezierSegment[] beziers)
        {
            foreach (var bezier in beziers)
                AddBezier(bezier);
        }

        public void AddQuadraticBezier(QuadraticBezierSegment bezier)
        {
            AddLine(bezier.Point1);
            AddLine(bezier.Point2);
        }

        public void AddQuadraticBeziers(QuadraticBezierSegment[] beziers)
        {
            foreach (var bezier in beziers)
                AddQuadraticBezier(bezier);
        }

        public void AddArc(ArcSegment arc) => AddLine(arc.Point);
    }
}
