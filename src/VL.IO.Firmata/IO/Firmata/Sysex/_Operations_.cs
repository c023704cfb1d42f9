/*
 * Builds Firmata sysex messages by appending bytes to the caller's SpreadBuilder, taking the
 * framing bytes from the Constants operations. Each method hands back the same builder it was
 * given, so several messages can be chained into one buffer.
 */
using VL.Lib.Collections;
using ConstantOps = _VL_IO_Firmata_.IO.Firmata.Constants._Operations_;

namespace _VL_IO_Firmata_.IO.Firmata.Sysex
{
    public static class _Operations_
    {
        /// <summary>START_SYSEX, command, END_SYSEX.</summary>
        public static void EncodeSysexCommand(SpreadBuilder<byte> Input, byte Command, out SpreadBuilder<byte> Output)
        {
            ConstantOps.SYSEXSTART(out var start);
            ConstantOps.SYSEXEND(out var end);
            Input.Add(start);
            Input.Add(Command);
            Input.Add(end);
            Output = Input;
        }

        /// <summary>START_SYSEX, command, the value as two 7-bit bytes (low first), END_SYSEX.</summary>
        public static void EncodeSysexCommandWithValue(SpreadBuilder<byte> Input, byte Command, int Value, out SpreadBuilder<byte> Output)
        {
            ConstantOps.SYSEXSTART(out var start);
            ConstantOps.SYSEXEND(out var end);
            // Only 14 bits survive the split; for example, 300 gives LSB 44 (300 & 0x7F) and MSB 2
            // (300 >> 7).
            Utils._Operations_.Get7bitBytesFromValue(Value, out var lsb, out var msb);
            Input.Add(start);
            Input.Add(Command);
            Input.Add(lsb);
            Input.Add(msb);
            Input.Add(end);
            Output = Input;
        }
    }
}
