using VL.Lib.Collections;
using VL.Lib.Mathematics;
using VL.Lib.Text;

namespace VL.ImGui
{
    /// <summary>
    /// A font for the ImGui layer's font list: family (or a font file), style, size (in units of 100 DIP: 0.16 is
    /// 16 DIP) and glyph ranges. The ImGui context builds its font atlas from the list (Context.SetFonts).
    /// </summary>
    public sealed class FontConfig
    {
        public FontList FamilyName { get; set; }
        public FontStyle FontStyle { get; set; }
        public float Size { get; set; }
        public string FontPath { get; set; }
        public GlyphRange GlyphRange { get; set; }
        public Spread<Range<int>> CustomGlyphRange { get; set; }
    }
}
