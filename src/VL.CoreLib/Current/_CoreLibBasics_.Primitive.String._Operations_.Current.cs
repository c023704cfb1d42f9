/*
 * String tests and conversions between strings and bytes. Both byte conversions fall back to the
 * default encoding where none is given.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace _CoreLibBasics_.Primitive.String
{
    // Current-generation operations (out-form), beside the older ones of 061.
    public static partial class _Operations_
    {
        public static void IsNullOrWhiteSpace(string Input, out bool Result) => Result = string.IsNullOrWhiteSpace(Input);

        public static void ToBytes(string Input, global::VL.Lib.Text.Encodings Encoding, out byte[] Output)
        {
            // A null input is encoded as the empty string, which gives an empty array.
            Output = (Encoding ?? global::VL.Lib.Text.Encodings.CreateDefault()).ToEncoding().GetBytes(Input ?? "");
        }

        public static void FromBytes(IEnumerable<byte> Input, global::VL.Lib.Text.Encodings Encoding, out string Output)
        {
            var encoding = (Encoding ?? global::VL.Lib.Text.Encodings.CreateDefault()).ToEncoding();
            // Arrays and array segments are decoded where they lie; any other sequence is first
            // copied to an array.
            switch (Input)
            {
                // A null sequence gives an empty string rather than throwing.
                case null: Output = ""; break;
                case byte[] array: Output = encoding.GetString(array); break;
                case ArraySegment<byte> segment: Output = encoding.GetString(segment.Array, segment.Offset, segment.Count); break;
                default: Output = encoding.GetString(Input.ToArray()); break;
            }
        }
    }
}
