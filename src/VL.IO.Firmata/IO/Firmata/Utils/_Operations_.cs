using System.Linq;
using VL.Lib.Collections;

namespace _VL_IO_Firmata_.IO.Firmata.Utils
{
    /// <summary>
    /// Firmata's 7-bit encoding: data bytes carry 7 bits each, values go low bits first.
    /// </summary>
    public static partial class _Operations_
    {
        /// <summary>The low 7 bits and the next 7 bits of the value.</summary>
        public static void Get7bitBytesFromValue(int Value, out byte LSB, out byte MSB)
        {
            LSB = (byte)(Value & 0x7F);
            MSB = (byte)((Value >> 7) & 0x7F);
        }

        public static void GetIntegerFrom7bitBytes(byte LSB, byte MSB, out int Value) => Value = (LSB & 0x7F) | ((MSB & 0x7F) << 7);

        /// <summary>Pairs of 7-bit bytes (low, high) merged into bytes; an odd last byte is dropped.</summary>
        public static void BytesFrom7bitSequence(Spread<byte> Input, out Spread<byte> Output)
        {
            var input = Input ?? Spread<byte>.Empty;
            var bytes = new byte[input.Count / 2];
            for (int i = 0; i < bytes.Length; i++)
                bytes[i] = (byte)((input[2 * i] & 0x7F) | (input[2 * i + 1] << 7));
            Output = Spread.Create(bytes);
        }

        /// <summary>The first two items (the default where missing) and the rest.</summary>
        public static void TakeTwo<T, TAdaptive>(Spread<T> Input, out Spread<T> Rest, out T First, out T Second)
        {
            var input = Input ?? Spread<T>.Empty;
            First = input.Count > 0 ? input[0] : default;
            Second = input.Count > 1 ? input[1] : default;
            Rest = input.Skip(2).ToSpread();
        }
    }
}
