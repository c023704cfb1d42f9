using System;
using System.Numerics;

namespace VL.Model
{
    /// <summary>
    /// The serialized ids of elements and documents: a GUID written as a 22 character base62 number
    /// (digits, then upper case, then lower case letters).
    /// </summary>
    public static class GUIDEncoders
    {
        const string Digits = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz";
        const int Length = 22; // 62^22 > 2^128

        public static string GuidTobase62(Guid guid)
        {
            // The 16 bytes as an unsigned number (a trailing zero byte keeps BigInteger positive).
            var bytes = new byte[17];
            Array.Copy(guid.ToByteArray(), bytes, 16);
            var value = new BigInteger(bytes);
            var chars = new char[Length];
            for (int i = Length - 1; i >= 0; i--)
            {
                chars[i] = Digits[(int)(value % 62)];
                value /= 62;
            }
            return new string(chars);
        }

        public static Guid base62ToGuid(string base62)
        {
            var value = BigInteger.Zero;
            foreach (var c in base62)
            {
                var digit = Digits.IndexOf(c);
                if (digit < 0)
                    throw new FormatException($"'{c}' is not a base62 digit in \"{base62}\".");
                value = value * 62 + digit;
            }
            var bytes = value.ToByteArray();
            var guidBytes = new byte[16];
            Array.Copy(bytes, guidBytes, Math.Min(16, bytes.Length));
            return new Guid(guidBytes);
        }
    }
}
