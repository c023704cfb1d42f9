/*
 * Provides shared SkiaSharp fonts, pens and brushes, each kept in its own static dictionary keyed
 * by the values that shape it. The public getters pass a key tuple and a factory that builds the
 * object from that key to EnsureValue. The font helpers rebuild a variant of an existing font by
 * reading its typeface and going back through GetFont. Link pens also turn a dash style into a
 * dash interval array through GetDashPattern.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SkiaSharp;

namespace VL.Core.Viewer;

public static class DrawingResourceManager
{
    /// <summary>
    /// The key is the full style tuple, so fonts that differ only in weight, width or slant are
    /// kept apart.
    /// </summary>
    static readonly Dictionary<(string FamilyName, float Size, SKFontStyleWeight Weight, SKFontStyleWidth Width, SKFontStyleSlant Slant), SKFont> FFontCache = [];
    static readonly Dictionary<(SKColor Color, float Width, bool AntiAlias), SKPaint> FPenCache = [];
    static readonly Dictionary<(SKColor Color, float Width, DashStyle DashStyle, float DashPatternLength), SKPaint> FPenForLinkCache = [];
    static readonly Dictionary<(SKColor Color, bool AntiAlias), SKPaint> FBrushCache = [];

    public static SKFont GetFont(string familyName, float size, SKFontStyleWeight weight = SKFontStyleWeight.Normal, SKFontStyleWidth width = SKFontStyleWidth.Normal, SKFontStyleSlant slant = SKFontStyleSlant.Upright)
    {
        // The factory reads from the key tuple x rather than from the parameters, so the object it
        // builds matches its key.
        return FFontCache.EnsureValue((familyName, size, weight, width, slant), 
            x => new SKFont(SKTypeface.FromFamilyName(x.FamilyName, x.Weight, x.Width, x.Slant), x.Size));
    }

    public static SKFont WithSize(this SKFont font, float size)
    {
        var face = font.Typeface;
        // FontStyle exposes weight and width as integers, so they are cast back to the enum types
        // that GetFont takes as parameters.
        return GetFont(face.FamilyName, size, (SKFontStyleWeight)face.FontStyle.Weight, (SKFontStyleWidth)face.FontStyle.Width, face.FontStyle.Slant);
    }

    public static SKFont WithSlant(this SKFont font, SKFontStyleSlant slant)
    {
        var face = font.Typeface;
        // Keeps the family, weight and width of the source font and takes its size from font.Size,
        // changing only the slant.
        return GetFont(face.FamilyName, font.Size, (SKFontStyleWeight)face.FontStyle.Weight, (SKFontStyleWidth)face.FontStyle.Width, slant);
    }

    public static SKPaint GetBrush(SKColor color, bool antiAlias = false)
    {
        return FBrushCache.EnsureValue((color, antiAlias), x => new SKPaint
        {
            Color = x.Color,
            IsAntialias = x.AntiAlias
        });
    }

    public static SKPaint GetPen(SKColor color, float width, bool antiAlias = false)
    {
        return FPenCache.EnsureValue((color, width, antiAlias), x => new SKPaint
        {
            Color = x.Color,
            StrokeWidth = x.Width,
            IsStroke = true,
            IsAntialias = x.AntiAlias
        });
    }

    public static SKPaint GetPenForLink(SKColor color, float width, DashStyle dashStyle, float[] dashPattern = null)
    {
        // For the named dash styles the custom pattern is ignored (and may be left out); its sum
        // still forms part of the key.
        return FPenForLinkCache.EnsureValue((color, width, dashStyle, dashPattern?.Sum() ?? 0), x =>
        {
            var pattern = GetDashPattern(x.Width, x.DashStyle, dashPattern);
            return new SKPaint
            {
                Color = x.Color,
                StrokeWidth = x.Width,
                IsStroke = true,
                StrokeJoin = SKStrokeJoin.Round,
                PathEffect = SKPathEffect.CreateDash(pattern, pattern.Sum()),
            };
        });
    }

    /// <summary>
    /// Named styles give fixed on/off intervals, and any other style returns the caller's custom
    /// pattern as given.
    /// </summary>
    internal static float[] GetDashPattern(float width, DashStyle dashStyle, float[] customPattern) =>
        dashStyle switch
        {
            DashStyle.Solid =>      Array.Empty<float>(),
            DashStyle.Dot =>        [1, 1],
            DashStyle.Dash =>       [3, 1],
            DashStyle.DashDot =>    [3, 1, 1, 1],
            DashStyle.DashDotDot => [3, 1, 1, 1, 1, 1],
            _ => customPattern,
        };
}
