/*
 * Turns typed values into OSC argument bytes and reads them back. Encoding passes a
 * SerializationContext_C through the ArgsToData overloads. Each call appends a type tag with its
 * bytes and returns the context, so composite values (vectors, tuples) write their parts in order
 * by feeding one step's Context_Out into the next step's Context_In. Generic tuples reach the
 * per-item overloads through the witness struct Ad via Adaptive. Decoding keeps two cursors, a
 * type tag index and a byte index: Read decodes the argument at the current tag and returns both
 * next indexes, which the caller passes to the following read. Results are converted to the
 * requested type leniently, falling back to 0 or an empty string.
 */
using System;
using System.Collections.Generic;
using Stride.Core.Mathematics;
using VL.Lib.Collections;
using VL.OSC;

namespace _VL_IO_OSC_.IO.OSC
{
    /// <summary>
    /// Encoding of arguments into a SerializationContext_C (ArgsToData) and decoding of the
    /// argument bytes of a received message (DataToArgs), plus address pattern matching.
    /// </summary>
    public static class _Operations_
    {
        #region ArgsToData

        /// <summary>
        /// Each scalar overload passes one type tag and a writer for the argument bytes to Append,
        /// and returns the context that Append gives back; a string is tagged 's'.
        /// </summary>
        public static void ArgsToData(SerializationContext_C Context_In, string Args_In, out SerializationContext_C Context_Out)
            => Context_Out = Context_In.Append('s', d => OSCCodec.WriteString(d, Args_In));

        public static void ArgsToData(SerializationContext_C Context_In, int Args_In, out SerializationContext_C Context_Out)
            => Context_Out = Context_In.Append('i', d => OSCCodec.WriteInt(d, Args_In));

        public static void ArgsToData(SerializationContext_C Context_In, float Args_In, out SerializationContext_C Context_Out)
            => Context_Out = Context_In.Append('f', d => OSCCodec.WriteFloat(d, Args_In));

        /// <summary>
        /// A vector has no OSC type of its own, so it becomes one 'f' argument per component, X
        /// first: Vector2 (1, 2) adds the tags "ff". The second call starts from the first call's
        /// Context_Out so the components stay in order.
        /// </summary>
        public static void ArgsToData(SerializationContext_C Context_In, Vector2 Args_In, out SerializationContext_C Context_Out)
        {
            ArgsToData(Context_In, Args_In.X, out Context_Out);
            ArgsToData(Context_Out, Args_In.Y, out Context_Out);
        }

        public static void ArgsToData(SerializationContext_C Context_In, Vector3 Args_In, out SerializationContext_C Context_Out)
        {
            ArgsToData(Context_In, Args_In.X, out Context_Out);
            ArgsToData(Context_Out, Args_In.Y, out Context_Out);
            ArgsToData(Context_Out, Args_In.Z, out Context_Out);
        }

        /// <summary>
        /// Ad must carry the mark for both item types. Adaptive finds the static ArgsToData on Ad
        /// for each item, so a Tuple&lt;int, Vector2&gt; writes "i" and then "ff". Item order is
        /// tag order.
        /// </summary>
        public static void ArgsToData<T1, T2, Ad>(SerializationContext_C Context_In, Tuple<T1, T2> Args_In, out SerializationContext_C Context_Out)
            where Ad : struct, IAdaptiveArgsToData<T1>, IAdaptiveArgsToData<T2>
        {
            Adaptive.ArgsToData<Ad, T1>(Context_In, Args_In.Item1, out Context_Out);
            Adaptive.ArgsToData<Ad, T2>(Context_Out, Args_In.Item2, out Context_Out);
        }

