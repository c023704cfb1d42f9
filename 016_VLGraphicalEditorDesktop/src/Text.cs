/*
 * A caption element drawn with DrawString at Position. Its Size is measured on demand through a
 * Graphics created from the editor and cached until Caption or Font changes, while the IText size
 * setter and Wordwrap are ignored. A Style that carries a Font also replaces the current font, and
 * drawing uses the Brush, falling back to the Pen's brush.
 */
using System.Drawing;

using VL.Core.Viewer;
using VL.Core.Viewer.GraphicalEditor;

using System.Drawing.Drawing2D;

namespace VL.GraphicalEditor.Desktop
{
    public class Text : GraphElement, IText
    {
        SizeF? size;  
        Font font;
        string caption;
        StringAlignment alignment;
        
        public Text(GraphEditor g, string caption)
            : base(g)
        {
            // A null caption becomes an empty string, so measuring and drawing always get a
            // string.
            if (caption == null)
                caption = "";

            Caption = caption;
            Font = SystemFonts.DefaultFont;
        }

        public override SizeF Size
        {
            get
            {
                if (!size.HasValue)
                {
                    if (font != null)
                    {
                        // Measuring needs a Graphics, so one is created from the editor and
                        // disposed as soon as the size is known.
                        using (var g = Editor.CreateGraphics())
                        {
                            size = g.MeasureString(caption, font);
                        }
                    }
                    else
                    {
                        // Without a font there is nothing to measure, and the empty size is cached
                        // as well.
                        size = SizeF.Empty;
                    }
                }
                return size.Value;
            }
        }

        public Font Font
        {
            get { return font; }
            set
            {
                if (!ReferenceEquals(value, font))
                {
                    font = value;
                    // Clearing the cache forces a new measurement on the next Size read.
                    size = null;
                    Invalidate();
                }
                font = value;
            }
        }

        public override IStyle Style
        {
            get { return base.Style; }
            set
            {
                // Compared with the current style by reference; base.Style sets Pen and Brush
                // before the font is taken over.
                if (!ReferenceEquals(value, Style))
                {
                    base.Style = value;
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
                    size = null;
                    Invalidate();
                }
            }
        }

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
            get { return Size; }
            set { }
        }

        public bool Wordwrap
        {
            get { return false; }
            set { }
        }

        public SizeF UnwrappedSize
        {
            get { return Size; }
        }

        protected override void Render(Graphics graphics)
        {
            if (Caption != null && Font != null)
            {
                // The Brush takes priority; with only a Pen set, its brush paints the glyphs, so
                // the default black pen gives black text.
                var brush = Brush ?? Pen?.Brush;
                if (brush != null)
                    graphics.DrawString(Caption, Font, brush, Position);
            }
        }
    }
}
