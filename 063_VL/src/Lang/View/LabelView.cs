/*
 * Shows a text on a background rectangle, with the text added as a child of the rectangle and the
 * rectangle used as the view's body. Setters for text, manual size and both styles store a changed
 * value and mark the shape dirty. The next shape update then sizes the rectangle to the manual
 * size, grown on each axis as far as the text needs.
 */
using System;
using System.Drawing;
using VL.Core;
using VL.Core.Viewer;
using VL.Core.Viewer.GraphicalEditor;

namespace VL.Lang.View
{
    public class LabelView : View
    {
        readonly IRectangle BackgroundElement;
        readonly IText TextElement;
        SizeF FManualSize;

        public LabelView(CanvasView canvasView, View parentView, string text)
            : base(canvasView, parentView)
        {
            BackgroundElement = CanvasEditor.CreateRectangle();
            TextElement = CanvasEditor.CreateText(text);

            BackgroundElement.Add(TextElement);
            Body = BackgroundElement;
        }

        public bool Visible
        {
            get => BackgroundElement.Visible;
            // Both elements are set because the text is a separate child element, while the getter
            // reads only the rectangle.
            set
            {
                BackgroundElement.Visible = value;
                TextElement.Visible = value;
            }
        }

        public PointF Position
        {
            get => BackgroundElement.Position;
            set => BackgroundElement.Position = value;
        }

        public SizeF Size
        {
            get => BackgroundElement.Size;
        }

        public string Text
        {
            get => TextElement.Caption;
            set
            {
                // An unchanged caption skips invalidation, so assigning the same text again causes
                // no relayout.
                if (value != TextElement.Caption)
                {
                    TextElement.Caption = value;
                    InvalidateShape(false);
                }
            }
        }
        public object Tag { get; set; }

        /// <summary>
        /// Write-only, because it holds a requested size rather than the drawn one; Size reports
        /// the result only after the next shape update.
        /// </summary>
        public SizeF ManualSize
        {
            set
            {
                if (value != FManualSize)
                {
                    FManualSize = value;
                    InvalidateShape(false);
                }
            }
        }

        public SizeF MinimumSize
        {
            get => TextElement.Size;
        }

        public IStyle TextStyle
        {
            get => TextElement.Style;
            set
            {
                if (value != TextElement.Style)
                {
                    TextElement.Style = value;
                    InvalidateShape(false);
                }
            }
        }

        public IStyle BackgroundStyle
        {
            get => BackgroundElement.Style;
            set
            {
                if (value != BackgroundElement.Style)
                {
                    BackgroundElement.Style = value;
                    InvalidateShape(false);
                }
            }
        }

        protected override void DoUpdateShapeAndStructure()
        {
            if (IsShapeDirty)
            {
                // Each axis takes the larger of the requested size and the text size; e.g. manual
                // 40x10 with text 60x14 gives 60x14, and manual 80x10 gives 80x14, so the
                // background is at least as large as the text.
                var size = FManualSize;
                size.Width = Math.Max(size.Width, MinimumSize.Width);
                size.Height = Math.Max(size.Height, MinimumSize.Height);
                BackgroundElement.Size = size;
            }
        }
    }
}
