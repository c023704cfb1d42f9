// Stand-in for Topten.RichTextKit (package not served): a paragraph of text laid out in lines
// with one style.
using System;
using System.Collections.Generic;
using SkiaSharp;
using Topten.RichTextKit.Utils;

namespace Topten.RichTextKit
{
    public class TextBlock
    {
        readonly Utf32Buffer _codePoints = new Utf32Buffer();
        readonly List<TextLine> _lines = new List<TextLine>();
        IStyle _style = new Style();

        public Utf32Buffer CodePoints => _codePoints;
        public int Length => _codePoints.Length;
        public TextAlignment Alignment { get; set; }
        public float? MaxWidth { get; set; }
        public IReadOnlyList<TextLine> Lines => _lines;
        public IStyle Style => _style;
        public float MeasuredWidth { get; private set; }
        public float MeasuredHeight { get; private set; }

        /// <summary>
        /// The block keeps one style: a non-null style replaces it, and a null one keeps the old
        /// one. RichTextKit instead keeps a style run for each piece of added text.
        /// </summary>
        public void AddText(IEnumerable<int> codePoints, IStyle style)
        {
            _codePoints.Data.AddRange(codePoints);
            _style = style ?? _style;
        }

        /// <summary>
        /// start and length are ignored, so the style applies to the whole block. RichTextKit
        /// styles only the given range.
        /// </summary>
        public void ApplyStyle(int start, int length, IStyle style)
        {
            _style = style;
        }

        internal SKFont CreateFont() => _style is Style s ? s.CreateFont() : new Style().CreateFont();

        /// <summary>
        /// Breaks the text into lines (at spaces when wider than MaxWidth) and measures them. A
        /// trailing paragraph separator belongs to the last line but takes no width.
        /// </summary>
        public void Layout()
        {
            _lines.Clear();
            using var font = CreateFont();
            var metrics = font.Metrics;
            var lineHeight = (metrics.Descent - metrics.Ascent + metrics.Leading) * (_style?.LineHeight ?? 1f);
            var data = _codePoints.Data;
            int contentLength = data.Count > 0 && data[data.Count - 1] == RichTextKit.CodePoints.ParagraphSeparator ? data.Count - 1 : data.Count;

            int start = 0;
            float y = 0;
            do
            {
                int end = contentLength;
                if (MaxWidth is float max && max > 0)
                {
                    int lastBreak = -1;
                    // Lines break only after an ASCII space, or mid-word when no space fits.
                    // RichTextKit uses the Unicode line breaking rules.
                    for (int i = start; i < contentLength; i++)
                    {
                        if (data[i] == ' ')
                            lastBreak = i + 1;
                        if (Measure(font, start, i + 1) > max && i > start)
                        {
                            end = lastBreak > start ? lastBreak : i;
                            break;
                        }
                    }
                }
                var lineEnd = end == contentLength ? data.Count : end;
                _lines.Add(new TextLine()
                {
                    Start = start,
                    Length = lineEnd - start,
                    YCoord = y,
                    Height = lineHeight,
                    BaseLine = -metrics.Ascent,
                    Width = Measure(font, start, end),
                });
                y += lineHeight;
                start = end;
            }
            while (start < contentLength);

            MeasuredWidth = 0;
            foreach (var l in _lines)
                MeasuredWidth = Math.Max(MeasuredWidth, l.Width);
            MeasuredHeight = y;

            var alignWidth = MaxWidth ?? MeasuredWidth;
            foreach (var l in _lines)
            {
                // Auto falls to the default arm and aligns left, as this block has no text
                // direction. In RichTextKit, Auto aligns right-to-left text to the right.
                l.XOffset = Alignment switch
                {
                    TextAlignment.Center => (alignWidth - l.Width) / 2,
                    TextAlignment.Right => alignWidth - l.Width,
                    _ => 0,
                };
            }
        }

        float Measure(SKFont font, int start, int end)
        {
            if (end <= start)
                return 0;
            // Widths come from SKFont.MeasureText on the plain string, with no shaping.
            // RichTextKit shapes runs with HarfBuzz before measuring.
            return font.MeasureText(Text(start, end));
        }

        internal string Text(int start, int end)
        {
            var data = _codePoints.Data;
            end = Math.Min(end, data.Count);
            if (end > start && data[end - 1] == RichTextKit.CodePoints.ParagraphSeparator)
                end--;
            return end <= start ? string.Empty : RichTextKit.CodePoints.ToText(data.GetRange(start, end - start));
        }

        internal int LineIndexOf(int codePointIndex, bool altPosition)
        {
            for (int i = 0; i < _lines.Count; i++)
            {
                var l = _lines[i];
                var lineEnd = l.Start + l.Length;
                if (codePointIndex < lineEnd || (altPosition && codePointIndex == lineEnd) || i == _lines.Count - 1)
                    return i;
            }
            return 0;
        }

        internal float XOf(int codePointIndex, int lineIndex)
        {
            var l = _lines[lineIndex];
            using var font = CreateFont();
            return l.XOffset + font.MeasureText(Text(l.Start, Math.Max(l.Start, codePointIndex)));
        }

        /// <summary>
        /// The code point of the line closest to x.
        /// </summary>
        internal int IndexAt(int lineIndex, float x)
        {
            var l = _lines[lineIndex];
            var contentEnd = l.Start + l.Length;
            if (contentEnd > l.Start && _codePoints.Data[contentEnd - 1] == RichTextKit.CodePoints.ParagraphSeparator)
                contentEnd--;
            using var font = CreateFont();
            float prev = l.XOffset;
            for (int i = l.Start; i < contentEnd; i++)
            {
                var next = l.XOffset + font.MeasureText(Text(l.Start, i + 1));
                if (x < (prev + next) / 2)
                    return i;
                prev = next;
            }
            return contentEnd;
        }

        public void Paint(SKCanvas canvas, SKPoint position, TextPaintOptions options)
        {
            using var font = CreateFont();
            font.Edging = options?.Edging ?? SKFontEdging.Antialias;
            using var paint = new SKPaint() { Color = _style.TextColor, IsAntialias = true };
            foreach (var l in _lines)
            {
                var text = Text(l.Start, l.Start + l.Length);
                var x = position.X + l.XOffset;
                var baseline = position.Y + l.YCoord + l.BaseLine;
                canvas.DrawText(text, x, baseline, SKTextAlign.Left, font, paint);
                if (_style.Underline != UnderlineStyle.None)
                    canvas.DrawLine(x, baseline + 2, x + l.Width, baseline + 2, paint);
                if (_style.StrikeThrough != StrikeThroughStyle.None)
                    canvas.DrawLine(x, baseline - l.BaseLine / 3, x + l.Width, baseline - l.BaseLine / 3, paint);
            }
        }
    }
}
