// Written for the build from its callers (the adaptive lookup and witness of 021, OSCQueryServer_C):
// the OSC type tags, the VALUE and RANGE attributes an OSCQuery endpoint publishes for a channel
// value, and the OSC message sent to LISTENing clients.
using System;
using System.Collections.Generic;
using System.Linq;
using VL.Lib.Collections;
using VL.Lib.Reactive;
using VL.OSC;
using VL.OSCQuery;
using VRC.OSCQuery;
using Range = VRC.OSCQuery.Range;

namespace _VL_IO_OSCQuery_.IO.OSCQuery
{
    public static partial class _Operations_
    {
        #region ArgsToTypeTags
        /// <summary>
        /// Each overload gives the OSC type tags that a value of that type is sent with; the
        /// witness finds them by the name ArgsToTypeTags.
        /// </summary>
        public static void ArgsToTypeTags(float Args_In, out string TypeTag_Out) => TypeTag_Out = "f";
        public static void ArgsToTypeTags(double Args_In, out string TypeTag_Out) => TypeTag_Out = "d";
        public static void ArgsToTypeTags(int Args_In, out string TypeTag_Out) => TypeTag_Out = "i";
        public static void ArgsToTypeTags(long Args_In, out string TypeTag_Out) => TypeTag_Out = "h";
        public static void ArgsToTypeTags(string Args_In, out string TypeTag_Out) => TypeTag_Out = "s";
        public static void ArgsToTypeTags(char Args_In, out string TypeTag_Out) => TypeTag_Out = "c";
        public static void ArgsToTypeTags(Stride.Core.Mathematics.Vector2 Args_In, out string TypeTag_Out) => TypeTag_Out = "ff";
        public static void ArgsToTypeTags(Stride.Core.Mathematics.Vector3 Args_In, out string TypeTag_Out) => TypeTag_Out = "fff";
        public static void ArgsToTypeTags(Stride.Core.Mathematics.Vector4 Args_In, out string TypeTag_Out) => TypeTag_Out = "ffff";
        /// <summary>
        /// A colour is a single OSC argument 'r', packed as one 32-bit RGBA value (see Write), not
        /// as four floats.
        /// </summary>
        public static void ArgsToTypeTags(Stride.Core.Mathematics.Color4 Args_In, out string TypeTag_Out) => TypeTag_Out = "r";
        /// <summary>
        /// An OSC boolean has no data bytes, so the value itself picks the tag: true gives "T" and
        /// false gives "F".
        /// </summary>
        public static void ArgsToTypeTags(bool Args_In, out string TypeTag_Out) => TypeTag_Out = Args_In ? "T" : "F";
        /// <summary>
        /// Any byte sequence is announced as one blob.
        /// </summary>
        public static void ArgsToTypeTags(IEnumerable<byte> Args_In, out string TypeTag_Out) => TypeTag_Out = "b";
        /// <summary>
        /// Unit (a bang) is announced as nil, a tag with no data.
        /// </summary>
        public static void ArgsToTypeTags(System.Reactive.Unit Args_In, out string TypeTag_Out) => TypeTag_Out = "N";
        public static void ArgsToTypeTags(Stride.Core.Mathematics.Int2 Args_In, out string TypeTag_Out) => TypeTag_Out = "ii";
        public static void ArgsToTypeTags(Stride.Core.Mathematics.Int3 Args_In, out string TypeTag_Out) => TypeTag_Out = "iii";
        public static void ArgsToTypeTags(Stride.Core.Mathematics.Int4 Args_In, out string TypeTag_Out) => TypeTag_Out = "iiii";

        /// <summary>An OSC array of the element tags: "[" + tags of each element + "]".</summary>
        public static void ArgsToTypeTags<T, AdM>(Spread<T> Args_In, out string TypeTag_Out) where AdM : struct
            => TypeTag_Out = "[" + string.Concat((Args_In ?? Spread<T>.Empty).Select(x => Adaptive.ArgsToTypeTags<AdM, T>(x))) + "]";

