using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using VL.Core;
using VL.Lib.Collections;
using _VL_Tokenizer_.IO.Tokenizer;
using Utils7bit = _VL_IO_Firmata_.IO.Firmata.Utils._Operations_;

namespace _VL_IO_Firmata_.IO.Firmata
{
    /// <summary>
    /// The Firmata protocol (MIDI-like messages, 7-bit data bytes, sysex framed by 0xF0 .. 0xF7):
    /// encoding of the host's messages and picking of the board's messages out of the received
    /// bytes. A picker that does not know the first byte takes nothing; one whose message is not
    /// complete yet asks for more data.
    /// </summary>
    public static class _Operations_
    {
        const byte DIGITAL_MESSAGE = 0x90;
        const byte ANALOG_MESSAGE = 0xE0;
        const byte REPORT_ANALOG = 0xC0;
        const byte REPORT_DIGITAL = 0xD0;
        const byte SET_PIN_MODE = 0xF4;
        const byte REPORT_VERSION = 0xF9;
        const byte SYSTEM_RESET = 0xFF;
        const byte EXTENDED_ANALOG = 0x6F;

        // Pin modes
        const byte OUTPUT = 0x01;
        const byte ANALOG = 0x02;
        const byte PWM = 0x03;
        const byte SERVO = 0x04;

        static Result_C<T> None<T>() => Result_C<T>.Create(NodeContext.Default, default, false, 0, false);

        static Result_C<T> Incomplete<T>() => Result_C<T>.Create(NodeContext.Default, default, false, 0, true);

        static Result_C<T> Token<T>(T token, int length) => Result_C<T>.Create(NodeContext.Default, token, true, length, false);

        static Result_C<T> Skip<T>(int length) => Result_C<T>.Create(NodeContext.Default, default, false, length, false);

        /// <summary>
        /// Digital I/O message (0x90 | port, 7 bits, 1 bit): the 8 pins of the port with their
        /// values; pins of the analog pin mapping report through analog messages and are left out.
        /// </summary>
        public static void PickDigitalMessage<T>(SpreadBuilder<byte> Input, ImmutableDictionary<byte, byte> Analog_Pin_Mapping, out Result_C<object> Output)
        {
            if ((Input[0] & 0xF0) != DIGITAL_MESSAGE)
                Output = None<object>();
            else if (Input.Count < 3)
                Output = Incomplete<object>();
            else
            {
                var port = Input[0] & 0x0F;
                Utils7bit.GetIntegerFrom7bitBytes(Input[1], Input[2], out var mask);
                var pins = new List<PinInfo_R>();
                for (int bit = 0; bit < 8; bit++)
                {
                    var pinIndex = (byte)(port * 8 + bit);
                    if (Analog_Pin_Mapping == null || !Analog_Pin_Mapping.ContainsKey(pinIndex))
                        pins.Add(PinInfo_R.Create(NodeContext.Default, pinIndex).With((mask >> bit) & 1, 0, false));
                }
                Output = Token<object>(pins.ToSpread(), 3);
            }
        }

        /// <summary>
        /// Analog I/O message (0xE0 | channel, 14-bit value): the board pin the analog pin mapping
        /// gives for the channel, with its value; a channel not in the mapping gives no pin.
        /// </summary>
        public static void PickAnalogMessage(SpreadBuilder<byte> Input, ImmutableDictionary<byte, byte> Analog_Pin_Mapping, out Result_C<object> Output)
        {
            if ((Input[0] & 0xF0) != ANALOG_MESSAGE)
                Output = None<object>();
            else if (Input.Count < 3)
                Output = Incomplete<object>();
            else
            {
                var channel = (byte)(Input[0] & 0x0F);
                Utils7bit.GetIntegerFrom7bitBytes(Input[1], Input[2], out var value);
                var pin = (Analog_Pin_Mapping ?? ImmutableDictionary<byte, byte>.Empty).Where(p => p.Value == channel).Select(p => (byte?)p.Key).FirstOrDefault();
                Output = pin.HasValue
                    ? Token<object>(Spread.Create(new[] { PinInfo_R.Create(NodeContext.Default, pin.Value).With(value, 0, false) }), 3)
                    : Skip<object>(3);
            }
        }

