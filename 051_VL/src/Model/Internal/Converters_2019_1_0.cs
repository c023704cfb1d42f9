/*
 * Upgrade steps for documents written before the 2019.1.0 builds. The first class maps each
 * frame's free fill color to the nearest entry of a palette and keeps only the palette index. The
 * palette comes from the stylesheet or is passed in, and is converted to HSV once at construction
 * so every lookup compares colors in the same space. The second class removes every Application
 * container node after the first from the document's top patch.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using SkiaSharp;
using Stride.Core.Mathematics;
using VL.Core.Viewer;
using NuGet.Versioning;
using static VL.Lib.ColorMath.ColorConversions;

namespace VL.Model.Internal
{
    class _2019_1_0_71_FrameColorConverter : ConverterBase
    {
        /// <summary>
        /// Palette entries and frame fills both go through this one function, so distances are
        /// always computed in a single color space.
        /// </summary>
        private static Func<Color4, Vector4> toSomeHueColorSpace = ToHSV;

        IReadOnlyList<Vector4> ColorPalette;

        /// <summary>
        /// Scales each 0–255 byte channel to 0–1: 255 becomes 1 and 128 becomes about 0.502.
        /// </summary>
        private Color4 convert(SKColor c) => new Color4((float)(c.Red) / 255f, (float)(c.Green) / 255f, (float)(c.Blue) / 255f, (float)(c.Alpha) / 255f);

        private static IEnumerable<SKColor> GetStyleColor()
        {
            // Probes the styles .frame0 through .frame254. Missing or dummy styles and styles
            // without a fill are skipped, so a color's palette position equals its frame number
            // only while no earlier style was skipped.
            for (int i = 0; i < 255; i++)
            {
                var style = Styles.Instance.Catalog_DummyIfNoStyleSheet_NullIfNotFoundInStyleSheet($".frame{i}");
                if (style != null && style != Style.DummyStyle)
                {
                    if (style.Fill != null)
                        yield return style.Fill.Color;
                }
            }
        }

        public _2019_1_0_71_FrameColorConverter(Version version, ImmutableDictionary<string, Type> typeMap) :
            this(version, typeMap, GetStyleColor())
        { }

        public _2019_1_0_71_FrameColorConverter(Version version, ImmutableDictionary<string, Type> typeMap, IEnumerable<SKColor> colorPalette)
            : base(version, typeMap)
        {
            // ToArray fixes the converted palette once, so the conversion runs here and not once
            // per frame.
            ColorPalette = colorPalette.Select(c => toSomeHueColorSpace(convert(c))).ToArray();
        }

        public _2019_1_0_71_FrameColorConverter(Version version, ImmutableDictionary<string, Type> typeMap, IEnumerable<Color4> colorPalette)
            : base(version, typeMap)
        {
            ColorPalette = colorPalette.Select(c => toSomeHueColorSpace(c)).ToArray();
        }

        internal override Document Convert(Document doc)
            => doc.UpdateDescendents<Document, Overlay>(Convert);

        /// <summary>
        /// Replaces the frame's fill color with a palette index. Frames without a fill get index 0.
        /// </summary>
        private object Convert(Overlay frame, Compound parent)
        {
            float SFrac(float x)
            {
                // Wraps any value into [0,1). For -0.3 the fractional part is -0.3, which is
                // negative, so 0.7 is returned.
                var frac = x - Math.Truncate(x);
                return (float)(((frac) >= 0) ? (frac) : ((frac) + 1));
            }

            float Subtract_Cyclic(float g, float h)
            {
                // Shortest signed difference on a circle of period 1. For 0.9 and 0.1 this is
                // SFrac(0.3) - 0.5 = -0.2, so the two values are 0.2 apart across the wrap rather
                // than 0.8.
                return SFrac(g - h - 0.5f) - 0.5f;
            }

            float Sqr(float x) => x * x;

            // The hue difference is weighted by ten times the first color's saturation, so hue
            // hardly matters for nearly grey frames. Saturation and value differences count
            // unweighted, and the fourth component is ignored.
            float PerceivedColorDistance(Vector4 i, Vector4 j)
                => (Sqr(Subtract_Cyclic(i.X, j.X)) * 10F * i.Y + (Sqr(i.Y - j.Y)) + (Sqr(i.Z - j.Z)));

            int? FindBestColorInPaletteForColor(Vector4 color)
            {
                var distanceSqr = Double.MaxValue;
                int? result = null;
                var i = 0;
                foreach (var c in ColorPalette)
                {
                    var distSqr = PerceivedColorDistance(color, c);
                    // Strict less-than keeps the first of several equally close entries. With an
                    // empty palette the result stays null.
                    if (distSqr < distanceSqr)
                    {
                        result = i;
                        distanceSqr = distSqr;
                    }
                    i++;
                }
                return result;
            }

            if (frame.FillColor.HasValue)
            {
                var colorHSV = toSomeHueColorSpace(convert(frame.FillColor.Value));
                var bestColorIndex = FindBestColorInPaletteForColor(colorHSV);
                frame = frame
                    .WithFillColor(null)
                    .WithColorIndex(bestColorIndex.GetValueOrDefault());
            }
            else
            {
                frame = frame.WithColorIndex(0);
            }

            return frame;

        }
    }

    /// <summary>
    /// VL.Core now also defines the Application node but this is not what people want.
    /// </summary>
    class _2019_1_0_978_DuplicateAppFix : ConverterBase
    {
        public _2019_1_0_978_DuplicateAppFix(Version version, ImmutableDictionary<string, Type> typeMap)
            : base(version, typeMap)
        {
        }

        internal override Document Convert(Document doc)
        {
            var patch = doc.Patch;

            // A node counts when it is named Application and its reference kind carries the
            // ContainerDefinition flag. The first match in child order is kept.
            var nodesEvaluatingApp = patch.Children
                .OfType<Node>()
                .Where(n => n.Name == "Application" && n.NodeReference.Kind.HasFlagFast(ElementKind.ContainerDefinition));

            foreach (var coreNodes in nodesEvaluatingApp.Skip(1))
            {
                patch = patch.RemoveChild(coreNodes);
            }
            return doc.WithPatch(patch);
        }
    }
}
