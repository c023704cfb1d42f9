/*
 * Reads and writes 32-bit integers in big-endian byte order on top of BinaryReader and
 * BinaryWriter by reversing the four bytes around BitConverter, which works in the host's byte
 * order.
 */
using System;
using System.IO;

namespace Topten.RichTextKit
{
    internal static class BinaryReaderExtensions
    {
        public static int ReadInt32BE(this BinaryReader reader)
        {
            // Example: the bytes 00 00 01 00 are reversed to 00 01 00 00, which a little-endian
            // host reads as 256.
            var val = reader.ReadBytes(4);
            Array.Reverse(val);
            return BitConverter.ToInt32(val, 0);
        }

        public static uint ReadUInt32BE(this BinaryReader reader)
        {
            var val = reader.ReadBytes(4);
            Array.Reverse(val);
            return BitConverter.ToUInt32(val, 0);
        }

        public static void WriteBE(this BinaryWriter writer, int value)
        {
            var val = BitConverter.GetBytes(value);
            Array.Reverse(val);
            writer.Write(val);
        }

        public static void WriteBE(this BinaryWriter writer, uint value)
        {
            var val = BitConverter.GetBytes(value);
            Array.Reverse(val);
            writer.Write(val);
        }

    }
}
