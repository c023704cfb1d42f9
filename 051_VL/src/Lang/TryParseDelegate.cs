/*
 * Delegate shape for numeric TryParse methods that take number styles and a format provider.
 */
using System;
using System.Globalization;

namespace VL.Lang
{
    internal delegate bool TryParseDelegate<T>(string value, NumberStyles numberStyle, IFormatProvider format, out T result);
}
