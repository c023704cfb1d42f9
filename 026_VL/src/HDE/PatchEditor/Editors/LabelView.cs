/*
 * Draws a text caption on a background rectangle and lays both out together. The rectangle is the
 * view's body and holds the text as a child, so moving or hiding the rectangle carries the text
 * with it. Setters for text, styles and manual size only mark the shape dirty when the value
 * actually changes. The real layout is deferred to DoUpdateShapeAndStructure, which grows the
 * rectangle to at least the padded caption size and then places the text according to
 * LabelPosition and the paddings.
 */
using System;
using System.Collections.Immutable;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices.ComTypes;
using VL.Core;
using VL.Core.CompilerServices;
using VL.Core.Diagnostics;
using VL.Core.Viewer;
using VL.Core.Viewer.GraphicalEditor;
using VL.Lang;
using VL.Lang.PublicAPI;
using VL.Lang.View;

using VC = VL.Core.Viewer.VC;

namespace VL.HDE.PatchEditor.Editors
{
    internal class LabelView : View
    {
        /// <summary>
        /// Root of the drawn shape; it becomes Body and contains FLabelText.
        /// </summary>
        private readonly IRectangle FBackground;
        private readonly IText FLabelText;

        /// <summary>
        /// Added on both the left and right of the caption, and used as the inset for left- and
        /// right-anchored text.
        /// </summary>
        public int HorizontalLabelPadding;
        public int VerticalLabelPadding;
        /// <summary>
        /// Only read in DoUpdateShapeAndStructure, so a change shows up after the next shape
        /// update.
        /// </summary>
        public Anchor LabelPosition = Anchor.MIDDLELEFT;

        public LabelView(CanvasView canvasView, View parentView, string text)
            : base(canvasView, parentView)
        {
            FBackground = CanvasEditor.CreateRectangle();
            FLabelText = CanvasEditor.CreateText(text);

            // Nesting the text in the background makes the text move with the rectangle when
            // Position changes.
            FBackground.Add(FLabelText);
            Body = FBackground;
        }

        public TextMode TextMode
        {
            get { return FLabelText.TextMode; }
            set { FLabelText.TextMode = value; }
        }

        /// <summary>
        /// The text is hidden together with the background so both are in the same state.
        /// </summary>
        public override bool Visible
        {
            get { return FBackground.Visible; }
            set
            {
                FBackground.Visible = value;
                FLabelText.Visible = value;
            }
        }

        public PointF Position
        {
            get { return FBackground.Position; }
            set { FBackground.Position = value; }
        }

        public string Text
        {
            get { return FLabelText.Caption; }
            set
            {
                if (value != FLabelText.Caption)
                {
                    FLabelText.Caption = value;
                    // Caption extents feed MinimumSize, so a new caption must trigger a new
                    // layout.
                    InvalidateShape();
                }
            }
        }

        /// <summary>
        /// Free slot for callers; this class never reads it.
        /// </summary>
        public object Tag
        {
            get;
            set;
        }

        /// <summary>
        /// Reports at least MinimumSize even before the first layout has enlarged the background.
        /// </summary>
        public SizeF Size
        {
            get
            {
                return new SizeF(Math.Max(FBackground.Size.Width, MinimumSize.Width),
                                 Math.Max(FBackground.Size.Height, MinimumSize.Height));
            }
        }

        private SizeF FManualSize;
        /// <summary>
        /// Write-only requested size; the layout still enlarges it to MinimumSize, so it cannot
        /// shrink the label below its caption.
        /// </summary>
        public SizeF ManualSize
        {
            set
            {
                if (value != FManualSize)
                {
                    FManualSize = value;
                    InvalidateShape();
                }
            }
        }

        /// <summary>
        /// Caption extents plus padding on both sides; a 40x12 caption with paddings 3 and 2 gives
        /// 46x16.
        /// </summary>
        public SizeF MinimumSize
        {
            get
            {
                return new SizeF(FLabelText.CaptionExtents.Width + HorizontalLabelPadding * 2,
                                 FLabelText.CaptionExtents.Height + VerticalLabelPadding * 2);
            }
        }

        public IStyle FontStyle
        {
            get { return FLabelText.Style; }
            set
            {
                // Font affects caption extents and therefore the minimum size, hence the relayout.
                if (value != FLabelText.Style)
                {
                    FLabelText.Style = value;
                    InvalidateShape();
                }
            }
        }

        public IStyle Style
        {
            get { return FBackground.Style; }
            set
            {
                if (value != FBackground.Style)
                {
                    FBackground.Style = value;
                    InvalidateShape();
                }
            }
        }

        /// <summary>
        /// Does nothing unless the shape was invalidated by one of the setters above.
        /// </summary>
        protected override void DoUpdateShapeAndStructure()
        {
            if (IsShapeDirty)
            {
                var size = FManualSize;
                size.Width = Math.Max(size.Width, MinimumSize.Width);
                size.Height = Math.Max(size.Height, MinimumSize.Height);

                // The background is sized before ComputeLabelAlignment runs, because that method
                // reads Size, which is taken from the background.
                FBackground.Size = size;
                FLabelText.Size = size;
                FLabelText.Anchor = LabelPosition;
                FLabelText.Position = ComputeLabelAlignment();
            }
        }

        /// <summary>
        /// Picks x from the horizontal part of LabelPosition and y from the vertical part. With
        /// width 100, height 20, paddings 4 and 2 and MIDDLERIGHT the text is placed at (96, 10). A
        /// value matched by no case leaves that coordinate at 0.
        /// </summary>
        private PointF ComputeLabelAlignment()
        {
            var x = 0f;
            switch (LabelPosition)
            {
                case Anchor.TOPLEFT:
                case Anchor.MIDDLELEFT:
                case Anchor.BOTTOMLEFT:
                case Anchor.LEFT:
                    x = HorizontalLabelPadding;
                    break;
                case Anchor.TOP:
                case Anchor.MIDDLECENTER:
                case Anchor.BOTTOM:
                case Anchor.CENTER:
                    x = Size.Width / 2;
                    break;
                case Anchor.TOPRIGHT:
                case Anchor.MIDDLERIGHT:
                case Anchor.BOTTOMRIGHT:
                case Anchor.RIGHT:
                    x = Size.Width - HorizontalLabelPadding;
                    break;
            }
            var y = 0f;
            switch (LabelPosition)
            {
                case Anchor.TOPLEFT:
                case Anchor.TOP:
                case Anchor.TOPRIGHT:
                    y = VerticalLabelPadding;
                    break;
                case Anchor.MIDDLELEFT:
                case Anchor.MIDDLECENTER:
                case Anchor.MIDDLERIGHT:
                    y = Size.Height / 2;
                    break;
                case Anchor.BOTTOMLEFT:
                case Anchor.BOTTOM:
                case Anchor.BOTTOMRIGHT:
                // LEFT, CENTER and RIGHT are grouped with the bottom anchors here, so they get y =
                // height minus the vertical padding.
                case Anchor.LEFT:
                case Anchor.CENTER:
                case Anchor.RIGHT:
                    y = Size.Height - VerticalLabelPadding;
                    break;
            }
            return new PointF(x, y);
        }
    }
}