        public static void ArgsToData<T1, T2, T3, T4, T5, Ad>(SerializationContext_C Context_In, Tuple<T1, T2, T3, T4, T5> Args_In, out SerializationContext_C Context_Out)
            where Ad : struct, IAdaptiveArgsToData<T1>, IAdaptiveArgsToData<T2>, IAdaptiveArgsToData<T3>, IAdaptiveArgsToData<T4>, IAdaptiveArgsToData<T5>
        {
            Adaptive.ArgsToData<Ad, T1>(Context_In, Args_In.Item1, out Context_Out);
            Adaptive.ArgsToData<Ad, T2>(Context_Out, Args_In.Item2, out Context_Out);
            Adaptive.ArgsToData<Ad, T3>(Context_Out, Args_In.Item3, out Context_Out);
            Adaptive.ArgsToData<Ad, T4>(Context_Out, Args_In.Item4, out Context_Out);
            Adaptive.ArgsToData<Ad, T5>(Context_Out, Args_In.Item5, out Context_Out);
        }

        /// <summary>Encodes one whole message with the given address and arguments.</summary>
        public static void EncodeOSCMessage<T, Ad>(string Address_In, T Args_In, out Spread<byte> Data_Out)
            where Ad : struct, IAdaptiveArgsToData<T>
        {
            // The address is set before any argument is appended. After the arguments are in,
            // GetBytes builds the message bytes from the address, the tags and the argument data.
            var context = SerializationContext_C.CreateDefault().SetAddress(Address_In);
            Adaptive.ArgsToData<Ad, T>(context, Args_In, out context);
            context.GetBytes(out Data_Out);
        }

        #endregion

        #region DataToArgs

        /// <summary>
        /// Reads the argument at the given type tag from the argument bytes, whatever its OSC type.
        /// Tags without data (T, F, N, I) take no bytes.
        /// </summary>
        static object Read(Spread<byte> data, int byteIndex, string typeTags, int typeTagIndex, out int nextByteIndex, out int nextTypeTagIndex)
        {
            // Both cursors are set before validation. Invalid input therefore still moves the tag
            // index on by one and leaves the byte index where it was, so a chained decode keeps
            // stepping through the tags.
            nextTypeTagIndex = typeTagIndex + 1;
            nextByteIndex = byteIndex;
            // Null data or tags, or a tag index outside the tag string, give null, which the
            // DataToArgs overloads turn into 0 or "".
            if (data is null || typeTags is null || typeTagIndex < 0 || typeTagIndex >= typeTags.Length)
                return null;
            switch (typeTags[typeTagIndex])
            {
                case 'i': return OSCCodec.ReadInt(data, byteIndex, out nextByteIndex);
                case 'f': return OSCCodec.ReadFloat(data, byteIndex, out nextByteIndex);
                case 'h': return OSCCodec.ReadLong(data, byteIndex, out nextByteIndex);
                case 'd': return OSCCodec.ReadDouble(data, byteIndex, out nextByteIndex);
                case 's':
                case 'S': return OSCCodec.ReadString(data, byteIndex, out nextByteIndex);
                // A char travels as a 32-bit int and is narrowed here.
                case 'c': return (char)OSCCodec.ReadInt(data, byteIndex, out nextByteIndex);
                case 'b': return OSCCodec.ReadBlob(data, byteIndex, out nextByteIndex);
                case 'r':
                // Colour ('r') and MIDI ('m') arguments are returned as their raw 32-bit int.
                case 'm': return OSCCodec.ReadInt(data, byteIndex, out nextByteIndex);
                // A timetag is returned as its raw 64-bit value.
                case 't': return OSCCodec.ReadLong(data, byteIndex, out nextByteIndex);
                case 'T': return true;
                case 'F': return false;
                // Infinitum carries no bytes and is mapped to positive infinity.
                case 'I': return float.PositiveInfinity;
                // Nil ('N') and any unknown tag give null and consume no bytes.
                default: return null;
            }
        }

        /// <summary>
        /// This is the lenient conversion used by the int, float and vector decoders. A bool gives
        /// 1 or 0, and a double is narrowed. A string is parsed with invariant culture, so "2.5"
        /// gives 2.5 and "abc" gives 0. Anything else, including Read's null, a char or a blob,
        /// gives 0.
        /// </summary>
        static float ToFloat(object value)
        {
            switch (value)
            {
                case float f: return f;
                case int i: return i;
                case long l: return l;
                case double d: return (float)d;
                case bool b: return b ? 1 : 0;
                case string s: return float.TryParse(s, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var p) ? p : 0;
                default: return 0;
            }
        }

