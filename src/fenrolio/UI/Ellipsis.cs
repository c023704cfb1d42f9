using System;
using System.Drawing;
using System.Windows.Forms;

namespace VL
{
    /// <summary>
    /// Where Ellipsis.Compact cuts: End (the end), Start (the beginning), both (the middle); Path keeps the file name whole.
    /// </summary>
    [Flags]
    internal enum EllipsisFormat
    {
        None = 0,
        End = 1,
        Start = 2,
        Path = 4,
    }

    /// <summary>
    /// Shortens a text with "..." to fit a width (FileTypeAssociationDialog's path label).
    /// </summary>
    internal static class Ellipsis
    {
        public static string Compact(string text, int width, Font font, EllipsisFormat options)
        {
            if (string.IsNullOrEmpty(text) || TextRenderer.MeasureText(text, font).Width <= width)
                return text;

            var tail = options.HasFlag(EllipsisFormat.Path) ? System.IO.Path.GetFileName(text) : string.Empty;
            var head = text.Substring(0, text.Length - tail.Length);
            var start = options.HasFlag(EllipsisFormat.Start);
            var end = options.HasFlag(EllipsisFormat.End) || !start;
            for (var cut = 1; cut <= head.Length; cut++)
            {
                var left = start && end ? (head.Length - cut + 1) / 2 : start ? 0 : head.Length - cut;
                var right = head.Length - cut - left;
                var compact = head.Substring(0, left) + "..." + head.Substring(head.Length - right) + tail;
                if (TextRenderer.MeasureText(compact, font).Width <= width)
                    return compact;
            }
            return "..." + tail;
        }
    }
}
