/*
 * Turns a list of parsed CSS declarations into SkiaSharp fill and stroke paints, a font and
 * text-decoration flags, as one immutable-by-convention style object. The property-reading
 * constructor handles each group (fill, stroke, font) in its own try/catch/finally: parsing stops
 * at the first failure, but the finally block still builds the resource from the defaults and
 * whatever was read before the failure. Colours and sizes are parsed by small regex helpers that
 * return null for unsupported syntax, and callers then fall back to a default. The With* methods
 * return this when nothing changes, otherwise a new Style with one of Name, Fill, Font or Stroke
 * replaced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using SkiaSharp;
using ExCSS;
using System.Globalization;

namespace VL.Core.Viewer
{
    public class Style : IStyle
    {
        #region properties

        public string Name { get; set; }

        private SKPaint fill;
        public SKPaint Fill
        {
            get
            {
                return fill;
            }
            set
            {
                fill = value;
            }
        }

        /// <summary>
        /// Only the constructor that reads style properties assigns this; the other constructors
        /// leave it null.
        /// </summary>
        private SKPaint fillAntiAlias;
        public SKPaint FillAntiAlias
        {
            get
            {
                return fillAntiAlias;
            }
            set
            {
                fillAntiAlias = value;
            }
        }

        /// <summary>
        /// Can be null: the property-reading constructor sets it to null when no stroke colour
        /// could be parsed.
        /// </summary>
        private SKPaint stroke;
        public SKPaint Stroke
        {
            get
            {
                return stroke;
            }
            set
            {
                stroke = value;
            }
        }

        /// <summary>
        /// Only assigned when a stroke colour was parsed, so it is null whenever Stroke is null,
        /// and also after the other constructors.
        /// </summary>
        private SKPaint strokeAntiAlias;
        public SKPaint StrokeAntiAlias
        {
            get
            {
                return strokeAntiAlias;
            }
            set
            {
                strokeAntiAlias = value;
            }
        }

        public SKFont Font { get; set; }

        public UnderlineStyle Underline { get; set; }

        public StrikeThroughStyle StrikeThrough { get; set; }

        #endregion properties

        #region ctors

        /// <summary>
        /// Shared fallback style that the name-only constructor copies from; styles built from it
        /// hold the same paint and font instances.
        /// </summary>
        public static IStyle DummyStyle = new Style();

        public Style()
        {
            Name = "DUMMY";
            Fill = new SKPaint { Color = SKColors.DarkGray };
            Stroke = new SKPaint { Color = SKColors.White, StrokeWidth = 1f, IsStroke = true };
            Font = DrawingResourceManager.GetFont("Arial", 7f, SKFontStyleWeight.Normal, SKFontStyleWidth.Normal, SKFontStyleSlant.Upright);
        }

        /// <summary>
        /// Assigns the dummy's Fill, Stroke and Font references directly, so changing one of those
        /// paint objects changes them for every style built this way.
        /// </summary>
        public Style(string name)
        {
            Name = name;
            Fill = DummyStyle.Fill;
            Stroke = DummyStyle.Stroke;
            Font = DummyStyle.Font;
        }

        /// <summary>
        /// For each property, the last declaration wins unless stated otherwise, because later
        /// rules come later in the list; names are compared case-insensitively. For reserved fonts,
        /// font-family and font-size take the first occurrence instead.
        /// </summary>
        public Style(string name, IEnumerable<IProperty> styleProperties, bool isReservedFont)
        {
            Name = name;

            #region fill
            // Default Values
            var fillRgb = "rgb(0,0,0)";
            var fillOpacity = 1f;

            try
            {
                // Take the last occurrence (or default which is null)
                var fillProperty = styleProperties.LastOrDefault(d => d.Name.Equals("fill", StringComparison.InvariantCultureIgnoreCase));
                if (fillProperty != null)
                {
                    fillRgb = fillProperty.Value;
                }
                // Apply all fill-opacity and compute its product (in most probabilities it will only have one value)
                foreach (var fillOpacityProperty in styleProperties.Where(d => d.Name.Equals("fill-opacity", StringComparison.InvariantCultureIgnoreCase)))
                {
                    // Opacities multiply, so two declarations of 0.5 give 0.25, which FromRgb
                    // turns into alpha (byte)(0.25*255) = 63. A value that is not a plain number
                    // makes float.Parse throw, which ends the fill parsing with the values read so
                    // far.
                    fillOpacity *= float.Parse(fillOpacityProperty.Value, CultureInfo.InvariantCulture);
                }
            }
            catch (Exception)
            { }
            finally
            {
                // A fill that is not in rgb(r,g,b) form (for example a hex colour or a keyword)
                // gives null here, and the brush falls back to black at the computed opacity.
                var brushColor = FromRgb(fillRgb, fillOpacity) ?? SKColors.Black;
                Fill = DrawingResourceManager.GetBrush(brushColor);
                FillAntiAlias = DrawingResourceManager.GetBrush(brushColor, true);
            }
            #endregion fill

            #region stroke
            // Default Values
            var strokeRgb = "";
            fillOpacity = 1.0f;     // first re-pourpose fill-opacity (since we've already used that variable at the previous step)
            var strokeWidth = 1.0f;

            try
            {
                // Take the last occurrence (or default which is null)
                var strokeProperty = styleProperties.LastOrDefault(d => d.Name.Equals("stroke", StringComparison.InvariantCultureIgnoreCase));
                if (strokeProperty != null)
                {
                    strokeRgb = strokeProperty.Value;
                }
                // Take the last occurrence of stroke-width (or default which is null)
                var strokeWidthProperty = styleProperties.LastOrDefault(d => d.Name.Equals("stroke-width", StringComparison.InvariantCultureIgnoreCase));
                if (strokeWidthProperty != null)
                {
                    // Widths without a "px" suffix (for example "2" or "2pt") keep the default of
                    // 1.
                    strokeWidth = FromPixels(strokeWidthProperty.Value) ?? strokeWidth;
                }
                // Apply all stroke-opacity and compute its product (in most probabilities it will only have one value)
                foreach (var strokeOpacityProperty in styleProperties.Where(d => d.Name.Equals("stroke-opacity", StringComparison.InvariantCultureIgnoreCase)))
                {
                    fillOpacity *= float.Parse(strokeOpacityProperty.Value, CultureInfo.InvariantCulture);
                }
            }
            catch (Exception)
            { }
            finally
            {
                // strokeRgb starts empty, so a rule without a "stroke" declaration always ends up
                // with no stroke pen, even if stroke-width or stroke-opacity are given.
                var pemCol = FromRgb(strokeRgb, fillOpacity);

                if (!pemCol.HasValue)
                {
                    Stroke = null;
                }
                else
                {
                    Stroke = DrawingResourceManager.GetPen(pemCol.Value, strokeWidth);
                    StrokeAntiAlias = DrawingResourceManager.GetPen(pemCol.Value, strokeWidth, true);
                }                
            }
            #endregion stroke

            #region font
            // Default Values
            string fontFamily = "Arial";
            float fontSize = 7.0f;
            SKFontStyleWeight fontWeight = SKFontStyleWeight.Normal;
            SKFontStyleWidth fontWidth = SKFontStyleWidth.Normal;
            SKFontStyleSlant fontStyle = SKFontStyleSlant.Upright;

            try
            {
                var familyFontProperties = styleProperties.Where(d => d.Name.Equals("font-family", StringComparison.InvariantCultureIgnoreCase));
                // The reserved-font rules are placed first in the stylesheet, so picking the first
                // occurrence lets those built-in family and size values take precedence over later
                // declarations for the same selector.
                var familyFontProperty = isReservedFont ? familyFontProperties.FirstOrDefault() : familyFontProperties.LastOrDefault();
                if (familyFontProperty != null)
                {
                    fontFamily = familyFontProperty.Value;
                }

                // If this belongs to reserved fonts (e.g. .font) the GetDefaultFontRules should return the escapedFamilyValue
                // So when this catch are called, it will always pick first value (e.g. Segoe UI Light instead of Segoe UI)

                var familySizeProperties = styleProperties.Where(d => d.Name.Equals("font-size", StringComparison.InvariantCultureIgnoreCase));
                var fontSizeProperty = isReservedFont ? familySizeProperties.FirstOrDefault() : familySizeProperties.LastOrDefault();
                if (fontSizeProperty != null)
                {
                    fontSize = FromPixels(fontSizeProperty.Value) ?? fontSize;
                }

                // Find last property that sets font-style
                var fontStyleProperty = styleProperties.LastOrDefault(d => d.Name.Equals("font-style", StringComparison.InvariantCultureIgnoreCase));
                if (fontStyleProperty != null)
                {
                    // Only the exact lowercase value "italic" changes the slant; everything else,
                    // including "oblique", gives upright.
                    fontStyle = FromFontStyle(fontStyleProperty.Value);
                }
                // Find last property that sets font-weight
                var fontWeightProperty = styleProperties.LastOrDefault(d => d.Name.Equals("font-weight", StringComparison.InvariantCultureIgnoreCase));
                if (fontWeightProperty != null)
                {
                    fontWeight = FromFontWeight(fontWeightProperty.Value);
                }

                var underlineProperty = styleProperties.LastOrDefault(d => d.Name.Equals("text-decoration-line", StringComparison.InvariantCultureIgnoreCase));
                if (underlineProperty != null)
                {
                    // Both flags read the same text-decoration-line value with an exact
                    // comparison, so a combined value such as "underline line-through" sets
                    // neither.
                    Underline = ReadUnderline(underlineProperty.Value);
                    StrikeThrough = ReadStrikethrough(underlineProperty.Value);
                }

            }
            catch (Exception)
            { }
            finally
            {
                // The width stays Normal because no property is read for it.
                Font = DrawingResourceManager.GetFont(fontFamily, fontSize, fontWeight, fontWidth, fontStyle);
            }
            #endregion font
        }

        #endregion ctors

        #region Methods

        /// <summary>
        /// Each With* method starts from the parameterless constructor and then overwrites Name,
        /// Fill, Font and Stroke; returning this when the value is unchanged avoids allocating a
        /// new style.
        /// </summary>
        public IStyle WithName(string value)
        {
            if (value == Name)
                return this;
            return new Style { Name = value, Fill = Fill, Font = Font, Stroke = Stroke };
        }

        public IStyle WithFill(SKPaint value)
        {
            // Reference comparison: an equal-looking but different SKPaint instance still yields a
            // new style.
            if (ReferenceEquals(value, Fill))
                return this;
            return new Style { Name = Name, Fill = value, Font = Font, Stroke = Stroke };
        }

        public IStyle WithFont(SKFont value)
        {
            if (ReferenceEquals(value, Font))
                return this;
            return new Style { Name = Name, Fill = Fill, Font = value, Stroke = Stroke };
        }

        public IStyle WithStroke(SKPaint value)
        {
            if (ReferenceEquals(value, Stroke))
                return this;
            return new Style { Name = Name, Fill = Fill, Font = Font, Stroke = value };
        }

        /// <summary>
        /// Accepts only decimal components separated by a comma and at most one space, with no
        /// leading or trailing text: "rgb(85, 85, 85)" matches, "rgb(85 ,85,85)" and "rgba(...)" do
        /// not.
        /// </summary>
        private static readonly Regex FRgbRegex = new Regex(@"^rgb\((?<red>[0-9]+),[ ]?(?<green>[0-9]+),[ ]?(?<blue>[0-9]+)\)$", RegexOptions.Compiled);
        /// <summary>
        /// Requires a "px" suffix and an optional fractional part: "5.5px" gives 5.5, while ".5px"
        /// or "5px " give no match.
        /// </summary>
        private static readonly Regex FPixelsRegex = new Regex(@"^(?<value>[0-9]+(\.[0-9]+)?)px$", RegexOptions.Compiled);

        private static float? FromPixels(string s)
        {
            var match = FPixelsRegex.Match(s);
            if (match.Success)
                return float.Parse(match.Groups["value"].Value, CultureInfo.InvariantCulture);
            return null;
        }

        private static SKColor? FromRgb(string s, float alpha)
        {
            var match = FRgbRegex.Match(s);
            if (match.Success)
            {
                // Components are matched as digits only; a value above 255 makes byte.Parse throw
                // an OverflowException.
                var r = byte.Parse(match.Groups["red"].Value);
                var g = byte.Parse(match.Groups["green"].Value);
                var b = byte.Parse(match.Groups["blue"].Value);

                // The alpha is the opacity scaled to 0..255 and truncated, so 1 gives 255 and 0.5
                // gives 127.
                return new SKColor(r, g, b, (byte)(alpha * 255));
            }
            return null;
        }

        private static SKFontStyleSlant FromFontStyle(string s)
        {
            if (s == "italic") return SKFontStyleSlant.Italic;
            return SKFontStyleSlant.Upright;
        }

        private static SKFontStyleWeight FromFontWeight(string s)
        {
            if (s == "bold") return SKFontStyleWeight.Bold;
            return SKFontStyleWeight.Normal;
        }

        /// <summary>
        /// Maps "underline" to the gapped underline style; the comparison is case-sensitive.
        /// </summary>
        private static UnderlineStyle ReadUnderline(string s)
        {
            if (s == "underline") return UnderlineStyle.Gapped;
            return UnderlineStyle.None;
        }

        private static StrikeThroughStyle ReadStrikethrough(string s)
        {
            if (s == "line-through") return StrikeThroughStyle.Solid;
            return StrikeThroughStyle.None;
        }

        #endregion Methods
    }
}
