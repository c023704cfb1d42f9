/*
 * Static helpers around SpreadBuilder: filled builders and nested row/column grids, conversion of
 * builders into spreads, flattening vectors into float builders, and packing primitive values to
 * and from bytes in a SpreadBuilder<byte> with a chosen byte order. The From* methods return a new
 * builder holding one value's bytes. The Set* methods overwrite bytes of a given builder in place,
 * and the To* methods read bytes back into an out parameter. Set*, To*, SetRowCol and the
 * VectorsToValues methods return the builder they were given, so several calls can work on one
 * builder in turn. Multi-byte conversions get bytes from BitConverter in machine order and pass a
 * flag that is true when the requested order differs from it.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using VL.Core;
using VL.Core.CompilerServices;
using VL.Lib.Collections;
using VL.Lib.Mathematics;
using VL.Lib.Primitive;
using Vector2 = Xenko.Core.Mathematics.Vector2;
using Vector3 = Xenko.Core.Mathematics.Vector3;
using Vector4 = Xenko.Core.Mathematics.Vector4;


namespace _VL_Collections_.Collections.Builder.SpreadBuilder.Advanced
{
    /// <summary>
    /// Holds no fields, so every result depends only on the arguments and on the builders passed
    /// in.
    /// </summary>
    [Serializable]
    public static class _Operations_
    {
        #region Factories

        /// <summary>
        /// Default value for SpreadBuilder&lt;T&gt;: a fresh builder with no elements, constructed
        /// with 0, on every call, so callers never share one mutable default.
        /// </summary>
        [CreateDefault]
        public static VL.Lib.Collections.SpreadBuilder<T> CreateDefault<T>() 
        {
            return new VL.Lib.Collections.SpreadBuilder<T>(0);
        }

        #endregion


        #region Repeat

        /// <summary>
        /// Builds a builder holding Element_In Count_In times, e.g. Repeat("a", 3) gives a, a, a.
        /// For a reference type T every slot refers to the same object, because a generic T is
        /// passed along as is and never cloned.
        /// </summary>
        public static VL.Lib.Collections.SpreadBuilder<T> Repeat<T>(
            T Element_In,
            int Count_In)
        {
            var @repeat = EnumerableEx.Repeat(Element_In, Count_In);

            // Count_In is also the constructor argument, matching the number of elements AddRange
            // appends below.
            var @result = new VL.Lib.Collections.SpreadBuilder<T>(Count_In);
            #region Body

            result.AddRange(@repeat);

            #endregion
            return @result;
        }

        #endregion


        #region RepeatRowsCols

        /// <summary>
        /// Builds a grid as a builder of row builders: Row_Count_In rows, each holding
        /// Column_Count_In copies of Element_In. For example (0, 2, 3) gives [[0,0,0],[0,0,0]].
        /// Cells are addressed [row][column], the order SetRowCol uses.
        /// </summary>
        public static VL.Lib.Collections.SpreadBuilder<VL.Lib.Collections.SpreadBuilder<T>> RepeatRowsCols<T>(
            T Element_In,
            int Row_Count_In,
            int Column_Count_In)
        {
            var @result = new VL.Lib.Collections.SpreadBuilder<VL.Lib.Collections.SpreadBuilder<T>>(Row_Count_In);
            #region Body

            #region for
                 
            // With Row_Count_In of 0 the body never runs and the outer builder has no rows.
            for (var y = 0; y < Row_Count_In; ++y)
            {
                // A new builder per row, so a write through SetRowCol changes only that row;
                // sharing one row builder would make every row show the same cells.
                var row = new VL.Lib.Collections.SpreadBuilder<T>(Column_Count_In);

                var @repeat = EnumerableEx.Repeat(Element_In, Column_Count_In);
                row.AddRange(@repeat);
                @result.Add(row);
            }

            #endregion

            #endregion
            return @result;
        }

        #endregion


        #region SetRowCol

        /// <summary>
        /// Overwrites one cell of a grid shaped like the result of RepeatRowsCols, in place: the
        /// row builder is fetched by Row_In, then Column_In is written inside it. Input_In itself
        /// is returned, so the caller's grid and the result are the same object.
        /// </summary>
        public static VL.Lib.Collections.SpreadBuilder<VL.Lib.Collections.SpreadBuilder<T>> SetRowCol<T>(
            VL.Lib.Collections.SpreadBuilder<VL.Lib.Collections.SpreadBuilder<T>> Input_In,
            int Row_In,
            int Column_In,
            T Value_In)
        {
            // row is the builder stored in Input_In, not a new one, so the write below lands in
            // the caller's grid.
            var row = Input_In[Row_In];

            #region Body

            row[Column_In] = Value_In;

            #endregion
            return Input_In;
        }

        #endregion


        #region ToSpreadOfSpread

        /// <summary>
        /// Turns each inner builder into a Spread with ToSpread and gathers the results, in
        /// enumeration order, into one Spread of Spreads. If Builders_In yields nothing, nothing is
        /// added before Commit.
        /// </summary>
        public static VL.Lib.Collections.Spread<VL.Lib.Collections.Spread<T1>> ToSpreadOfSpread<T2, T1>(
            T2 Builders_In)
            where T2 : IEnumerable<VL.Lib.Collections.SpreadBuilder<T1>>
        {
            // Gets a builder for the outer Spread type from CollectionBuilders, passing a default
            // spread and 16; spreads are added to it and it is committed once at the end.
            var @spreadBuilder = CollectionBuilders.GetBuilder(default(VL.Lib.Collections.Spread<VL.Lib.Collections.Spread<T1>>), 16);

            var @result = default(VL.Lib.Collections.Spread<VL.Lib.Collections.Spread<T1>>);
            try
            {
                var @_index = 0;

                #region foreach
                
                foreach (var @item in Builders_In)
                {
                    var builder = item;

                    @spreadBuilder.Add(builder.ToSpread());

                    #region increment index
                    ++_index;
                    #endregion increment index
                }

                #endregion foreach
            }
            finally {
                // Commit sits in finally, so it runs even when enumeration or ToSpread throws; in
                // that case the exception still propagates and the committed value is never
                // returned.
                @result = @spreadBuilder.Commit();
            }

            return @result;
        }

        #endregion


        #region .VectorsToValues

        /// <summary>
        /// Flattens 2D vectors into Input_In by appending X then Y of each vector after whatever it
        /// already holds, and returns the same builder. Example: a builder holding [9] with vectors
        /// (1,2),(3,4) becomes [9,1,2,3,4]; an empty sequence leaves it unchanged.
        /// </summary>
        public static VL.Lib.Collections.SpreadBuilder<float> VectorsToValues__2D<T>(
            VL.Lib.Collections.SpreadBuilder<float> Input_In,
            T Vectors_In)
            where T : IEnumerable<Vector2>
        {
            #region Body

            var builder = Input_In;
            #region foreach

            var _index1 = 0;
            foreach (var @item1 in Vectors_In)
            {
                var vector = @item1;
                
                // The X-then-Y order fixes the layout: counting from where appending began, value
                // 2i is X and 2i+1 is Y of vector i.
                builder.Add(vector.X);
                builder.Add(vector.Y);

                #region increment index
                ++_index1;
                #endregion increment index
            }

            #endregion foreach

            #endregion

            return builder;
        }

        /// <summary>
        /// Same as the 2D variant with three floats per vector in X, Y, Z order; n vectors append
        /// 3n values, e.g. (1,2,3),(4,5,6) append 1,2,3,4,5,6.
        /// </summary>
        public static VL.Lib.Collections.SpreadBuilder<float> VectorsToValues__3D<T>(
            VL.Lib.Collections.SpreadBuilder<float> Input_In,
            T Vectors_In)
            where T : IEnumerable<Vector3>
        {
            #region Body

            var builder = Input_In;
            #region foreach

            var _index1 = 0;
            foreach (var @item1 in Vectors_In)
            {
                var vector = @item1;
                
                builder.Add(vector.X);
                builder.Add(vector.Y);
                builder.Add(vector.Z);

                #region increment index
                ++_index1;
                #endregion increment index
            }

            #endregion foreach

            #endregion

            return builder;
        }

        /// <summary>
        /// Same pattern with four floats per vector in X, Y, Z, W order; n vectors append 4n values
        /// after the existing contents of Input_In.
        /// </summary>
        public static VL.Lib.Collections.SpreadBuilder<float> VectorsToValues__4D<T>(
            VL.Lib.Collections.SpreadBuilder<float> Input_In,
            T Vectors_In)
            where T : IEnumerable<Vector4>
        {
            #region Body

            var builder = Input_In;
            #region foreach

            var _index1 = 0;
            foreach (var @item1 in Vectors_In)
            {
                var vector = @item1;
                
                builder.Add(vector.X);
                builder.Add(vector.Y);
                builder.Add(vector.Z);
                builder.Add(vector.W);

                #region increment index
                ++_index1;
                #endregion increment index
            }

            #endregion foreach

            #endregion

            return builder;
        }

        #endregion


        #region FromBoolean

        /// <summary>
        /// Encodes a bool as one byte in a new builder: true becomes 1 and false becomes 0.
        /// ToBoolean reads it back, since it treats any non-zero byte as true.
        /// </summary>
        public static VL.Lib.Collections.SpreadBuilder<byte> FromBoolean(
            bool Value_In)
        {
            // From T to byte[]:
            var referenceArray = new byte[] { (byte)1, (byte)0 };

            var @result = new VL.Lib.Collections.SpreadBuilder<byte>(1);
            #region Body

            // Value_In picks the table index: true → index 0 → byte 1, false → index 1 → byte 0.
            @result.Add(referenceArray[Value_In ? 0 : 1]);

            #endregion
            return @result;
        }

        #endregion


        #region FromChar

        /// <summary>
        /// Encodes the 16-bit char as two bytes in a new builder, in the order chosen by
        /// As_Big_Endian_In.
        /// </summary>
        public static VL.Lib.Collections.SpreadBuilder<byte> FromChar(
            char Value_In,
            bool As_Big_Endian_In)
        {
            unchecked
            {
                // From T to byte[]:
                var bytes = BitConverter.GetBytes(Value_In);

                // count matches the 2 bytes GetBytes returns for a char; each From/Set/To method
                // keeps count equal to the byte size of its type.
                var count = 2;

                var @result = new VL.Lib.Collections.SpreadBuilder<byte>(count);
                #region Body

                // The last argument is true exactly when the requested order differs from the
                // machine's: As_Big_Endian_In true on a little-endian machine gives true == true,
                // so true, while false there gives false. GetBytes delivers machine order, e.g.
                // 'A' (0x0041) as 41 00 on little-endian, so the flag marks when that order has to
                // be flipped to give 00 41.
                @result.AddRangeArray(bytes, count, 0, As_Big_Endian_In == BitConverter.IsLittleEndian);
                
                #endregion
                return @result;
            }
        }

        #endregion


        #region FromFloat32

        /// <summary>
        /// Four bytes of the IEEE 754 single-precision pattern of Value_In in a new builder;
        /// BitConverter produces them and the order flag works as in FromChar.
        /// </summary>
        public static VL.Lib.Collections.SpreadBuilder<byte> FromFloat32(
            float Value_In,
            bool As_Big_Endian_In)
        {
            unchecked
            {
                var count = 4;

                var @result = new VL.Lib.Collections.SpreadBuilder<byte>(count);
                #region Body

                // From T to byte[]:
                var bytes = BitConverter.GetBytes(Value_In);
                @result.AddRangeArray(bytes, count, 0, As_Big_Endian_In == BitConverter.IsLittleEndian);
                
                #endregion
                return @result;
            }
        }

        #endregion


        #region FromFloat64

        /// <summary>
        /// Eight bytes of the double's bit pattern, e.g. 1.0 is 3F F0 00 00 00 00 00 00 in
        /// big-endian order and the reverse in little-endian.
        /// </summary>
        public static VL.Lib.Collections.SpreadBuilder<byte> FromFloat64(
            double Value_In,
            bool As_Big_Endian_In)
        {
            unchecked
            {
                // From T to byte[]:
                var bytes = BitConverter.GetBytes(Value_In);

                var count = 8;

                var @result = new VL.Lib.Collections.SpreadBuilder<byte>(count);
                #region Body

                @result.AddRangeArray(bytes, count, 0, As_Big_Endian_In == BitConverter.IsLittleEndian);
                
                #endregion
                return @result;
            }
        }

        #endregion


        #region FromInt16

        /// <summary>
        /// Two bytes in two's complement, e.g. -2 is FF FE big-endian and FE FF little-endian.
        /// </summary>
        public static VL.Lib.Collections.SpreadBuilder<byte> FromInt16(
            short Value_In,
            bool As_Big_Endian_In)
        {
            unchecked
            {
                var count = 2;

                var @result = new VL.Lib.Collections.SpreadBuilder<byte>(count);
                #region Body

                // From T to byte[]:
                var bytes = BitConverter.GetBytes(Value_In);
                @result.AddRangeArray(bytes, count, 0, As_Big_Endian_In == BitConverter.IsLittleEndian);
                
                #endregion
                return @result;
            }
        }

        #endregion


        #region FromInt32

        /// <summary>
        /// Example: 1 with As_Big_Endian_In true on a little-endian machine: GetBytes yields 01 00
        /// 00 00, the flag is true, and the big-endian layout is 00 00 00 01.
        /// </summary>
        public static VL.Lib.Collections.SpreadBuilder<byte> FromInt32(
            int Value_In,
            bool As_Big_Endian_In)
        {
            unchecked
            {
                // From T to byte[]:
                var bytes = BitConverter.GetBytes(Value_In);

                var count = 4;

                var @result = new VL.Lib.Collections.SpreadBuilder<byte>(count);
                #region Body

                @result.AddRangeArray(bytes, count, 0, As_Big_Endian_In == BitConverter.IsLittleEndian);
                
                #endregion
                return @result;
            }
        }

        #endregion


        #region FromInt64

        /// <summary>
        /// Eight bytes; count 8 matches the length of GetBytes for a long.
        /// </summary>
        public static VL.Lib.Collections.SpreadBuilder<byte> FromInt64(
            long Value_In,
            bool As_Big_Endian_In)
        {
            unchecked
            {
                var count = 8;

                var @result = new VL.Lib.Collections.SpreadBuilder<byte>(count);
                #region Body

                // From T to byte[]:
                var bytes = BitConverter.GetBytes(Value_In);
                @result.AddRangeArray(bytes, count, 0, As_Big_Endian_In == BitConverter.IsLittleEndian);
                
                #endregion
                return @result;
            }
        }

        #endregion


        #region FromInt8

        /// <summary>
        /// A single byte has no byte order, so there is no endianness parameter;
        /// IntegerConversions.ToByte turns the sbyte into the byte that is added.
        /// </summary>
        public static VL.Lib.Collections.SpreadBuilder<byte> FromInt8(
            sbyte Value_In)
        {
            unchecked
            {
                var count = 1;

                var @result = new VL.Lib.Collections.SpreadBuilder<byte>(count);
                #region Body

                var bytes = IntegerConversions.ToByte(Value_In);
                @result.Add(bytes);
                
                #endregion
                return @result;
            }
        }

        #endregion


        #region FromUInt16

        /// <summary>
        /// Two bytes, e.g. 0x1234 is 12 34 big-endian and 34 12 little-endian.
        /// </summary>
        public static VL.Lib.Collections.SpreadBuilder<byte> FromUInt16(
            ushort Value_In,
            bool As_Big_Endian_In)
        {
            unchecked
            {
                var count = 2;

                var @result = new VL.Lib.Collections.SpreadBuilder<byte>(count);
                #region Body

                // From T to byte[]:
                var bytes = BitConverter.GetBytes(Value_In);
                @result.AddRangeArray(bytes, count, 0, As_Big_Endian_In == BitConverter.IsLittleEndian);
                
                #endregion
                return @result;
            }
        }

        #endregion


        #region FromUInt32

        /// <summary>
        /// Four bytes of the unsigned value, with the order flag computed as in FromChar.
        /// </summary>
        public static VL.Lib.Collections.SpreadBuilder<byte> FromUInt32(
            uint Value_In,
            bool As_Big_Endian_In)
        {
            unchecked
            {
                var count = 4;

                var @result = new VL.Lib.Collections.SpreadBuilder<byte>(count);
                #region Body

                // From T to byte[]:
                var bytes = BitConverter.GetBytes(Value_In);
                @result.AddRangeArray(bytes, count, 0, As_Big_Endian_In == BitConverter.IsLittleEndian);
                
                #endregion
                return @result;
            }
        }

        #endregion


        #region FromUInt64

        /// <summary>
        /// Eight bytes of the unsigned value; count 8 matches the length of GetBytes for a ulong.
        /// </summary>
        public static VL.Lib.Collections.SpreadBuilder<byte> FromUInt64(
            ulong Value_In,
            bool As_Big_Endian_In)
        {
            unchecked
            {
                // From T to byte[]:
                var bytes = BitConverter.GetBytes(Value_In);

                var count = 8;

                var @result = new VL.Lib.Collections.SpreadBuilder<byte>(count);
                #region Body

                @result.AddRangeArray(bytes, count, 0, As_Big_Endian_In == BitConverter.IsLittleEndian);
                
                #endregion
                return @result;
            }
        }

        #endregion


        #region SetBoolean

        /// <summary>
        /// Overwrites the byte at Index_In of Input_In in place with 1 for true or 0 for false,
        /// using the same table as FromBoolean, and returns the same builder.
        /// </summary>
        public static VL.Lib.Collections.SpreadBuilder<byte> SetBoolean(
            VL.Lib.Collections.SpreadBuilder<byte> Input_In,
            int Index_In,
            bool Value_In)
        {
            unchecked
            {
                // From T to byte[]:
                var referenceArray = new byte[] { (byte)1, (byte)0 };

                #region Body

                Input_In[Index_In] = referenceArray[Value_In ? 0 : 1];
                
                #endregion
                return Input_In;
            }
        }

        #endregion


        #region SetChar

        /// <summary>
        /// Overwrites Input_In in place with the two bytes of Value_In, starting at Start_Index_In,
        /// so positions Start_Index_In and Start_Index_In+1 change; the order flag is computed as
        /// in FromChar.
        /// </summary>
        public static VL.Lib.Collections.SpreadBuilder<byte> SetChar(
            VL.Lib.Collections.SpreadBuilder<byte> Input_In,
            int Start_Index_In,
            char Value_In,
            bool As_Big_Endian_In)
        {
            unchecked
            {
                // From T to byte[]:
                var bytes = BitConverter.GetBytes(Value_In);

                var count = 2;

                #region Body

                Input_In.SetRangeArray(bytes, Start_Index_In, count, 0, As_Big_Endian_In == BitConverter.IsLittleEndian);
                
                #endregion
                return Input_In;
            }
        }

        #endregion


        #region SetFloat32

        /// <summary>
        /// Writes four bytes in place; e.g. Start_Index_In 4 covers indices 4 to 7 of Input_In.
        /// </summary>
        public static VL.Lib.Collections.SpreadBuilder<byte> SetFloat32(
            VL.Lib.Collections.SpreadBuilder<byte> Input_In,
            int Start_Index_In,
            float Value_In,
            bool As_Big_Endian_In)
        {
            unchecked
            {
                var count = 4;

                #region Body

                // From T to byte[]:
                var bytes = BitConverter.GetBytes(Value_In);
                Input_In.SetRangeArray(bytes, Start_Index_In, count, 0, As_Big_Endian_In == BitConverter.IsLittleEndian);
                
                #endregion
                return Input_In;
            }
        }

        #endregion


        #region SetFloat64

        /// <summary>
        /// Writes eight bytes in place, covering Start_Index_In through Start_Index_In+7.
        /// </summary>
        public static VL.Lib.Collections.SpreadBuilder<byte> SetFloat64(
            VL.Lib.Collections.SpreadBuilder<byte> Input_In,
            int Start_Index_In,
            double Value_In,
            bool As_Big_Endian_In)
        {
            unchecked
            {
                // From T to byte[]:
                var bytes = BitConverter.GetBytes(Value_In);

                var count = 8;

                #region Body

                Input_In.SetRangeArray(bytes, Start_Index_In, count, 0, As_Big_Endian_In == BitConverter.IsLittleEndian);
                
                #endregion
                return Input_In;
            }
        }

        #endregion


        #region SetInt16

        /// <summary>
        /// Writes two bytes in place at Start_Index_In and the index after it.
        /// </summary>
        public static VL.Lib.Collections.SpreadBuilder<byte> SetInt16(
            VL.Lib.Collections.SpreadBuilder<byte> Input_In,
            int Start_Index_In,
            short Value_In,
            bool As_Big_Endian_In)
        {
            unchecked
            {
                var count = 2;

                #region Body

                // From T to byte[]:
                var bytes = BitConverter.GetBytes(Value_In);
                Input_In.SetRangeArray(bytes, Start_Index_In, count, 0, As_Big_Endian_In == BitConverter.IsLittleEndian);
                
                #endregion
                return Input_In;
            }
        }

        #endregion


        #region SetInt32

        /// <summary>
        /// Writes four bytes in place; the flag is the same expression ToInt32 uses for reading.
        /// </summary>
        public static VL.Lib.Collections.SpreadBuilder<byte> SetInt32(
            VL.Lib.Collections.SpreadBuilder<byte> Input_In,
            int Start_Index_In,
            int Value_In,
            bool As_Big_Endian_In)
        {
            unchecked
            {
                // From T to byte[]:
                var bytes = BitConverter.GetBytes(Value_In);

                var count = 4;

                #region Body

                Input_In.SetRangeArray(bytes, Start_Index_In, count, 0, As_Big_Endian_In == BitConverter.IsLittleEndian);
                
                #endregion
                return Input_In;
            }
        }

        #endregion


        #region SetInt64

        /// <summary>
        /// Writes eight bytes in place, covering Start_Index_In through Start_Index_In+7.
        /// </summary>
        public static VL.Lib.Collections.SpreadBuilder<byte> SetInt64(
            VL.Lib.Collections.SpreadBuilder<byte> Input_In,
            int Start_Index_In,
            long Value_In,
            bool As_Big_Endian_In)
        {
            unchecked
            {
                var count = 8;

                #region Body

                // From T to byte[]:
                var bytes = BitConverter.GetBytes(Value_In);
                Input_In.SetRangeArray(bytes, Start_Index_In, count, 0, As_Big_Endian_In == BitConverter.IsLittleEndian);
                
                #endregion
                return Input_In;
            }
        }

        #endregion


        #region SetInt8

        /// <summary>
        /// One byte, so it takes a single Index_In and no byte order; the sbyte goes through
        /// IntegerConversions.ToByte before the write.
        /// </summary>
        public static VL.Lib.Collections.SpreadBuilder<byte> SetInt8(
            VL.Lib.Collections.SpreadBuilder<byte> Input_In,
            int Index_In,
            sbyte Value_In)
        {
            unchecked
            {
                #region Body

                var bytes = IntegerConversions.ToByte(Value_In);
                Input_In[Index_In] = bytes;
                
                #endregion
                return Input_In;
            }
        }

        #endregion


        #region SetUInt16

        /// <summary>
        /// Writes two bytes in place, e.g. 0x1234 at index 0 in big-endian order puts 12 at 0 and
        /// 34 at 1.
        /// </summary>
        public static VL.Lib.Collections.SpreadBuilder<byte> SetUInt16(
            VL.Lib.Collections.SpreadBuilder<byte> Input_In,
            int Start_Index_In,
            ushort Value_In,
            bool As_Big_Endian_In)
        {
            unchecked
            {
                var count = 2;

                #region Body

                // From T to byte[]:
                var bytes = BitConverter.GetBytes(Value_In);
                Input_In.SetRangeArray(bytes, Start_Index_In, count, 0, As_Big_Endian_In == BitConverter.IsLittleEndian);
                
                #endregion
                return Input_In;
            }
        }

        #endregion


        #region SetUInt32

        /// <summary>
        /// Writes four bytes in place from Start_Index_In, with the order flag as in SetInt32.
        /// </summary>
        public static VL.Lib.Collections.SpreadBuilder<byte> SetUInt32(
            VL.Lib.Collections.SpreadBuilder<byte> Input_In,
            int Start_Index_In,
            uint Value_In,
            bool As_Big_Endian_In)
        {
            unchecked
            {
                var count = 4;

                #region Body

                // From T to byte[]:
                var bytes = BitConverter.GetBytes(Value_In);
                Input_In.SetRangeArray(bytes, Start_Index_In, count, 0, As_Big_Endian_In == BitConverter.IsLittleEndian);
                
                #endregion
                return Input_In;
            }
        }

        #endregion


        #region SetUInt64

        /// <summary>
        /// Writes eight bytes in place, covering Start_Index_In through Start_Index_In+7.
        /// </summary>
        public static VL.Lib.Collections.SpreadBuilder<byte> SetUInt64(
            VL.Lib.Collections.SpreadBuilder<byte> Input_In,
            int Start_Index_In,
            ulong Value_In,
            bool As_Big_Endian_In)
        {
            unchecked
            {
                // From T to byte[]:
                var bytes = BitConverter.GetBytes(Value_In);

                var count = 8;

                #region Body

                Input_In.SetRangeArray(bytes, Start_Index_In, count, 0, As_Big_Endian_In == BitConverter.IsLittleEndian);
                
                #endregion
                return Input_In;
            }
        }

        #endregion


        #region ToBoolean

        /// <summary>
        /// Reads the byte at Index_In into Result_Out as a bool and returns Input_In unchanged.
        /// </summary>
        public static VL.Lib.Collections.SpreadBuilder<byte> ToBoolean(
            VL.Lib.Collections.SpreadBuilder<byte> Input_In,
            int Index_In,
            out  bool Result_Out)
        {
            unchecked
            {
                // From byte[] to T:
                var value = Input_In[Index_In];
                // Only 0 decodes as false; e.g. 2 or 255 decode as true, so decoding accepts more
                // than the 1/0 that FromBoolean and SetBoolean write.
                var oneByte = value != ((byte)0);

                #region Body

                Result_Out = oneByte;
                
                #endregion
                return Input_In;
            }
        }

        #endregion


        #region ToChar

        /// <summary>
        /// Decodes two bytes starting at Start_Index_In into a char: they are copied into a fresh
        /// 2-byte array with the same flip flag the writers use, then read by BitConverter from
        /// offset 0. Input_In is returned unchanged.
        /// </summary>
        public static VL.Lib.Collections.SpreadBuilder<byte> ToChar(
            VL.Lib.Collections.SpreadBuilder<byte> Input_In,
            int Start_Index_In,
            bool Input_Is_Big_Endian_In,
            out  char Result_Out)
        {
            unchecked
            {
                var count = 2;

                // A new array per call, sized exactly count, so BitConverter finds all the bytes
                // it needs from offset 0.
                var valueArray = ArrayNodes.Create<byte>(count);
                // From byte[] to T:
                var bytes = Input_In.CopyTo(valueArray, Start_Index_In, count, 0, Input_Is_Big_Endian_In == BitConverter.IsLittleEndian);
                // BitConverter reads in machine order, so any reordering has to happen in the copy
                // above.
                var char_ = BitConverter.ToChar(bytes, 0);

                #region Body

                Result_Out = char_;
                
                #endregion
                return Input_In;
            }
        }

        #endregion


        #region ToFloat32

        /// <summary>
        /// Same path as ToChar with 4 bytes, e.g. big-endian 3F 80 00 00 read with
        /// Input_Is_Big_Endian_In true gives 1.0f.
        /// </summary>
        public static VL.Lib.Collections.SpreadBuilder<byte> ToFloat32(
            VL.Lib.Collections.SpreadBuilder<byte> Input_In,
            int Start_Index_In,
            bool Input_Is_Big_Endian_In,
            out  float Result_Out)
        {
            unchecked
            {
                var count = 4;

                var valueArray = ArrayNodes.Create<byte>(count);
                // From byte[] to T:
                var bytes = Input_In.CopyTo(valueArray, Start_Index_In, count, 0, Input_Is_Big_Endian_In == BitConverter.IsLittleEndian);
                var float_ = BitConverter.ToSingle(bytes, 0);

                #region Body

                Result_Out = float_;
                
                #endregion
                return Input_In;
            }
        }

        #endregion


        #region ToFloat64

        /// <summary>
        /// Same path with 8 bytes, e.g. big-endian 3F F0 00 00 00 00 00 00 gives 1.0.
        /// </summary>
        public static VL.Lib.Collections.SpreadBuilder<byte> ToFloat64(
            VL.Lib.Collections.SpreadBuilder<byte> Input_In,
            int Start_Index_In,
            bool Input_Is_Big_Endian_In,
            out  double Result_Out)
        {
            unchecked
            {
                var count = 8;

                var valueArray = ArrayNodes.Create<byte>(count);
                // From byte[] to T:
                var bytes = Input_In.CopyTo(valueArray, Start_Index_In, count, 0, Input_Is_Big_Endian_In == BitConverter.IsLittleEndian);
                var double_ = BitConverter.ToDouble(bytes, 0);

                #region Body

                Result_Out = double_;
                
                #endregion
                return Input_In;
            }
        }

        #endregion


        #region ToInt16

        /// <summary>
        /// Two bytes as a signed value, e.g. FF FE read as big-endian gives -2.
        /// </summary>
        public static VL.Lib.Collections.SpreadBuilder<byte> ToInt16(
            VL.Lib.Collections.SpreadBuilder<byte> Input_In,
            int Start_Index_In,
            bool Input_Is_Big_Endian_In,
            out  short Result_Out)
        {
            unchecked
            {
                var count = 2;

                var valueArray = ArrayNodes.Create<byte>(count);
                // From byte[] to T:
                var bytes = Input_In.CopyTo(valueArray, Start_Index_In, count, 0, Input_Is_Big_Endian_In == BitConverter.IsLittleEndian);
                var int_ = BitConverter.ToInt16(bytes, 0);

                #region Body

                Result_Out = int_;
                
                #endregion
                return Input_In;
            }
        }

        #endregion


        #region ToInt32

        /// <summary>
        /// Four bytes as a signed value; the flag is the same expression SetInt32 and FromInt32
        /// use, so a reader and a writer given the same endianness flag pass the same flag on.
        /// </summary>
        public static VL.Lib.Collections.SpreadBuilder<byte> ToInt32(
            VL.Lib.Collections.SpreadBuilder<byte> Input_In,
            int Start_Index_In,
            bool Input_Is_Big_Endian_In,
            out  int Result_Out)
        {
            unchecked
            {
                var count = 4;

                var valueArray = ArrayNodes.Create<byte>(count);
                // From byte[] to T:
                var bytes = Input_In.CopyTo(valueArray, Start_Index_In, count, 0, Input_Is_Big_Endian_In == BitConverter.IsLittleEndian);
                var int_ = BitConverter.ToInt32(bytes, 0);

                #region Body

                Result_Out = int_;
                
                #endregion
                return Input_In;
            }
        }

        #endregion


        #region ToInt64

        /// <summary>
        /// Eight bytes as a signed value, read from Start_Index_In through Start_Index_In+7.
        /// </summary>
        public static VL.Lib.Collections.SpreadBuilder<byte> ToInt64(
            VL.Lib.Collections.SpreadBuilder<byte> Input_In,
            int Start_Index_In,
            bool Input_Is_Big_Endian_In,
            out  long Result_Out)
        {
            unchecked
            {
                var count = 8;

                var valueArray = ArrayNodes.Create<byte>(count);
                // From byte[] to T:
                var bytes = Input_In.CopyTo(valueArray, Start_Index_In, count, 0, Input_Is_Big_Endian_In == BitConverter.IsLittleEndian);
                var long_ = BitConverter.ToInt64(bytes, 0);

                #region Body

                Result_Out = long_;
                
                #endregion
                return Input_In;
            }
        }

        #endregion


        #region ToInt8

        /// <summary>
        /// One byte, so there is no byte-order parameter; IntegerConversions.ToInt8 turns the
        /// stored byte into the sbyte result.
        /// </summary>
        public static VL.Lib.Collections.SpreadBuilder<byte> ToInt8(
            VL.Lib.Collections.SpreadBuilder<byte> Input_In,
            int Index_In,
            out  sbyte Result_Out)
        {
            unchecked
            {
                // From byte[] to T:
                var value = Input_In[Index_In];
                var sbyte_ = IntegerConversions.ToInt8(value);

                #region Body

                Result_Out = sbyte_;
                
                #endregion
                return Input_In;
            }
        }

        #endregion


        #region ToUInt16

        /// <summary>
        /// Two bytes as an unsigned value, e.g. 12 34 read as big-endian gives 0x1234.
        /// </summary>
        public static VL.Lib.Collections.SpreadBuilder<byte> ToUInt16(
            VL.Lib.Collections.SpreadBuilder<byte> Input_In,
            int Start_Index_In,
            bool Input_Is_Big_Endian_In,
            out  ushort Result_Out)
        {
            unchecked
            {
                var count = 2;

                var valueArray = ArrayNodes.Create<byte>(count);
                // From byte[] to T:
                var bytes = Input_In.CopyTo(valueArray, Start_Index_In, count, 0, Input_Is_Big_Endian_In == BitConverter.IsLittleEndian);
                var uint_ = BitConverter.ToUInt16(bytes, 0);

                #region Body

                Result_Out = uint_;
                
                #endregion
                return Input_In;
            }
        }

        #endregion


        #region ToUInt32

        /// <summary>
        /// Four bytes as an unsigned value, following the same copy-then-convert path as ToInt32.
        /// </summary>
        public static VL.Lib.Collections.SpreadBuilder<byte> ToUInt32(
            VL.Lib.Collections.SpreadBuilder<byte> Input_In,
            int Start_Index_In,
            bool Input_Is_Big_Endian_In,
            out  uint Result_Out)
        {
            unchecked
            {
                var count = 4;

                var valueArray = ArrayNodes.Create<byte>(count);
                // From byte[] to T:
                var bytes = Input_In.CopyTo(valueArray, Start_Index_In, count, 0, Input_Is_Big_Endian_In == BitConverter.IsLittleEndian);
                var uint_ = BitConverter.ToUInt32(bytes, 0);

                #region Body

                Result_Out = uint_;
                
                #endregion
                return Input_In;
            }
        }

        #endregion


        #region ToUInt64

        /// <summary>
        /// Eight bytes as an unsigned value; the flip flag is held in reverse first but is the same
        /// expression the other readers pass inline.
        /// </summary>
        public static VL.Lib.Collections.SpreadBuilder<byte> ToUInt64(
            VL.Lib.Collections.SpreadBuilder<byte> Input_In,
            int Start_Index_In,
            bool Input_Is_Big_Endian_In,
            out  ulong Result_Out)
        {
            unchecked
            {
                var count = 8;

                var reverse = Input_Is_Big_Endian_In == BitConverter.IsLittleEndian;
                var valueArray = ArrayNodes.Create<byte>(count);
                // From byte[] to T:
                var bytes = Input_In.CopyTo(valueArray, Start_Index_In, count, 0, reverse);
                var ulong_ = BitConverter.ToUInt64(bytes, 0);

                #region Body

                Result_Out = ulong_;
                
                #endregion
                return Input_In;
            }
        }

        #endregion
    }
}
