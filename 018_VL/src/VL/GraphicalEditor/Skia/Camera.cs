using System.Drawing;
using System.Drawing.Drawing2D;
using VL.Core.Viewer.GraphicalEditor;
using Topten.RichTextKit;
using SkiaSharp;

namespace VL.GraphicalEditor.Skia
{
    // This is more of a view than a shape
    public class Camera : GraphElement
    {
        public Camera(GraphEditor g) : base(g)
        {
            // Initialize the ViewMatrix with identity
            ViewMatrix = new System.Drawing.Drawing2D.Matrix();
        }

        public System.Drawing.Drawing2D.Matrix ViewMatrix { get; set; }

        public override SizeF Size { get { return SizeF.Empty; } set { } }

        protected override void Render(SKCanvas canvas)
        {
        }

        public override void FullRender(SKCanvas canvas, ref RectangleF clipRect)
        {
            canvas.Save(); // save the current transformation

            // Only the translation and diagonal scale entries are applied, so rotation or shear in
            // ViewMatrix has no effect.
            canvas.Translate(ViewMatrix.OffsetX, ViewMatrix.OffsetY);
            canvas.Scale(ViewMatrix.Elements[0], ViewMatrix.Elements[3]);

            base.FullRender(canvas, ref clipRect);

            canvas.Restore(); // restore the transformation for the next frame
        }

        internal void TranslateViewBy(float x, float y)
        {
            // Matrix.Translate prepends by default, so the offset is in view units and is scaled
            // by the current zoom.
            this.ViewMatrix.Translate(x, y);
        }

        internal PointF LocalToView(PointF p)
        {
            var worldToLocal = this.ViewMatrix.Inverse();
            return worldToLocal.TransformPoint(p);
        }

        /// <summary>
        /// With prepend order, the view point (x, y) stays fixed on screen while the zoom is
        /// applied.
        /// </summary>
        internal void ScaleViewBy(float scaleDelta, float x, float y)
        {
            // Translate to the point of zoom, perform zoom, translate back
            this.ViewMatrix.Translate(x, y);
            this.ViewMatrix.Scale(scaleDelta, scaleDelta);
            this.ViewMatrix.Translate(-x, -y);
        }
    }

}
