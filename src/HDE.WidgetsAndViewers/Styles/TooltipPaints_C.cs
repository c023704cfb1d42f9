using Stride.Core.Mathematics;
using _VL_Skia_.Graphics.Skia;

namespace _HDE_StylesAndSettings_.HDE.Styles
{
    /// <summary>The paints and colours tooltips are drawn with (from the editor's style sheet).</summary>
    public sealed class TooltipPaints_C
    {
        public SkiaPaint_R TooltipText;
        public Color4 BackgroundColor, BackgroundBorderColor, SelectionColor, SelectionBorderColor;
        public SkiaPaint_R Background, Text, Border, Selection;
    }
}
