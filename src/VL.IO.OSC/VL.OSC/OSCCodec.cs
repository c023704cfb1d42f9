/*
 * Encodes and decodes the OSC binary format and matches OSC address patterns. The writers append
 * big-endian words, padded strings and length-prefixed blobs to a caller's byte list, and
 * EncodeMessage and EncodeBundle assemble them into whole packets. Each reader takes a start index
 * and returns, through its out parameter, the four-byte-aligned index after what it consumed, so
 * callers chain reads through that parameter. DecodePacket uses the readers to split a packet,
 * recursing into bundles, into a flat list of message tuples. MatchAddress walks a pattern against
 * an address character by character and backtracks through recursion for '*' and '{...}'.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace VL.OSC
{
    /// <summary>
    /// OSC 1.0 wire format: big-endian 32 bit words, strings and blobs padded to four bytes,
    /// messages (address, ",tags", arguments) and bundles ("#bundle", time tag, sized elements).
    /// </summary>
    public static class OSCCodec
    {
        public const string BundleHeader = "#bundle";

        public static void WriteString(List<byte> target, string value)
        {
            var bytes = Encoding.UTF8.GetBytes(value ?? string.Empty);
            target.AddRange(bytes);
            // At least one terminating zero, then up to the next multiple of four.
            var pad = 4 - (bytes.Length % 4);
            // Example: "abc" (3 bytes) gives pad 1 and 4 bytes in all; "abcd" gives pad 4 and 8
            // bytes, so the terminator is kept even when the length is already a multiple of four.
            for (int i = 0; i < pad; i++)
                target.Add(0);
        }

        public static void WriteInt(List<byte> target, int value)
        {
            // Most significant byte first: 0x01020304 is written as 01 02 03 04, and each byte
            // cast drops the bits above the shifted byte.
            target.Add((byte)(value >> 24));
            target.Add((byte)(value >> 16));
            target.Add((byte)(value >> 8));
            target.Add((byte)value);
        }

        public static void WriteLong(List<byte> target, long value)
        {
            // The high 32 bits are written before the low 32, which keeps the whole 64-bit value
            // big-endian.
            WriteInt(target, (int)(value >> 32));
            WriteInt(target, (int)value);
        }

        /// <summary>
        /// The float's IEEE 754 bit pattern is reinterpreted as an int and written big-endian;
        /// GetBytes and ToInt32 both use the machine's byte order, so the bits pass through
        /// unchanged.
        /// </summary>
        public static void WriteFloat(List<byte> target, float value) => WriteInt(target, BitConverter.ToInt32(BitConverter.GetBytes(value), 0));

        public static void WriteDouble(List<byte> target, double value) => WriteLong(target, BitConverter.DoubleToInt64Bits(value));

        public static void WriteBlob(List<byte> target, IReadOnlyList<byte> blob)
        {
            // The size prefix is the unpadded byte count. Padding is counted from the start of the
            // target list, so the blob ends on a four-byte boundary relative to the beginning of
            // that list.
            WriteInt(target, blob.Count);
            for (int i = 0; i < blob.Count; i++)
                target.Add(blob[i]);
            while (target.Count % 4 != 0)
                target.Add(0);
        }

        public static string ReadString(IReadOnlyList<byte> data, int index, out int next)
        {
            int end = index;
            // Scans to the next zero byte or to the end of the data; without a terminator, the
            // rest of the data is taken as the string.
            while (end < data.Count && data[end] != 0)
                end++;
            var bytes = new byte[end - index];
            for (int i = 0; i < bytes.Length; i++)
                bytes[i] = data[index + i];
            // Skips the terminator and the padding: a 3-byte string at index 0 ends at 3, so next
            // is Align(4) = 4; a 4-byte string ends at 4, so next is Align(5) = 8.
            next = Align(end + 1);
            return Encoding.UTF8.GetString(bytes);
        }

        public static int ReadInt(IReadOnlyList<byte> data, int index, out int next)
        {
            // next advances by four even when fewer than four bytes remain, and such a short read
            // returns 0, so chained reads past the end keep producing zeros instead of throwing.
            next = index + 4;
            if (index + 4 > data.Count)
                return 0;
            // The result is a signed int: the bytes 80 00 00 00 give int.MinValue.
            return (data[index] << 24) | (data[index + 1] << 16) | (data[index + 2] << 8) | data[index + 3];
        }

        public static long ReadLong(IReadOnlyList<byte> data, int index, out int next)
        {
            // Casting each half to uint before widening stops the low half from sign-extending
            // into the high 32 bits.
            long high = (uint)ReadInt(data, index, out next);
            long low = (uint)ReadInt(data, next, out next);
            return (high << 32) | low;
        }

        public static float ReadFloat(IReadOnlyList<byte> data, int index, out int next) => BitConverter.ToSingle(BitConverter.GetBytes(ReadInt(data, index, out next)), 0);

        public static double ReadDouble(IReadOnlyList<byte> data, int index, out int next) => BitConverter.Int64BitsToDouble(ReadLong(data, index, out next));

        public static byte[] ReadBlob(IReadOnlyList<byte> data, int index, out int next)
        {
            var count = ReadInt(data, index, out next);
            // The declared size is clamped to the bytes actually left, and a negative size becomes
            // 0.
            count = Math.Max(0, Math.Min(count, data.Count - next));
            var blob = new byte[count];
            for (int i = 0; i < count; i++)
                blob[i] = data[next + i];
            next = Align(next + count);
            return blob;
        }

        /// <summary>
        /// Rounds up to a multiple of four: 5, 6, 7 and 8 all give 8, and 4 stays 4.
        /// </summary>
        public static int Align(int index) => (index + 3) & ~3;

        /// <summary>Encodes one message. The type tags are given without the leading comma.</summary>
        public static byte[] EncodeMessage(string address, string typeTags, IReadOnlyList<byte> arguments)
        {
            var target = new List<byte>(64 + arguments.Count);
            WriteString(target, address);
            // The tag string gets its leading comma here; an empty tag string still produces ","
            // padded to four bytes.
            WriteString(target, "," + typeTags);
            for (int i = 0; i < arguments.Count; i++)
                target.Add(arguments[i]);
            return target.ToArray();
        }

        /// <summary>Encodes a bundle with the time tag "immediately" (1).</summary>
        public static byte[] EncodeBundle(IEnumerable<IReadOnlyList<byte>> elements)
        {
            var target = new List<byte>();
            WriteString(target, BundleHeader);
            // Written as eight bytes, 00 00 00 00 00 00 00 01.
            WriteLong(target, 1);
            foreach (var element in elements)
            {
                // Each element is prefixed with its byte count and is not padded here, so every
                // element must already be a multiple of four bytes long.
                WriteInt(target, element.Count);
                for (int i = 0; i < element.Count; i++)
                    target.Add(element[i]);
            }
            return target.ToArray();
        }

        /// <summary>
        /// Decodes a packet (a message or a bundle, bundles nested in any depth) into its messages:
        /// address, type tags without the comma, and the argument bytes.
        /// </summary>
        public static List<(string Address, string TypeTags, byte[] Arguments)> DecodePacket(IReadOnlyList<byte> packet)
        {
            var result = new List<(string, string, byte[])>();
            DecodePacket(packet, 0, packet.Count, result);
            return result;
        }

        static void DecodePacket(IReadOnlyList<byte> packet, int start, int end, List<(string, string, byte[])> result)
        {
            // Fewer than four bytes, or a leading zero byte (an empty address), yields no message.
            if (end - start < 4 || packet[start] == 0)
                return;
            if (packet[start] == (byte)'#')
            {
                // "#bundle" is 7 bytes plus one zero, so index lands 8 bytes past start, at the
                // time tag.
                var header = ReadString(packet, start, out var index);
                if (header != BundleHeader)
                    return;
                // The time tag is skipped without being read, so the contents of every bundle are
                // decoded at once, whatever time it carries.
                index += 8; // time tag
                while (index + 4 <= end)
                {
                    var size = ReadInt(packet, index, out index);
                    // A size that is not positive, or one that runs past the enclosing end, stops
                    // decoding this bundle; messages already collected are kept.
                    if (size <= 0 || index + size > end)
                        return;
                    // The element's bounds become the start and end of the recursive call, so each
                    // nested bundle is checked against its own size.
                    DecodePacket(packet, index, index + size, result);
                    index += size;
                }
                return;
            }
            var address = ReadString(packet, start, out var next);
            var tags = "";
            // A message without a type tag string gets empty tags; Substring(1) drops the comma.
            if (next < end && packet[next] == (byte)',')
            {
                tags = ReadString(packet, next, out next).Substring(1);
            }
            // Everything from after the tags to the element's end is kept as undecoded argument
            // bytes, or as an empty array when nothing remains.
            var arguments = new byte[Math.Max(0, end - next)];
            for (int i = 0; i < arguments.Length; i++)
                arguments[i] = packet[next + i];
            result.Add((address, tags, arguments));
        }

        /// <summary>
        /// OSC address pattern matching: '?' one character, '*' any run within a part,
        /// '[abc]', '[a-z]', '[!a]' character sets and '{foo,bar}' alternatives.
        /// </summary>
        public static bool MatchAddress(string address, string pattern)
        {
            // A null address or pattern matches nothing.
            if (address is null || pattern is null)
                return false;
            return Match(address, 0, pattern, 0);
        }

        static bool Match(string s, int si, string p, int pi)
        {
            while (pi < p.Length)
            {
                var c = p[pi];
                switch (c)
                {
                    case '*':
                        // Runs of '*' match any characters except the part separator.
                        while (pi < p.Length && p[pi] == '*')
                            pi++;
                        for (int k = si; ; k++)
                        {
                            if (Match(s, k, p, pi))
                                return true;
                            if (k >= s.Length || s[k] == '/')
                                return false;
                        }
                    case '?':
                        if (si >= s.Length || s[si] == '/')
                            return false;
                        si++; pi++;
                        break;
                    case '[':
                        {
                            var close = p.IndexOf(']', pi);
                            if (close < 0 || si >= s.Length)
                                return false;
                            var set = p.Substring(pi + 1, close - pi - 1);
                            // A leading '!' inverts the set.
                            var negate = set.StartsWith("!");
                            if (negate)
                                set = set.Substring(1);
                            var inSet = false;
                            for (int k = 0; k < set.Length; k++)
                            {
                                // Three characters with '-' in the middle form an inclusive range,
                                // so "a-z" accepts 'm'; a '-' at the end of the set is taken
                                // literally.
                                if (k + 2 < set.Length && set[k + 1] == '-')
                                {
                                    if (s[si] >= set[k] && s[si] <= set[k + 2])
                                        inSet = true;
                                    k += 2;
                                }
                                else if (s[si] == set[k])
                                    inSet = true;
                            }
                            // Matching continues only when inSet differs from negate: the
                            // character must be in a plain set, or outside a negated one.
                            if (inSet == negate)
                                return false;
                            si++;
                            pi = close + 1;
                            break;
                        }
                    case '{':
                        {
                            var close = p.IndexOf('}', pi);
                            if (close < 0)
                                return false;
                            // An alternative must match literally at si, and the pattern after '}'
                            // must match the rest of the address. The first alternative that
                            // succeeds wins, e.g. "/{foo,bar}/x" matches "/bar/x" through "bar".
                            var rest = p.Substring(close + 1);
                            foreach (var alternative in p.Substring(pi + 1, close - pi - 1).Split(','))
                            {
                                if (string.CompareOrdinal(s, si, alternative, 0, alternative.Length) == 0 && si + alternative.Length <= s.Length
                                    && Match(s, si + alternative.Length, rest, 0))
                                    return true;
                            }
                            return false;
                        }
                    default:
                        if (si >= s.Length || s[si] != c)
                            return false;
                        si++; pi++;
                        break;
                }
            }
            // The whole address must be used up, so "/a" does not match "/ab".
            return si == s.Length;
        }
    }
}
