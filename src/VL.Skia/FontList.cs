using System;
using System.Collections.Generic;
using SkiaSharp;
using VL.Lib.Collections;

namespace VL.Lib.Text
{
    /// <summary>A font family installed on the machine (the entries are the families Skia's font manager knows).</summary>
    [Serializable]
    public sealed class FontList : DynamicEnumBase<FontList, FontListDefinition>
    {
        public FontList(string value) : base(value)
        {
        }

        public static FontList CreateDefault() => CreateDefaultBase("Arial");
    }

    public sealed class FontListDefinition : DynamicEnumDefinitionBase<FontListDefinition>
    {
        protected override IEnumerable<string> GetEntries() => SKFontManager.Default.FontFamilies;
    }
}
