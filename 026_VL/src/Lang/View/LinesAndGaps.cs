/*
 * Builds a field of horizontal lines as a single polyline drawing, adds it to the canvas's solid
 * root, and lets callers show or hide it through Visible. The lines are built once in the
 * constructor and never rebuilt. Points are mapped through the canvas camera each time they are
 * positioned.
 */
using System.Collections.Generic;
using System.Drawing;
using VL.Core;
using VL.Core.Viewer;
using VL.Core.Viewer.GraphicalEditor;
using VL.Model;
using ICanvas = VL.Core.Viewer.GraphicalEditor.ICanvas;

namespace VL.Lang.View
{
    public class LinesAndGaps
    {
        private readonly ICanvas CanvasEditor;
        private IPolyLineDrawing PolyLine;
        private bool FVisible;

        public LinesAndGaps(ICanvas graphicalEditor)
        {

            CanvasEditor = graphicalEditor;

            int width = 10000;
            int height = 10000;
            int columns = 100;
            int rows = 40;
            int hoffset = -2000;
            int voffset = -2000;

            // With height 10000 and 40 rows this is 250, which the loop below uses as its line
            // count.
            var vGPadding = height / rows;

            var polylineCommands = new List<IPolyLineCommand>();

            //draw polyline grid
            //horizontal
            var yTemp = voffset + 0;
            // Each pass adds one segment from x -2000 to x 8000 and then steps y by 40. That gives
            // 250 lines from y -2000 to y 7960.
            for (int c = 0; c < vGPadding; c++)
            {
                polylineCommands.Add(new PolyLineMoveToCommand(new PointF(hoffset + 0, yTemp)));
                polylineCommands.Add(new PolyLineLineToCommand(new PointF(hoffset + width, yTemp)));
                yTemp = yTemp + rows;
            }

            //create polyline
            PolyLine = CanvasEditor.CreatePolyLineDrawing();
            var styleCatalog = Styles.Instance.Catalog(".lines");
            // A catalog with a fill but no stroke gets a 20-wide stroke in the fill colour at
            // alpha 8, so the lines still draw.
            if (styleCatalog.Stroke is null && styleCatalog.Fill is not null)
            {
                var testColor = styleCatalog.Fill.Color.WithAlpha(8);
                styleCatalog = styleCatalog
                        .WithStroke(new SkiaSharp.SKPaint()
                        {
                            Color = testColor,
                            StrokeWidth = 20,
                            IsStroke = true
                        });
            }
            PolyLine.Style = styleCatalog;
            PolyLine.AssignCommands(polylineCommands);
            PolyLine.PositionMapper = (p) => ((ICanvas)CanvasEditor).Camera.TransformPoint(p);

            //Add our polyline to the scene
            CanvasEditor.SolidRoot.Add(PolyLine);
        }

        public bool Visible
        {
            get { return FVisible; }
            set
            {
                FVisible = value;
                // PolyLine is created in the constructor, so this always has a drawing to forward
                // visibility to.
                PolyLine.Visible = value;
            }
        }
    }
}
