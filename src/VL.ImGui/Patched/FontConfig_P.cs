/*
 * Keeps one FontConfig and hands that same instance out on every Update until one of the six
 * settings differs from the stored one. Then it builds a new instance, so the output keeps its
 * identity while the settings stay the same.
 */
using System;
using VL.Core;
using VL.ImGui;
using VL.Lib.Collections;
using VL.Lib.Mathematics;
using VL.Lib.Text;

namespace _VL_ImGui_.ImGui.Styling
{
    /// <summary>FontConfig: a font for the ImGui layer, made anew when one of its settings changes.</summary>
    public sealed class FontConfig_P : IDisposable
    {
        FontConfig font;

        public static FontConfig_P Create(NodeContext Node_Context) => new FontConfig_P();

        public static FontConfig_P CreateDefault() => new FontConfig_P();

        public FontConfig_P Update(FontList Family_Name, FontStyle Font_Style, float Size, string Font_Path, GlyphRange Glyph_Range, Spread<Range<int>> Custom_Glyph_Range, out FontConfig Output)
        {
            // The first call finds font null and always builds. Family name and custom glyph range
            // are compared with Equals, the rest with != (the path as string text). Size is
            // compared exactly, so 12 and 12.0001 count as a change.
            if (font is null || !Equals(font.FamilyName, Family_Name) || font.FontStyle != Font_Style || font.Size != Size || font.FontPath != Font_Path
                || font.GlyphRange != Glyph_Range || !Equals(font.CustomGlyphRange, Custom_Glyph_Range))
            {
                font = new FontConfig { FamilyName = Family_Name, FontStyle = Font_Style, Size = Size, FontPath = Font_Path, GlyphRange = Glyph_Range, CustomGlyphRange = Custom_Glyph_Range };
            }
            Output = font;
            return this;
        }

        public void Dispose()
        {
        }
    }
}
