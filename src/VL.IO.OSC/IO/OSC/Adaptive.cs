/*
 * Calls the static ArgsToData and DataToArgs of an adaptive implementation struct through a
 * delegate, so generic code can reach them with only the struct type in hand. Each method passes
 * the struct type and the member name to Witness.Get and calls the returned delegate with its own
 * arguments. The results come back through out parameters.
 */
using VL.Core.CompilerServices;
using VL.Lib.Collections;

namespace _VL_IO_OSC_.IO.OSC
{
    public delegate void ArgsToDataDelegate<T>(SerializationContext_C Context_In, T Args_In, out SerializationContext_C Context_Out);

    public delegate void DataToArgsDelegate<T>(string TypeTags_In, Spread<byte> Data_In, int TypeTag_Index_In, int Byte_Index_In, out T Args_Out, out int Next_TypeTag_Index_Out, out int Next_Byte_Index_Out);

    /// <summary>
    /// Calls the static members of an adaptive implementation struct (the stand-in for the static
    /// abstract members of IAdaptiveArgsToData / IAdaptiveDataToArgs, which net48 lacks).
    /// </summary>
    public static class Adaptive
    {
        /// <summary>
        /// The constraint requires the struct to implement the interface for the same T that the
        /// delegate uses.
        /// </summary>
        public static void ArgsToData<Ad, T>(SerializationContext_C context, T args, out SerializationContext_C result)
            where Ad : struct, IAdaptiveArgsToData<T>
            => Witness.Get<ArgsToDataDelegate<T>>(typeof(Ad), "ArgsToData")(context, args, out result);

        public static void DataToArgs<Ad, T>(string typeTags, Spread<byte> data, int typeTagIndex, int byteIndex, out T args, out int nextTypeTagIndex, out int nextByteIndex)
            where Ad : struct, IAdaptiveDataToArgs<T>
            => Witness.Get<DataToArgsDelegate<T>>(typeof(Ad), "DataToArgs")(typeTags, data, typeTagIndex, byteIndex, out args, out nextTypeTagIndex, out nextByteIndex);
    }
}
