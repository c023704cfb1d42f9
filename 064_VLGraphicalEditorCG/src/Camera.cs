/*
 * Keeps the canvas view transform and applies it while drawing. The editor hangs its patch layers
 * under this element, so FullRender pushes the matrix's offset and scale before drawing them. Pan
 * and zoom change that same matrix, and LocalToView applies its inverse to turn control pixels
 * into canvas coordinates.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using CrossGraphics;

namespace VL.GraphicalEditor.CG
{
    class Camera : GraphElement
    {
        public Camera(GraphEditor g) : base(g)
        {
            this.ViewMatrix = new Matrix();
        }

        public Matrix ViewMatrix { get; private set; }

        public override SizeF Size => SizeF.Empty;

        protected override void Render(IGraphics graphics)
        {
        }

        public override void FullRender(IGraphics graphics)
        {
            graphics.SaveState();
            graphics.Translate(ViewMatrix.OffsetX, ViewMatrix.OffsetY);
            // Only the offset and the two diagonal elements are read, so the view is drawn as a
            // translation plus a scale.
            graphics.Scale(ViewMatrix.Elements[0], ViewMatrix.Elements[3]);
            base.FullRender(graphics);
            graphics.RestoreState();
        }

        internal void TranslateViewBy(float x, float y)
        {
            ViewMatrix.Translate(x, y);
        }

        internal PointF LocalToView(PointF p)
        {
            var pointArray = new[] { p };
            var matrix = ViewMatrix.GetClone();
            matrix.Invert();
            matrix.TransformPoints(pointArray);
            return pointArray[0];
        }

        internal void ScaleViewBy(float scaleDelta, float x, float y)
        {
            // Zooms about (x, y) in canvas coordinates. Translate and Scale prepend, so a point is
            // shifted by -x and -y, scaled, then shifted back, and (x, y) stays where it is. From
            // identity, scaling by 2 about (10, 10) sends (20, 10) to (30, 10).
            ViewMatrix.Translate(x, y);
            ViewMatrix.Scale(scaleDelta, scaleDelta);
            ViewMatrix.Translate(-x, -y);
        }
    }
}
