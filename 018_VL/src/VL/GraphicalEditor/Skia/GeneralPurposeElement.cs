/*
 * Provides an element of settable size whose drawing comes entirely from OnRender handlers, which
 * receive the canvas and the element's computed top-left corner.
 */
using System;
using System.Drawing;

using VL.Core.Viewer.GraphicalEditor;
using Topten.RichTextKit;
using SkiaSharp;

namespace VL.GraphicalEditor.Skia
{
    public class GeneralPurposeElement : GraphElement, VL.Core.Viewer.GraphicalEditor.IGeneralPurposeElement
    {
        private SizeF FSize;
        public event Action<SKCanvas, PointF> OnRender;

        public GeneralPurposeElement(GraphEditor g) : base(g)
        {
            FStrokePaint.IsAntialias = true;
            FFillPaint.IsAntialias = true;
        }

        public override SizeF Size
        {
            get
            {
                return FSize;
            }
            set
            {
                if (FSize != value)
                {
                    // Invalidation happens only when the size actually changes, so setting the
                    // same size again triggers no redraw.
                    FSize = value;
                    this.Invalidate();
                }
            }
        }

        protected override void Render(SKCanvas canvas)
        {
            PointF topLeft = GetTopLeft(Position);
            // With no handler attached nothing is drawn, and handlers must offset their drawing by
            // topLeft themselves.
            if (OnRender != null)
                OnRender(canvas, topLeft);
        }
    }
}
