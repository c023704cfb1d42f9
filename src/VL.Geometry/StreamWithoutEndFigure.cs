using SharpDX;
using SharpDX.Direct2D1;
using SharpDX.Mathematics.Interop;

namespace VL.Geometry
{
    /// <summary>
    /// Replays a geometry into another sink but keeps its last figure open: an open figure end is
    /// held back and only passed on when a further figure begins, so segments added afterwards
    /// continue the last figure. A closed figure end is passed on at once and sets <see cref="closed"/>.
    /// The wrapped sink is neither closed nor disposed here.
    /// </summary>
    public sealed class StreamWithoutEndFigure : CallbackBase, GeometrySink
    {
        private readonly GeometrySink sink;
        private bool openEndPending;

        /// <summary>True while no figure is open to continue (none begun yet, or the last one closed).</summary>
        public bool closed = true;

        public StreamWithoutEndFigure(GeometrySink sink)
        {
            this.sink = sink;
        }

        public void BeginFigure(RawVector2 startPoint, FigureBegin figureBegin)
        {
            if (openEndPending)
            {
                sink.EndFigure(FigureEnd.Open);
                openEndPending = false;
            }
            closed = false;
            sink.BeginFigure(startPoint, figureBegin);
        }

        public void EndFigure(FigureEnd figureEnd)
        {
            if (figureEnd == FigureEnd.Closed)
            {
                sink.EndFigure(figureEnd);
                closed = true;
            }
            else
            {
                openEndPending = true;
            }
        }

        public void Close()
        {
        }

        public void SetFillMode(FillMode fillMode) => sink.SetFillMode(fillMode);

        public void SetSegmentFlags(PathSegment vertexFlags) => sink.SetSegmentFlags(vertexFlags);

        public void AddLine(RawVector2 point) => sink.AddLine(point);

        public void AddLines(RawVector2[] ointsRef) => sink.AddLines(ointsRef);

        public void AddBezier(BezierSegment bezier) => sink.AddBezier(bezier);

        public void AddBeziers(BezierSegment[] beziers) => sink.AddBeziers(beziers);

        public void AddQuadraticBezier(QuadraticBezierSegment bezier) => sink.AddQuadraticBezier(bezier);

        public void AddQuadraticBeziers(QuadraticBezierSegment[] beziers) => sink.AddQuadraticBeziers(beziers);

        public void AddArc(ArcSegment arc) => sink.AddArc(arc);
    }
}
