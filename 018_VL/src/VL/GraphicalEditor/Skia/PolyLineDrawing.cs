/*
 * Renders a sequence of poly-line commands into one SKPath placed at Position. UpdatePath rebuilds
 * the path eagerly whenever the commands, position or anchor change, and Render only draws the
 * cached path with the fill and stroke paints. Bounds are reported as empty, so neither point nor
 * rectangle hit tests ever select this element.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Drawing;
using System.Linq;
using SkiaSharp;
using VL.Skia;

namespace VL.GraphicalEditor.Skia
{
    public class PolyLineDrawing : GraphElement, VL.Core.Viewer.GraphicalEditor.IPolyLineDrawing
    {
        private ImmutableArray<VL.Core.Viewer.GraphicalEditor.IPolyLineCommand> FCommands;
        private PointF FPosition;
        private SKPath FPath = new SKPath();

        public PolyLineDrawing(GraphEditor g) : base(g)
        {
            FCommands = ImmutableArray<VL.Core.Viewer.GraphicalEditor.IPolyLineCommand>.Empty;
            FStrokePaint.IsAntialias = true;
            FStrokePaint.StrokeJoin = SKStrokeJoin.Miter;
            FFillPaint.IsAntialias = true;
        }

        /// <summary>
        /// An empty GlobalBounds makes the inherited point hit test always fail, since
        /// RectangleF.Contains is false for zero width.
        /// </summary>
        public override RectangleF GlobalBounds => RectangleF.Empty;

        public override PointF Position
        {
            get => FPosition;
            set
            {
                if (FPosition != value)
                {
                    FPosition = value;
                    InvalidateGlobalPosition();
                    UpdatePath();
                }
            }
        }

        public override SizeF Size
        {
            // Size is always empty, so GetTopLeft returns Position unchanged for every anchor.
            // Setting Anchor still rebuilds the path.
            get => SizeF.Empty;
            set
            {
            }
        }

        public override VL.Core.Viewer.GraphicalEditor.Anchor Anchor
        {
            get
            {
                return FAnchor;
            }
            set
            {
                FAnchor = value;
                UpdatePath();
            }
        }

        public void AssignCommands(IEnumerable<VL.Core.Viewer.GraphicalEditor.IPolyLineCommand> commands)
        {
            // SequenceEqual uses the commands' default equality, so assigning an equal sequence
            // skips the rebuild. Otherwise a snapshot is taken, so later changes to the caller's
            // collection do not reach the drawing.
            if (!FCommands.SequenceEqual(commands))
            {
                FCommands = commands.ToImmutableArray();
                UpdatePath();
            }
        }

        void UpdatePath()
        {
            // Rewind empties the path but keeps its allocated storage for the rebuild.
            FPath.Rewind();

            if (FCommands.Any())
            {
                var topLeft = GetTopLeft(Position);
                // Each command point is offset by the anchored top-left, then passed through
                // PositionMapper when one is set. Example: Position (10, 10) and a point (2, 3)
                // give (12, 13) before mapping.
                Func<PointF, PointF> mapper = PositionMapper != null ? (p) => PositionMapper(p.Plus(GetTopLeft(Position))) : (p) => p.Plus(GetTopLeft(Position));
                foreach (var cmd in FCommands)
                    cmd.Draw(FPath, mapper);
            }

            Invalidate();
        }

        public IEnumerable<VL.Core.Viewer.GraphicalEditor.IPolyLineCommand> Commands => FCommands;

        /// <summary>
        /// Changing PositionMapper does not rebuild the path; call ReviewCommands afterwards to
        /// apply the new mapper.
        /// </summary>
        public Func<PointF, PointF> PositionMapper { get; set; }

        public override bool IntersectsWith(RectangleF rect)
        {
            return false;
        }

        protected override void Render(SKCanvas canvas)
        {
            if (FPath.IsEmpty)
                return;

            if (FHasFill)
            {
                canvas.DrawPath(FPath, FFillPaint);
            }
            if (FHasStroke)
            {
                canvas.DrawPath(FPath, FStrokePaint);
            }
        }

        /// <summary>
        /// Forces a rebuild from the current commands, position, anchor and mapper.
        /// </summary>
        public void ReviewCommands()
        {
            UpdatePath();
        }
    }
}