        public static void DataToArgs(Spread<byte> Data_In, int Byte_Index_In, string TypeTags_In, int TypeTag_Index_In, out string Args_Out, out int Next_Byte_Index_Out, out int Next_TypeTag_Index_Out)
        {
            var value = Read(Data_In, Byte_Index_In, TypeTags_In, TypeTag_Index_In, out Next_Byte_Index_Out, out Next_TypeTag_Index_Out);
            // A float is formatted with invariant culture, so 0.5 gives "0.5" whatever the
            // machine's locale. Other values use their own ToString (true gives "True"), and null
            // gives "".
            Args_Out = value is float f ? f.ToString(System.Globalization.CultureInfo.InvariantCulture) : value?.ToString() ?? "";
        }

        public static void DataToArgs(Spread<byte> Data_In, int Byte_Index_In, string TypeTags_In, int TypeTag_Index_In, out int Args_Out, out int Next_Byte_Index_Out, out int Next_TypeTag_Index_Out)
        {
            var value = Read(Data_In, Byte_Index_In, TypeTags_In, TypeTag_Index_In, out Next_Byte_Index_Out, out Next_TypeTag_Index_Out);
            // An int argument passes through unchanged. Any other value goes through ToFloat and
            // is truncated toward zero: 2.7 gives 2 and -2.7 gives -2.
            Args_Out = value is int i ? i : (int)ToFloat(value);
        }

        public static void DataToArgs(Spread<byte> Data_In, int Byte_Index_In, string TypeTags_In, int TypeTag_Index_In, out float Args_Out, out int Next_Byte_Index_Out, out int Next_TypeTag_Index_Out)
        {
            var value = Read(Data_In, Byte_Index_In, TypeTags_In, TypeTag_Index_In, out Next_Byte_Index_Out, out Next_TypeTag_Index_Out);
            Args_Out = ToFloat(value);
        }

        public static void DataToArgs(Spread<byte> Data_In, int Byte_Index_In, string TypeTags_In, int TypeTag_Index_In, out Vector2 Args_Out, out int Next_Byte_Index_Out, out int Next_TypeTag_Index_Out)
        {
            // The second read starts at the indexes the first one returned. With tags "ff" and
            // byte index 0, x comes from bytes 0 to 3 and y from bytes 4 to 7. If the tags run
            // out, y becomes 0.
            DataToArgs(Data_In, Byte_Index_In, TypeTags_In, TypeTag_Index_In, out float x, out Next_Byte_Index_Out, out Next_TypeTag_Index_Out);
            DataToArgs(Data_In, Next_Byte_Index_Out, TypeTags_In, Next_TypeTag_Index_Out, out float y, out Next_Byte_Index_Out, out Next_TypeTag_Index_Out);
            Args_Out = new Vector2(x, y);
        }

        public static void DataToArgs(Spread<byte> Data_In, int Byte_Index_In, string TypeTags_In, int TypeTag_Index_In, out Vector3 Args_Out, out int Next_Byte_Index_Out, out int Next_TypeTag_Index_Out)
        {
            DataToArgs(Data_In, Byte_Index_In, TypeTags_In, TypeTag_Index_In, out float x, out Next_Byte_Index_Out, out Next_TypeTag_Index_Out);
            DataToArgs(Data_In, Next_Byte_Index_Out, TypeTags_In, Next_TypeTag_Index_Out, out float y, out Next_Byte_Index_Out, out Next_TypeTag_Index_Out);
            DataToArgs(Data_In, Next_Byte_Index_Out, TypeTags_In, Next_TypeTag_Index_Out, out float z, out Next_Byte_Index_Out, out Next_TypeTag_Index_Out);
            Args_Out = new Vector3(x, y, z);
        }

        #endregion

        /// <summary>True when the address matches the OSC address pattern.</summary>
        public static void MatchAddress(string Address_In, string Pattern_In, out bool Match_Out)
            => Match_Out = OSCCodec.MatchAddress(Address_In, Pattern_In);
    }
}
