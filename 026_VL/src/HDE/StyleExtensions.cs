using VL.Skia;
using System.Drawing;
using System.Runtime.CompilerServices;
using SkiaSharp;
using System;
using DrawingColor = System.Drawing.Color;

namespace VL.HDE;

static class StyleExtensions
{
    static readonly ConditionalWeakTable<SKPaint, SolidBrush> s_brushes = new();
    static readonly ConditionalWeakTable<SKPaint, Pen> s_pens = new();
    static readonly ConditionalWeakTable<SKFont, Font> s_fonts = new();

    public static SolidBrush Brush(this VL.Core.Viewer.IStyle style)
    {
        return s_brushes.GetValue(style.Fill, p => new SolidBrush(p.Color.ToDrawingColor()));
    }

    public static Pen Pen(this VL.Core.Viewer.IStyle style)
    {
        return s_pens.GetValue(style.Stroke, p => new Pen(p.Color.ToDrawingColor()));
    }

    public static Font DrawingFont(this VL.Core.Viewer.IStyle style)
    {
        return s_fonts.GetValue(style.Font, f => new Font(f.Typeface.FamilyName, f.Size, f.Typeface.Style.ToDrawingFontStyle()));
    }

    public static FontStyle ToDrawingFontStyle(this SKTypefaceStyle style)
    {
        return style switch
        {
            SKTypefaceStyle.Normal => FontStyle.Regular,
            SKTypefaceStyle.Bold => FontStyle.Bold,
            SKTypefaceStyle.Italic => FontStyle.Italic,
            SKTypefaceStyle.BoldItalic => FontStyle.Bold | FontStyle.Italic,
            _ => throw new ArgumentOutOfRangeException(nameof(style), style, "Invalid SKTypefaceStyle value")
        };
    }
}