        /// <summary>
        /// Tags are concatenated in item order, and each item is resolved through the witness AdM.
        /// (float, Vector2) gives "f" + "ff" = "fff". Item1 has the type parameter T2 and Item2 has
        /// T.
        /// </summary>
        public static void ArgsToTypeTags<T2, T, AdM>(ValueTuple<T2, T> Args_In, out string TypeTag_Out) where AdM : struct
            => TypeTag_Out = Adaptive.ArgsToTypeTags<AdM, T2>(Args_In.Item1) + Adaptive.ArgsToTypeTags<AdM, T>(Args_In.Item2);

        public static void ArgsToTypeTags<T3, T2, T, AdM>(ValueTuple<T3, T2, T> Args_In, out string TypeTag_Out) where AdM : struct
            => TypeTag_Out = Adaptive.ArgsToTypeTags<AdM, T3>(Args_In.Item1) + Adaptive.ArgsToTypeTags<AdM, T2>(Args_In.Item2) + Adaptive.ArgsToTypeTags<AdM, T>(Args_In.Item3);

        public static void ArgsToTypeTags<T4, T3, T2, T, AdM>(ValueTuple<T4, T3, T2, T> Args_In, out string TypeTag_Out) where AdM : struct
            => TypeTag_Out = Adaptive.ArgsToTypeTags<AdM, T4>(Args_In.Item1) + Adaptive.ArgsToTypeTags<AdM, T3>(Args_In.Item2) + Adaptive.ArgsToTypeTags<AdM, T2>(Args_In.Item3) + Adaptive.ArgsToTypeTags<AdM, T>(Args_In.Item4);

        public static void ArgsToTypeTags<T5, T4, T3, T2, T, AdM>(ValueTuple<T5, T4, T3, T2, T> Args_In, out string TypeTag_Out) where AdM : struct
            => TypeTag_Out = Adaptive.ArgsToTypeTags<AdM, T5>(Args_In.Item1) + Adaptive.ArgsToTypeTags<AdM, T4>(Args_In.Item2) + Adaptive.ArgsToTypeTags<AdM, T3>(Args_In.Item3) + Adaptive.ArgsToTypeTags<AdM, T2>(Args_In.Item4) + Adaptive.ArgsToTypeTags<AdM, T>(Args_In.Item5);

        public static void ArgsToTypeTags<T6, T5, T4, T3, T2, T, AdM>(ValueTuple<T6, T5, T4, T3, T2, T> Args_In, out string TypeTag_Out) where AdM : struct
            => TypeTag_Out = Adaptive.ArgsToTypeTags<AdM, T6>(Args_In.Item1) + Adaptive.ArgsToTypeTags<AdM, T5>(Args_In.Item2) + Adaptive.ArgsToTypeTags<AdM, T4>(Args_In.Item3) + Adaptive.ArgsToTypeTags<AdM, T3>(Args_In.Item4) + Adaptive.ArgsToTypeTags<AdM, T2>(Args_In.Item5) + Adaptive.ArgsToTypeTags<AdM, T>(Args_In.Item6);

        public static void ArgsToTypeTags<T7, T6, T5, T4, T3, T2, T, AdM>(ValueTuple<T7, T6, T5, T4, T3, T2, T> Args_In, out string TypeTag_Out) where AdM : struct
            => TypeTag_Out = Adaptive.ArgsToTypeTags<AdM, T7>(Args_In.Item1) + Adaptive.ArgsToTypeTags<AdM, T6>(Args_In.Item2) + Adaptive.ArgsToTypeTags<AdM, T5>(Args_In.Item3) + Adaptive.ArgsToTypeTags<AdM, T4>(Args_In.Item4) + Adaptive.ArgsToTypeTags<AdM, T3>(Args_In.Item5) + Adaptive.ArgsToTypeTags<AdM, T2>(Args_In.Item6) + Adaptive.ArgsToTypeTags<AdM, T>(Args_In.Item7);

