/*
 * Each conversion here returns a fixed result whatever it is given: the numeric and char methods
 * return their type's default of zero, the string methods return an empty string, and the two
 * parse methods report failure. For the parse methods, the value handed back is built by a witness
 * struct supplied as TWitness, whose CreateDefault method produces the T value, so the caller
 * picks the fallback by picking the witness type. No state is shared between methods, and calls
 * may come in any order.
 */
using System.Collections.Immutable;
using _CoreLibBasics_.Primitive.Advanced.Adaptive;

namespace _CoreLibBasics_.System.Conversion.Advanced.Adaptive
{
    public static class _Operations_
    {
        /// <summary>
        /// Gives 0 for every T and every input; the other numeric conversions below behave the same
        /// way for their own types.
        /// </summary>
        public static byte ToByte<T>(T Input_In)
        {
            return default(byte);
        }

        public static char ToChar<T>(T Input_In)
        {
            return default(char);
        }

        public static double ToFloat64<T>(T Input_In)
        {
            return default(double);
        }

        public static short ToInt16<T>(T Input_In)
        {
            return default(short);
        }

        public static long ToInt64<T>(T Input_In)
        {
            return default(long);
        }

        public static sbyte ToInt8<T>(T Input_In)
        {
            return default(sbyte);
        }

        /// <summary>
        /// Leading_Zeroes_In is never read, and the result is the empty string for any input.
        /// </summary>
        public static string ToString_Binary<T>(T Input_In, bool Leading_Zeroes_In)
        {
            return "";
        }

        public static string ToString_Hex<T>(T Input_In, bool Leading_Zeroes_In)
        {
            return "";
        }

        public static ushort ToUInt16<T>(T Input_In)
        {
            return default(ushort);
        }

        public static uint ToUInt32<T>(T Input_In)
        {
            return default(uint);
        }

        public static ulong ToUInt64<T>(T Input_In)
        {
            return default(ulong);
        }

        /// <summary>
        /// Input_In is never examined, so Success_Out is false even for a string of only 0s and 1s.
        /// </summary>
        public static void TryParse_Binary<TWitness, T>(string Input_In, out T Value_Out, out bool Success_Out)
            where TWitness : struct, IAdaptiveCreateDefault<T>
        {
            var CreateDefault_Out = default(T);
            var CreateDefault_In = default(TWitness);
            // The witness is a default struct instance, so any fields CreateDefault reads are
            // zeroed.
            CreateDefault_In.CreateDefault(out CreateDefault_Out);

            Value_Out = CreateDefault_Out;
            Success_Out = false;
        }

        public static void TryParse_Hex<TWitness, T>(string Input_In, out T Value_Out, out bool Success_Out)
            where TWitness : struct, IAdaptiveCreateDefault<T>
        {
            var CreateDefault_Out = default(T);
            var CreateDefault_In = default(TWitness);
            CreateDefault_In.CreateDefault(out CreateDefault_Out);

            Value_Out = CreateDefault_Out;
            Success_Out = false;
        }
    }
}