        /// <summary>A sysex message: the bytes between START_SYSEX and END_SYSEX (command first).</summary>
        public static void PickSysexMessage(SpreadBuilder<byte> Input, out Result_C<object> Output)
        {
            Constants._Operations_.SYSEXSTART(out var start);
            Constants._Operations_.SYSEXEND(out var end);
            if (Input[0] != start)
            {
                Output = None<object>();
                return;
            }
            for (int i = 1; i < Input.Count; i++)
            {
                if (Input[i] == end)
                {
                    var message = new byte[i - 1];
                    for (int j = 0; j < message.Length; j++)
                        message[j] = Input[j + 1];
                    Output = Token<object>(Spread.Create(message), i + 1);
                    return;
                }
            }
            Output = Incomplete<object>();
        }

        /// <summary>The protocol version (0xF9, major, minor) is taken off without a token.</summary>
        public static void PickProtocolVersionMessage<T, TAdaptive>(SpreadBuilder<byte> Input, out Result_C<T> Output)
        {
            if (Input[0] != REPORT_VERSION)
                Output = None<T>();
            else
                Output = Input.Count < 3 ? Incomplete<T>() : Skip<T>(3);
        }

        /// <summary>A system reset (0xFF) is taken off without a token.</summary>
        public static void PickResetMessage<T, TAdaptive>(SpreadBuilder<byte> Input, out Result_C<T> Output)
        {
            Output = Input[0] == SYSTEM_RESET ? Skip<T>(1) : None<T>();
        }

        public static void EncodeReset(SpreadBuilder<byte> Input, out SpreadBuilder<byte> Output)
        {
            Input.Add(SYSTEM_RESET);
            Output = Input;
        }

        /// <summary>Set pin mode (0xF4, pin, mode) for each pin.</summary>
        public static void EncodePinMode<T>(SpreadBuilder<byte> Input, T Pins, out SpreadBuilder<byte> Output) where T : IEnumerable<PinInfo_R>
        {
            foreach (var pin in Pins ?? Enumerable.Empty<PinInfo_R>())
            {
                Input.Add(SET_PIN_MODE);
                Input.Add(pin.Pin_Index);
                Input.Add(pin.Mode);
            }
            Output = Input;
        }

        /// <summary>
        /// Report analog (0xC0 | channel, on/off) for the pins in analog mode that have a channel;
        /// report digital (0xD0 | port, on/off) for each port, on when one of its other pins reports.
        /// </summary>
        public static void EncodePinReporting<T>(SpreadBuilder<byte> Input, T Pins, ImmutableDictionary<byte, byte> Analog_Pin_Mapping, out SpreadBuilder<byte> Output) where T : IEnumerable<PinInfo_R>
        {
            var mapping = Analog_Pin_Mapping ?? ImmutableDictionary<byte, byte>.Empty;
            var ports = new SortedDictionary<int, bool>();
            foreach (var pin in Pins ?? Enumerable.Empty<PinInfo_R>())
            {
                if (pin.Mode == ANALOG && mapping.TryGetValue(pin.Pin_Index, out var channel))
                {
                    Input.Add((byte)(REPORT_ANALOG | (channel & 0x0F)));
                    Input.Add((byte)(pin.Report ? 1 : 0));
                }
                else
                {
                    var port = pin.Pin_Index / 8;
                    ports.TryGetValue(port, out var reports);
                    ports[port] = reports || pin.Report;
                }
            }
            foreach (var port in ports)
            {
                Input.Add((byte)(REPORT_DIGITAL | (port.Key & 0x0F)));
                Input.Add((byte)(port.Value ? 1 : 0));
            }
            Output = Input;
        }

        /// <summary>
        /// Digital I/O message per port of the board (pin count / 8 ports): a bit for each output
        /// pin whose value is not 0.
        /// </summary>
        public static void EncodeDigitalPinValue(SpreadBuilder<byte> Input, Spread<PinInfo_R> Pins, float Pin_Count, out SpreadBuilder<byte> Output)
        {
            var portCount = (int)System.Math.Ceiling(Pin_Count / 8);
            var masks = new int[System.Math.Max(0, portCount)];
            foreach (var pin in Pins ?? Spread<PinInfo_R>.Empty)
                if (pin.Mode == OUTPUT && pin.Value != 0 && pin.Pin_Index / 8 < masks.Length)
                    masks[pin.Pin_Index / 8] |= 1 << (pin.Pin_Index % 8);
            for (int port = 0; port < masks.Length; port++)
            {
                Utils7bit.Get7bitBytesFromValue(masks[port], out var lsb, out var msb);
                Input.Add((byte)(DIGITAL_MESSAGE | (port & 0x0F)));
                Input.Add(lsb);
                Input.Add(msb);
            }
            Output = Input;
        }

