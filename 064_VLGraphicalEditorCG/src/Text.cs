/*
 * Displays a caption as a graph element and draws it at the element's position using the
 * editor-side font and the pen colour. Changes to the caption, font, style or alignment go through
 * Invalidate. Invalidate clears the cached size before invalidating the base element, so the next
 * Size read measures the text again with the editor's graphics. A small holder pairs a text
 * fragment with a bold flag.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CrossGraphics;
using VL.UI.Core;
using VL.UI.Core.Text;
using VL.UI.Core.Util;
using VL.Core.Viewer.GraphicalEditor;
using Padding = System.Windows.Forms.Padding;
using RectangleF = System.Drawing.RectangleF;
using PointF = System.Drawing.PointF;
using StringAlignment = System.Drawing.StringAlignment;
using Font = System.Drawing.Font;

namespace VL.GraphicalEditor.CG
{
    public class Text : GraphElement, IText
    {
        /// <summary>
        /// Cached measurement; null means Size must recompute it on its next read.
        /// </summary>
        SizeF? size;
        Font font;
        /// <summary>
        /// Editor-side counterpart of font, obtained through Editor.GetFont; Size and Render use
        /// this one, so the Font setter keeps the two in step.
        /// </summary>
        CrossGraphics.Font f;
        string caption;

        public Text(GraphEditor g, string caption)
            : base(g)
        {
            // A null caption becomes an empty string, so Caption always starts out holding a
            // string.
            if (caption == null)
                caption = "";

            Caption = caption;
            Brush = null;
            Pen = Pens.Black;
            Font = SystemFonts.DefaultFont;
        }

        public override SizeF Size
        {
            get
            {
                if (size == null)
                {
                    // Without an editor font nothing can be measured, so the size is cached as
                    // empty until a font change invalidates it.
                    if (f != null)
                    {
                        var g = Editor.Graphics;
                        g.SetFont(f);
                        var fm = g.GetFontMetrics();

                        // Height counts newline-separated lines: "a\nb" gives lines = 2 and a
                        // height of 2 × font.Height, while the width comes from a single
                        // StringWidth call over the whole string.
                        var lines = 1;
                        var c = caption ?? string.Empty;
                        foreach (var ch in c)
                            if (ch == '\n')
                                lines++;

                        //Note: StringWidth() is slow! Necessary for rectangle arrange
                        size = new SizeF(fm.StringWidth(c), font.Height * lines);
                    }
                    else
                        size = SizeF.Empty;
                }
                return size.Value;
            }
        }


        public Font Font
        {
            get { return font; }
            set
            {
                if (value != font)
                {
                    font = value;

                    // Setting null also clears the editor font, which makes Size report empty and
                    // Render skip its SetFont call.
                    if (value != null)
                        f = Editor.GetFont(value);
                    else
                        f = null;

                    Invalidate();
                }
                font = value;
            }
        }

        public override Core.Viewer.IStyle Style
        {
            get
            {
                return base.Style;
            }
            set
            {
                if (value != base.Style)
                {
                    base.Style = value;
                    // A style without a font leaves the current font in place; a style font goes
                    // through the Font setter, which invalidates on its own when the font differs.
                    if (value != null && value.Font != null)
                        Font = value.Font;

                    Invalidate();
                }
            }
        }

        public string Caption
        {
            get
            {
                return caption;
            }

            set
            {
                if (value != caption)
                {
                    caption = value;
                    Invalidate();
                }
            }
        }

        StringAlignment alignment;
        public StringAlignment Alignment
        {
            get { return alignment; }
            set
            {
                if (value != alignment)
                {
                    alignment = value;
                    Invalidate();
                }
            }
        }

        SizeF IText.Size
        {
            get
            {
                throw new NotImplementedException();
            }

            set
            {
                throw new NotImplementedException();
            }
        }

        public bool Wordwrap
        {
            get
            {
                throw new NotImplementedException();
            }

            set
            {
                throw new NotImplementedException();
            }
        }

        public SizeF UnwrappedSize
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Draws the caption with one DrawString at Position; colour and font are only set when
        /// present, otherwise whatever the graphics context already holds is used.
        /// </summary>
        protected override void Render(IGraphics graphics)
        {
            if (penColor != null)
                graphics.SetColor(penColor);

            if (f != null)
                graphics.SetFont(f);

            if (caption != null)
                graphics.DrawString(caption, Position.X, Position.Y);
        }

        public override void Invalidate()
        {
            // Dropping the cached size makes the next Size read measure again with the current
            // caption and font.
            size = null;
            base.Invalidate();
        }
    }

    internal class CombineString
    {
        public string Text;
        public bool IsBold;

        public CombineString(string text, bool isBold)
        {
            this.Text = text;
            IsBold = isBold;
        }
    }
}
