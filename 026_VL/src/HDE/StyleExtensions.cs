/*
 * Turns a viewer style's SkiaSharp paints and font into System.Drawing brushes, pens and fonts.
 * Each result is cached in a ConditionalWeakTable keyed by the Skia object, so one SKPaint or
 * SKFont yields the same GDI object for as long as it lives, built from its color or typeface at
 * first lookup.
 */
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
        return s_fonts.GetValue(style.Font, f => new Font(f.Typeface.FamilyName, f.Size, f.Typeface.FontStyle.ToDrawingFontStyle()));
    }

    // SkiaSharp 3 dropped SKTypefaceStyle and SKTypeface.Style: a typeface has an SKFontStyle (weight and slant).
    public static FontStyle ToDrawingFontStyle(this SKFontStyle style)
    {
        // Weight 700 (Bold) or heavier counts as bold, so 600 maps to regular; any slant other
        // than upright sets Italic, and Regular is zero, so the OR combines both flags.
        var bold = style.Weight >= (int)SKFontStyleWeight.Bold;
        var italic = style.Slant != SKFontStyleSlant.Upright;
        return (bold ? FontStyle.Bold : FontStyle.Regular) | (italic ? FontStyle.Italic : FontStyle.Regular);
    }
}
