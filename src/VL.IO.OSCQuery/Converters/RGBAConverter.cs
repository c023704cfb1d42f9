using System;
using System.Globalization;
using Newtonsoft.Json;
using Stride.Core.Mathematics;

namespace IO.OSCQuery.Converters
{
    /// <summary>
    /// Writes an RGBA colour value (OSC type tag 'r') the way OSCQuery expects it in VALUE and
    /// RANGE: as the string "#RRGGBBAA"; reads it back.
    /// </summary>
    public sealed class RGBAConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType) => objectType == typeof(Color4);

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var color = (Color4)value;
            writer.WriteValue("#" + Byte(color.R) + Byte(color.G) + Byte(color.B) + Byte(color.A));
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var text = ((string)reader.Value ?? "").TrimStart('#');
            if (text.Length < 8 || !uint.TryParse(text.Substring(0, 8), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var rgba))
                return default(Color4);
            return new Color4(((rgba >> 24) & 0xFF) / 255f, ((rgba >> 16) & 0xFF) / 255f, ((rgba >> 8) & 0xFF) / 255f, (rgba & 0xFF) / 255f);
        }

        static string Byte(float component) => ((int)Math.Round(Math.Max(0, Math.Min(1, component)) * 255)).ToString("X2", CultureInfo.InvariantCulture);
    }
}