        /// <summary>
        /// The value of each PWM or servo pin: analog I/O message for pins 0..15, extended analog
        /// sysex for higher pins.
        /// </summary>
        public static void EncodeAnalogPinValue(SpreadBuilder<byte> Input, Spread<PinInfo_R> Pins, out SpreadBuilder<byte> Output)
        {
            foreach (var pin in Pins ?? Spread<PinInfo_R>.Empty)
            {
                if (pin.Mode != PWM && pin.Mode != SERVO)
                    continue;
                Utils7bit.Get7bitBytesFromValue(pin.Value, out var lsb, out var msb);
                if (pin.Pin_Index < 16)
                {
                    Input.Add((byte)(ANALOG_MESSAGE | pin.Pin_Index));
                    Input.Add(lsb);
                    Input.Add(msb);
                }
                else
                {
                    Constants._Operations_.SYSEXSTART(out var start);
                    Constants._Operations_.SYSEXEND(out var end);
                    Input.Add(start);
                    Input.Add(EXTENDED_ANALOG);
                    Input.Add(pin.Pin_Index);
                    Input.Add(lsb);
                    Input.Add(msb);
                    Input.Add(end);
                }
            }
            Output = Input;
        }

        /// <summary>
        /// The two address/mode bytes of an I2C request: address bits 0-6; then bit 6 restart, bit 5
        /// 10-bit address mode (Address Mode not 0), bits 3-4 the read/write mode, bits 0-2 the
        /// upper address bits.
        /// </summary>
        public static void EncodeAddressAndMode(SpreadBuilder<byte> Input, byte Address, byte Address_Mode, byte Mode, bool Auto_Restart_Transmission, out SpreadBuilder<byte> Output)
        {
            Input.Add((byte)(Address & 0x7F));
            Input.Add((byte)((Auto_Restart_Transmission ? 0x40 : 0) | (Address_Mode != 0 ? 0x20 : 0) | (Mode & 0x18) | ((Address >> 7) & 0x07)));
            Output = Input;
        }

        /// <summary>The register as two 7-bit bytes; auto-increment sets its highest bit (0x80).</summary>
        public static void EncodeRegister(SpreadBuilder<byte> Input, int Register, bool Auto_Increment, out SpreadBuilder<byte> Output)
        {
            Utils7bit.Get7bitBytesFromValue(Auto_Increment ? Register | 0x80 : Register, out var lsb, out var msb);
            Input.Add(lsb);
            Input.Add(msb);
            Output = Input;
        }

        /// <summary>Each byte as two 7-bit bytes.</summary>
        public static void EncodeValues(SpreadBuilder<byte> Input, Spread<byte> Values, out SpreadBuilder<byte> Output)
        {
            foreach (var value in Values ?? Spread<byte>.Empty)
            {
                Utils7bit.Get7bitBytesFromValue(value, out var lsb, out var msb);
                Input.Add(lsb);
                Input.Add(msb);
            }
            Output = Input;
        }

        public static void EncodeNumberOfBytesToRead(SpreadBuilder<byte> Input, int Number_Of_Bytes, out SpreadBuilder<byte> Output)
        {
            Utils7bit.Get7bitBytesFromValue(Number_Of_Bytes, out var lsb, out var msb);
            Input.Add(lsb);
            Input.Add(msb);
            Output = Input;
        }

        /// <summary>Read mode 0 read once, 1 read continuously, 2 stop reading, as I2C mode bits.</summary>
        public static void ModeEnumToConstant(int Read_Mode, out byte Output)
        {
            Constants._Operations_.I2CMODESTOPREADING(out var stop);
            Output = Read_Mode == 1 ? Constants._Operations_.I2CMODEREADCONTINUOUSLY : Read_Mode == 2 ? stop : Constants._Operations_.I2CMODEREADONCE;
        }
    }
}
