namespace VL.ImGui
{
    /// <summary>The characters a font loads glyphs for (ImGui's built-in ranges).</summary>
    public enum GlyphRange
    {
        Default,
        Cyrillic,
        Greek,
        Japanese,
        Korean,
        Thai,
        Vietnamese,
        ChineseFull,
        ChineseSimplifiedCommon
    }
}
