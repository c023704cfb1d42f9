/*
 * Draws a coordinate grid on an editor's solid root: one-unit-thick X and Y axis rectangles plus a
 * lattice of 1×1 dots. All of them are children of a zero-size Origin rectangle and share its
 * style, so the Visible property can show or hide the whole set at once.
 */
using System.Drawing;

using VL.Core.Viewer;
using VL.Core.Viewer.GraphicalEditor;

namespace VL.Lang.View
{
    public class CoordinateSystem
    {
        public readonly IRectangle Origin;
        readonly IRectangle XAxis;
        readonly IRectangle YAxis;

        readonly ICanvas CanvasEditor;

        bool FVisible;

        public CoordinateSystem(ICanvas graphicalEditor, int x = 0, int y = 0, int width = 2000, int height = 2000, int gridStride = 80)
        {
            CanvasEditor = graphicalEditor;
            
            Origin = CanvasEditor.CreateRectangle();
            Origin.Size = new SizeF(0, 0);
            Origin.Style = Styles.Instance.Catalog(".node-selected.grid");
            Origin.Position = new PointF(x - 1, y - 1);

            XAxis = CanvasEditor.CreateRectangle();
            XAxis.Style = Origin.Style;

            YAxis = CanvasEditor.CreateRectangle();
            YAxis.Style = Origin.Style;

            // The axes and the grid always start at 0; x and y only choose where each axis line
            // crosses and where Origin sits.
            int x1 = 0;
            int y0 = 0;

            XAxis.Size = new SizeF(width, 1);
            XAxis.Position = new PointF(x1, y);

            YAxis.Size = new SizeF(1, height);
            YAxis.Position = new PointF(x, y0);

            // Integer division drops any remainder. The defaults give 2000 / 80 = 25 ticks per
            // direction, so 625 dots at multiples of 80, and a gridStride of 0 throws
            // DivideByZeroException.
            var horizontalGridTicks = width / gridStride;
            var verticalGridTicks = height / gridStride;

            for (int xi = 0; xi < horizontalGridTicks; xi++)
                for (int yi = 0; yi < verticalGridTicks; yi++)
                {
                    var grid = CanvasEditor.CreateRectangle();
                    grid.Style = Origin.Style;
                    grid.Size = new SizeF(1, 1);
                    grid.Position = new PointF(x1 + xi * gridStride, y0 + yi * gridStride);
                    Origin.Add(grid);
                }

            Origin.Add(XAxis);
            Origin.Add(YAxis);

            CanvasEditor.SolidRoot.Add(Origin);
        }

        public bool Visible
        {
            get
            {
                return FVisible;
            }
            set
            {
                // The flag is set on Origin and also on each of its direct children, so the dots
                // and axes follow the same visibility.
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
