/*
 * Keeps the editor's pan and zoom as one matrix inside the element tree. FullRender multiplies
 * ViewMatrix onto the Graphics, renders the children through the base class, then restores the
 * prior state, while the camera's own Render draws nothing. Pan and zoom calls edit the matrix in
 * place, and LocalToView maps control points back through its inverse.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace VL.GraphicalEditor.Desktop
{
    class Camera : GraphElement
    {
        public Camera(GraphEditor g)
            : base(g)
        {
            ViewMatrix = new Matrix();
        }

        public Matrix ViewMatrix { get; private set; }

        public override SizeF Size
        {
            get { return SizeF.Empty; }
        }

        protected override void Render(Graphics graphics)
        {
        }
        
        public override void FullRender(Graphics graphics, ref RectangleF clipRect)
        {  
            GraphicsState state = graphics.Save();
            graphics.MultiplyTransform(ViewMatrix);
            base.FullRender(graphics, ref clipRect);
            graphics.Restore(state);
        }

        internal void TranslateViewBy(float x, float y)
        {
            ViewMatrix.Translate(x, y);
        }

        internal PointF LocalToView(PointF p)
        {
            return ViewMatrix.Inverse().TransformPoint(p);
        }

        internal void ScaleViewBy(float scaleDelta, float x, float y)
        {
            // Matrix.Translate and Scale prepend by default, so this sequence scales about (x, y)
            // in view coordinates, and that point keeps its place on screen.
            ViewMatrix.Translate(x, y);
            ViewMatrix.Scale(scaleDelta, scaleDelta);
            ViewMatrix.Translate(-x, -y);
        }
    }
}