        /// <summary>
        /// Rest goes to the witness as one value of type T (ValueTuple requires it to be a struct),
        /// so its tags come from whatever ArgsToTypeTags the witness holds for that type.
        /// </summary>
        public static void ArgsToTypeTags<T8, T7, T6, T5, T4, T3, T2, T, AdM>(ValueTuple<T8, T7, T6, T5, T4, T3, T2, T> Args_In, out string TypeTag_Out) where AdM : struct where T : struct
            => TypeTag_Out = Adaptive.ArgsToTypeTags<AdM, T8>(Args_In.Item1) + Adaptive.ArgsToTypeTags<AdM, T7>(Args_In.Item2) + Adaptive.ArgsToTypeTags<AdM, T6>(Args_In.Item3) + Adaptive.ArgsToTypeTags<AdM, T5>(Args_In.Item4) + Adaptive.ArgsToTypeTags<AdM, T4>(Args_In.Item5) + Adaptive.ArgsToTypeTags<AdM, T3>(Args_In.Item6) + Adaptive.ArgsToTypeTags<AdM, T2>(Args_In.Item7) + Adaptive.ArgsToTypeTags<AdM, T>(Args_In.Rest);

        #endregion

        #region ArgsToValue

        /// <summary>
        /// The __0 to __4 overloads give the VALUE entries of one channel value, one entry per OSC
        /// argument. A null string is published as "".
        /// </summary>
        public static void ArgsToValue__0(string Args_In, out object[] Default_Out) => Default_Out = new object[] { Args_In ?? "" };

        /// <summary>An enum entry is published by its name.</summary>
        public static void ArgsToValue__1(Enum Args_In, out object[] Default_Out) => Default_Out = new object[] { Args_In?.ToString() ?? "" };

        /// <summary>A bang carries no value.</summary>
        public static void ArgsToValue__2(System.Reactive.Unit Args_In, out object[] Default_Out) => Default_Out = Array.Empty<object>();

        /// <summary>One value per OSC argument: vectors give their components.</summary>
        public static void ArgsToValue__3<T>(T Args_In, out object[] Default_Out)
        {
            // Args_In is matched as a boxed value, so vector types are found whatever T is. Each
            // component becomes its own entry, matching the "ff", "fff" and "ffff" tags given
            // above.
            switch (Args_In)
            {
                // Vector2 (1, 2) gives { 1f, 2f }.
                case Stride.Core.Mathematics.Vector2 v: Default_Out = new object[] { v.X, v.Y }; break;
                case Stride.Core.Mathematics.Vector3 v: Default_Out = new object[] { v.X, v.Y, v.Z }; break;
                case Stride.Core.Mathematics.Vector4 v: Default_Out = new object[] { v.X, v.Y, v.Z, v.W }; break;
                case Stride.Core.Mathematics.Int2 v: Default_Out = new object[] { v.X, v.Y }; break;
                case Stride.Core.Mathematics.Int3 v: Default_Out = new object[] { v.X, v.Y, v.Z }; break;
                case Stride.Core.Mathematics.Int4 v: Default_Out = new object[] { v.X, v.Y, v.Z, v.W }; break;
                // Every other value, a Color4 or a null included, stays one entry. Write later
                // sends it by its runtime type: a Color4 as 'r' and null as 'N'.
                default: Default_Out = new object[] { Args_In }; break;
            }
        }

        /// <summary>A sequence is one OSC array argument holding its elements.</summary>
        public static void ArgsToValue__4<TSequence, T>(TSequence Args_In, out object[] Default_Out) where TSequence : IEnumerable<T>
            => Default_Out = new object[] { (Args_In == null ? Enumerable.Empty<T>() : (IEnumerable<T>)Args_In).Cast<object>().ToArray() };

