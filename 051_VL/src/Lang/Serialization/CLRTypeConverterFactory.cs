/*
 * Supplies string-to-value type converters: hand-written parsers for SharpDX Vector2, Vector3 and
 * Vector4 are registered in the static constructor, and the framework's TypeDescriptor converter
 * serves every other type. Vector strings such as "(1, 2, 3)" lose their brackets, are split at
 * commas, and each part goes through float.Parse.
 */
using System;
using System.Collections.Generic;
using SharpDX;

namespace VL.Lang.Serialization
{
    public static class CLRTypeConverterFactory
    {
        static Dictionary<Type, System.ComponentModel.TypeConverter> Converters;
        public static string[] SplitCommaSeperatedValuesInRoundBrackets(string value)
        {
            if (value == null)
                return null;

            // Every round bracket is removed, not only the outer ones, so "(1, 2)" becomes "1, 2"
            // and splits into "1" and " 2"; float.Parse accepts the leading space.
            value = value.Replace("(", "").Replace(")", "");
            return value.Split(new[] { ',' });
        }

        public static Vector2 Vector2FromString(string s)
        {
            var parts = SplitCommaSeperatedValuesInRoundBrackets(s);

            if (parts == null)
                return Vector2.Zero;

            // Parts are parsed with the current culture. Fewer than two parts throws
            // IndexOutOfRangeException, and extra parts are ignored.
            return new Vector2(
                float.Parse(parts[0]),
                float.Parse(parts[1])
                );
        }

        public static Vector3 Vector3FromString(string s)
        {
            var parts = SplitCommaSeperatedValuesInRoundBrackets(s);

            if (parts == null)
                return Vector3.Zero;

            return new Vector3(
                float.Parse(parts[0]),
                float.Parse(parts[1]),
                float.Parse(parts[2])
                );
        }

        public static Vector4 Vector4FromString(string s)
        {
            var parts = SplitCommaSeperatedValuesInRoundBrackets(s);

            if (parts == null)
                return Vector4.Zero;

            return new Vector4(
                float.Parse(parts[0]),
                float.Parse(parts[1]),
                float.Parse(parts[2]),
                float.Parse(parts[3])
                );
        }

        static CLRTypeConverterFactory()
        {
            Converters = new Dictionary<Type, System.ComponentModel.TypeConverter>();
            Converters.Add(typeof(Vector2), new FromStringConverter(s => Vector2FromString(s)));
            Converters.Add(typeof(Vector3), new FromStringConverter(s => Vector3FromString(s)));
            Converters.Add(typeof(Vector4), new FromStringConverter(s => Vector4FromString(s)));
        }

        public static System.ComponentModel.TypeConverter GetStringConverterFor(Type type)
        {
            System.ComponentModel.TypeConverter converter;
            Converters.TryGetValue(type, out converter);
            // A registered converter wins; otherwise the framework's converter for the type is
            // returned.
            return converter ?? System.ComponentModel.TypeDescriptor.GetConverter(type);
        }
    }

    public class FromStringConverter : System.ComponentModel.TypeConverter
    {
        private Func<string, object> FromStringFunc;
        public FromStringConverter(Func<string, object> fromStringFunc)
        {
            FromStringFunc = fromStringFunc;
        }

        /// <summary>
        /// Strings are the only source type advertised.
        /// </summary>
        public override bool CanConvertFrom(System.ComponentModel.ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string);
        }

        public override object ConvertFrom(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            // Context and culture are ignored. A non-string value reaches the parser as null,
            // which the registered vector parsers turn into a zero vector.
            return FromStringFunc.Invoke(value as string);
        }
    }
}
