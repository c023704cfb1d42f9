// Stand-in for Topten.RichTextKit (package not served): text styles.
using System.Collections.Generic;
using System.Text;
using SkiaSharp;

namespace Topten.RichTextKit
{
    public interface IStyle
    {
        string FontFamily { get; }
        float FontSize { get; }
        int FontWeight { get; }
        bool FontItalic { get; }
        float LineHeight { get; }
        SKColor TextColor { get; }
        UnderlineStyle Underline { get; }
        StrikeThroughStyle StrikeThrough { get; }
    }

    public class Style : IStyle
    {
        public string FontFamily { get; set; } = "Arial";
        public float FontSize { get; set; } = 16;
        public int FontWeight { get; set; } = 400;
        public bool FontItalic { get; set; }
        public float LineHeight { get; set; } = 1f;
        public SKColor TextColor { get; set; } = SKColors.Black;
        public UnderlineStyle Underline { get; set; }
        public StrikeThroughStyle StrikeThrough { get; set; }

        /// <summary>
        /// A copy of this style with the given values replaced.
        /// </summary>
        public Style Modify(string fontFamily = null, float? fontSize = null, int? fontWeight = null, bool? fontItalic = null,
            float? lineHeight = null, SKColor? textColor = null, UnderlineStyle? underline = null, StrikeThroughStyle? strikeThrough = null)
        {
            return new Style()
            {
                FontFamily = fontFamily ?? FontFamily,
                FontSize = fontSize ?? FontSize,
                FontWeight = fontWeight ?? FontWeight,
                FontItalic = fontItalic ?? FontItalic,
                LineHeight = lineHeight ?? LineHeight,
                TextColor = textColor ?? TextColor,
                Underline = underline ?? Underline,
                StrikeThrough = strikeThrough ?? StrikeThrough,
            };
        }

        internal SKFont CreateFont()
        {
            // One typeface draws every character, with no fallback for glyphs the font lacks.
            // RichTextKit picks a fallback font for such characters.
            var typeface = SKTypeface.FromFamilyName(FontFamily, FontWeight, (int)SKFontStyleWidth.Normal, FontItalic ? SKFontStyleSlant.Italic : SKFontStyleSlant.Upright)
                ?? SKTypeface.Default;
            return new SKFont(typeface, FontSize);
        }
    }

    /// <summary>
    /// A piece of text cut out of a document.
    /// </summary>
    public class StyledText
    {
        internal readonly List<int> CodePoints = new List<int>();

        public StyledText(IEnumerable<int> codePoints)
        {
            CodePoints.AddRange(codePoints);
        }

        public int Length => CodePoints.Count;

        public override string ToString() => RichTextKit.CodePoints.ToText(CodePoints);
    }

    static class CodePoints
    {
        /// <summary>
        /// Paragraphs are separated by U+2029 in a document.
        /// </summary>
        public const int ParagraphSeparator = 0x2029;

        public static List<int> FromText(string text)
        {
            var result = new List<int>();
            if (string.IsNullOrEmpty(text))
                return result;
            text = text.Replace("\r\n", "\n").Replace('\r', '\n');
            for (int i = 0; i < text.Length; i++)
            {
                if (char.IsHighSurrogate(text[i]) && i + 1 < text.Length && char.IsLowSurrogate(text[i + 1]))
                {
                    result.Add(char.ConvertToUtf32(text[i], text[i + 1]));
                    i++;
                }
                else
                {
                    result.Add(text[i] == '\n' ? ParagraphSeparator : text[i]);
                }
            }
            return result;
        }

        public static string ToText(IEnumerable<int> codePoints)
        {
            var sb = new StringBuilder();
            foreach (var cp in codePoints)
                sb.Append(char.ConvertFromUtf32(cp));
            return sb.ToString();
        }
    }
}