        /// <summary>
        /// The item arrays are flattened in item order, so (Vector2, float) gives { X, Y, f }. A
        /// Unit item contributes no entry, just as it adds no data bytes.
        /// </summary>
        public static void ArgsToValue<T2, T, AdM>(ValueTuple<T2, T> Args_In, out object[] Default_Out) where AdM : struct
            => Default_Out = Concat(Adaptive.ArgsToValue<AdM, T2>(Args_In.Item1), Adaptive.ArgsToValue<AdM, T>(Args_In.Item2));

        public static void ArgsToValue<T3, T2, T, AdM>(ValueTuple<T3, T2, T> Args_In, out object[] Default_Out) where AdM : struct
            => Default_Out = Concat(Adaptive.ArgsToValue<AdM, T3>(Args_In.Item1), Adaptive.ArgsToValue<AdM, T2>(Args_In.Item2), Adaptive.ArgsToValue<AdM, T>(Args_In.Item3));

        public static void ArgsToValue<T4, T3, T2, T, AdM>(ValueTuple<T4, T3, T2, T> Args_In, out object[] Default_Out) where AdM : struct
            => Default_Out = Concat(Adaptive.ArgsToValue<AdM, T4>(Args_In.Item1), Adaptive.ArgsToValue<AdM, T3>(Args_In.Item2), Adaptive.ArgsToValue<AdM, T2>(Args_In.Item3), Adaptive.ArgsToValue<AdM, T>(Args_In.Item4));

        public static void ArgsToValue<T5, T4, T3, T2, T, AdM>(ValueTuple<T5, T4, T3, T2, T> Args_In, out object[] Default_Out) where AdM : struct
            => Default_Out = Concat(Adaptive.ArgsToValue<AdM, T5>(Args_In.Item1), Adaptive.ArgsToValue<AdM, T4>(Args_In.Item2), Adaptive.ArgsToValue<AdM, T3>(Args_In.Item3), Adaptive.ArgsToValue<AdM, T2>(Args_In.Item4), Adaptive.ArgsToValue<AdM, T>(Args_In.Item5));

        public static void ArgsToValue<T6, T5, T4, T3, T2, T, AdM>(ValueTuple<T6, T5, T4, T3, T2, T> Args_In, out object[] Default_Out) where AdM : struct
            => Default_Out = Concat(Adaptive.ArgsToValue<AdM, T6>(Args_In.Item1), Adaptive.ArgsToValue<AdM, T5>(Args_In.Item2), Adaptive.ArgsToValue<AdM, T4>(Args_In.Item3), Adaptive.ArgsToValue<AdM, T3>(Args_In.Item4), Adaptive.ArgsToValue<AdM, T2>(Args_In.Item5), Adaptive.ArgsToValue<AdM, T>(Args_In.Item6));

        public static void ArgsToValue<T7, T6, T5, T4, T3, T2, T, AdM>(ValueTuple<T7, T6, T5, T4, T3, T2, T> Args_In, out object[] Default_Out) where AdM : struct
            => Default_Out = Concat(Adaptive.ArgsToValue<AdM, T7>(Args_In.Item1), Adaptive.ArgsToValue<AdM, T6>(Args_In.Item2), Adaptive.ArgsToValue<AdM, T5>(Args_In.Item3), Adaptive.ArgsToValue<AdM, T4>(Args_In.Item4), Adaptive.ArgsToValue<AdM, T3>(Args_In.Item5), Adaptive.ArgsToValue<AdM, T2>(Args_In.Item6), Adaptive.ArgsToValue<AdM, T>(Args_In.Item7));

        public static void ArgsToValue<T8, T7, T6, T5, T4, T3, T2, T, AdM>(ValueTuple<T8, T7, T6, T5, T4, T3, T2, T> Args_In, out object[] Default_Out) where AdM : struct where T : struct
            => Default_Out = Concat(Adaptive.ArgsToValue<AdM, T8>(Args_In.Item1), Adaptive.ArgsToValue<AdM, T7>(Args_In.Item2), Adaptive.ArgsToValue<AdM, T6>(Args_In.Item3), Adaptive.ArgsToValue<AdM, T5>(Args_In.Item4), Adaptive.ArgsToValue<AdM, T4>(Args_In.Item5), Adaptive.ArgsToValue<AdM, T3>(Args_In.Item6), Adaptive.ArgsToValue<AdM, T2>(Args_In.Item7), Adaptive.ArgsToValue<AdM, T>(Args_In.Rest));

