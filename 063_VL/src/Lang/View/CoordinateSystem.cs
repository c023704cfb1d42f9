/*
 * Draws a gray axis cross and a grid of dots on a canvas editor, centred on a given point, and
 * shows or hides all of it together. The constructor creates a small circle as the origin, two
 * thin rectangles as axes and one 1x1 rectangle per grid cell. It adds all of them as children of
 * the circle and then attaches the circle to the editor's solid root. Visible sets the flag on the
 * circle and on each child it enumerates.
 */
using System.Drawing;

using VL.Core.Viewer.GraphicalEditor;

namespace VL.Lang.View
{
    public class CoordinateSystem
    {
        public readonly ICircle Origin;
        readonly IRectangle XAxis;
        readonly IRectangle YAxis;

        readonly ICanvas CanvasEditor;

        public CoordinateSystem(ICanvas graphicalEditor, int x = 0, int y = 0, int width = 2000, int height = 2000, int gridStride = 100)
        {
            this.CanvasEditor = graphicalEditor;
            Origin = CanvasEditor.CreateCircle();
            Origin.Pen = null;
            Origin.Brush = Brushes.Gray;
            Origin.Radius = 1f;
            // The circle has radius 1 and is shifted by -1 on both axes, so with the default
            // arguments it sits at (-1, -1).
            Origin.Position = new PointF(x - 1, y - 1);

            XAxis = CanvasEditor.CreateRectangle();
            YAxis = CanvasEditor.CreateRectangle();
            // With the defaults, a width of 2000 centred on x = 0 gives left = -1000, and top is
            // -1000 in the same way.
            var left = x - width / 2;
            var top = y - height / 2;

            XAxis.Size = new SizeF(width, 1);
            XAxis.Position = new PointF(left, y);
            XAxis.Pen = null;
            XAxis.Brush = Brushes.Gray;

            YAxis.Size = new SizeF(1, height);
            YAxis.Position = new PointF(x, top);
            YAxis.Pen = null;
            YAxis.Brush = Brushes.Gray;

            // Integer division drops any remainder: width 2000 with stride 100 gives 20 columns,
            // while stride 300 gives 6. A zero stride throws DivideByZeroException.
            var gridXCount = width / gridStride;
            var gridYCount = height / gridStride;
            for (int i = 0; i < gridXCount; i++)
            {
                for (int j = 0; j < gridYCount; j++)
                {
                    var gridLine = CanvasEditor.CreateRectangle();
                    gridLine.Size = new SizeF(1, 1);
                    // Dots are placed from the left and top edges onward, so with the defaults
                    // they run from -1000 to 900 and never reach +1000.
                    gridLine.Position = new PointF(left + i * gridStride, top + j * gridStride);
                    gridLine.Pen = null;
                    gridLine.Brush = Brushes.Gray;
                    Origin.Add(gridLine);
                }
            }

            Origin.Add(XAxis);
            Origin.Add(YAxis);

            CanvasEditor.SolidRoot.Add(Origin);
        }

        bool FVisible;

        public bool Visible
        {
            get { return FVisible; }
            set 
            { 
                FVisible = value;
                Origin.Visible = value;

                foreach (var element in Origin)
                {
                    element.Visible = value;
                }
            }
        }
    }
}
