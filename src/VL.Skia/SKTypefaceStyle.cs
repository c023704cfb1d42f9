// Stand-in for SkiaSharp 2.x's SKTypefaceStyle, which SkiaSharp 3 (the served version) dropped:
// the generated libraries still name it. FontAndParagraph turns it into an SKFontStyle.
namespace SkiaSharp
{
    [System.Flags]
    public enum SKTypefaceStyle
    {
        Normal = 0,
        Bold = 1,
        Italic = 2,
        BoldItalic = Bold | Italic
    }
}