        /// <summary>
        /// Null parts are skipped and order is kept. Nested arrays inside a part are not flattened,
        /// so an OSC array from ArgsToValue__4 stays one entry.
        /// </summary>
        static object[] Concat(params object[][] parts) => parts.SelectMany(p => p ?? Array.Empty<object>()).ToArray();

        #endregion

        #region ToRanges

        /// <summary>
        /// One range entry per OSC argument (Count), each with the minimum and maximum of the
        /// channel's Range attribute; without one the entries carry no bounds.
        /// </summary>
        static void ToRanges(int Count_In, IChannel Channel_In, out Range[] Ranges_Out)
        {
            // Only the first RangeAttribute among the channel's attributes is used. A null
            // channel, missing attributes or no such attribute all leave the range null.
            var range = Channel_In?.AttributesChannel?.Value?.OfType<VL.Core.RangeAttribute>().FirstOrDefault();
            // A negative count is treated as 0 and gives an empty array. A count of 3 with a Range
            // of 0 to 1 gives three separate Range objects, each with MIN 0 and MAX 1. Without an
            // attribute, each entry is a Range with no bounds set.
            Ranges_Out = Enumerable.Range(0, Math.Max(0, Count_In))
                .Select(_ => range is null ? new Range() : new Range { MIN = range.Min, MAX = range.Max })
                .ToArray();
        }

        /// <summary>
        /// The typed overloads only forward; the channel's element type does not change the result,
        /// which depends only on Count_In and the channel's attributes.
        /// </summary>
        public static void ToRanges_Byte(int Count_In, IChannel<byte> Channel_In, out Range[] Ranges_Out) => ToRanges(Count_In, Channel_In, out Ranges_Out);

        public static void ToRanges_Float32(int Count_In, IChannel<float> Channel_In, out Range[] Ranges_Out) => ToRanges(Count_In, Channel_In, out Ranges_Out);

        public static void ToRanges_Float64(int Count_In, IChannel<double> Channel_In, out Range[] Ranges_Out) => ToRanges(Count_In, Channel_In, out Ranges_Out);

        public static void ToRanges_Int2(int Count_In, IChannel<Stride.Core.Mathematics.Int2> Channel_In, out Range[] Ranges_Out) => ToRanges(Count_In, Channel_In, out Ranges_Out);

        public static void ToRanges_Int3(int Count_In, IChannel<Stride.Core.Mathematics.Int3> Channel_In, out Range[] Ranges_Out) => ToRanges(Count_In, Channel_In, out Ranges_Out);

        public static void ToRanges_Int4(int Count_In, IChannel<Stride.Core.Mathematics.Int4> Channel_In, out Range[] Ranges_Out) => ToRanges(Count_In, Channel_In, out Ranges_Out);

        public static void ToRanges_Integer32(int Count_In, IChannel<int> Channel_In, out Range[] Ranges_Out) => ToRanges(Count_In, Channel_In, out Ranges_Out);

        public static void ToRanges_Integer64(int Count_In, IChannel<long> Channel_In, out Range[] Ranges_Out) => ToRanges(Count_In, Channel_In, out Ranges_Out);

        public static void ToRanges_Vector2(int Count_In, IChannel<Stride.Core.Mathematics.Vector2> Channel_In, out Range[] Ranges_Out) => ToRanges(Count_In, Channel_In, out Ranges_Out);

        public static void ToRanges_Vector3(int Count_In, IChannel<Stride.Core.Mathematics.Vector3> Channel_In, out Range[] Ranges_Out) => ToRanges(Count_In, Channel_In, out Ranges_Out);

