namespace VL.Lib.Text
{
    /// <summary>The style of a font: regular, bold, italic or both.</summary>
    public enum FontStyle
    {
        Regular,
        Bold,
        Italic,
        BoldItalic
    }
}