        public static void ToRanges_Vector4(int Count_In, IChannel<Stride.Core.Mathematics.Vector4> Channel_In, out Range[] Ranges_Out) => ToRanges(Count_In, Channel_In, out Ranges_Out);

        public static void ToRanges_Object(int Count_In, IChannel Channel_In, out Range[] Ranges_Out) => ToRanges(Count_In, Channel_In, out Ranges_Out);

        #endregion

        /// <summary>
        /// Encodes the values of a node as one OSC message with the path as its address, each value
        /// by its type (a nested array becomes an OSC array).
        /// </summary>
        public static void ArgsToOSC(object[] Values_In, _VL_IO_OSC_.IO.OSC.SerializationContext_C Context_In, string Path_In, out Spread<byte> Data_Out)
        {
            // The address is set on the context before any value is written. Write then appends
            // straight to this context's TypeTags and Data, and GetBytes reads both afterwards.
            var context = Context_In.SetAddress(Path_In);
            // A null Values_In gives a message with no arguments. Value order is argument order.
            foreach (var value in Values_In ?? Array.Empty<object>())
                Write(context, value);
            context.GetBytes(out Data_Out);
        }

        /// <summary>
        /// The case order matters. string and byte[] are also IEnumerable, so they must come before
        /// that case: otherwise a string would turn into an array of chars, and a byte array into
        /// an array of items that each fall to the string default.
        /// </summary>
        static void Write(_VL_IO_OSC_.IO.OSC.SerializationContext_C context, object value)
        {
            switch (value)
            {
                // Null becomes nil, and a bool becomes its own tag. Neither writes data bytes.
                case null: context.TypeTags.Append('N'); break;
                case bool b: context.TypeTags.Append(b ? 'T' : 'F'); break;
                case int i: context.TypeTags.Append('i'); OSCCodec.WriteInt(context.Data, i); break;
                case long l: context.TypeTags.Append('h'); OSCCodec.WriteLong(context.Data, l); break;
                case float f: context.TypeTags.Append('f'); OSCCodec.WriteFloat(context.Data, f); break;
                case double d: context.TypeTags.Append('d'); OSCCodec.WriteDouble(context.Data, d); break;
                // A char is sent as its 32-bit code.
                case char c: context.TypeTags.Append('c'); OSCCodec.WriteInt(context.Data, c); break;
                case string s: context.TypeTags.Append('s'); OSCCodec.WriteString(context.Data, s); break;
                case byte[] blob: context.TypeTags.Append('b'); OSCCodec.WriteBlob(context.Data, blob); break;
                case Stride.Core.Mathematics.Color4 color:
                    context.TypeTags.Append('r');
                    // R goes to the top byte and A to the lowest. R=1, G=0, B=0, A=1 gives the
                    // bits 0xFF0000FF, written as the int -16776961.
                    OSCCodec.WriteInt(context.Data, (int)(((uint)(Clamp(color.R) << 24)) | ((uint)Clamp(color.G) << 16) | ((uint)Clamp(color.B) << 8) | (uint)Clamp(color.A)));
                    break;
                // Any other sequence, such as the object[] from ArgsToValue__4, becomes an OSC
                // array: '[' then each item written recursively, nested arrays included, then ']'.
                // An empty sequence gives just "[]".
                case System.Collections.IEnumerable items:
                    context.TypeTags.Append('[');
                    foreach (var item in items)
                        Write(context, item);
                    context.TypeTags.Append(']');
                    break;
                // Any other type is sent as its ToString text with tag 's'.
                default: context.TypeTags.Append('s'); OSCCodec.WriteString(context.Data, value.ToString()); break;
            }
        }

        /// <summary>
        /// The component is clamped to 0..1, scaled to 255 and rounded with Math.Round's default
        /// to-even rule: 0.5 gives 127.5, which rounds to 128, and 1.5 gives 255.
        /// </summary>
        static int Clamp(float component) => (int)Math.Round(Math.Max(0, Math.Min(1, component)) * 255);
    }
}
