using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using VL.Lib.Collections;

namespace _VL_IO_ArtNet_.IO.ArtNet
{
    /// <summary>
    /// Art-Net packets (protocol version 14): the common header (ID, little-endian OpCode, protocol
    /// version) and the ArtDmx body (sequence, physical, 15-bit port address, big-endian length,
    /// channel data).
    /// </summary>
    public static class _Operations_
    {
        const int ProtocolVersion = 14;
        const int HeaderLength = 12;
        const int DmxHeaderLength = 18;

        /// <summary>
        /// The ID ("Art-Net", or the operator's own ID when one is given, NUL-terminated and padded
        /// to 8 bytes), the OpCode given as hex text of its high byte ("50" for OpDmx 0x5000) and
        /// the protocol version.
        /// </summary>
        public static void ArtCommonHeader(string OpCode, string Operator, out Spread<byte> Header)
        {
            var builder = new SpreadBuilder<byte>(HeaderLength);
            builder.AddRange(Id(Operator));
            builder.Add(0);
            builder.Add(OpCodeHighByte(OpCode));
            builder.Add(0);
            builder.Add(ProtocolVersion);
            Header = builder.ToSpread();
        }

        /// <summary>
        /// Appends the ArtDmx body to the header in the builder: the values (0 to 1) become channel
        /// bytes (0 to 255), at most 512 and an even count of at least 2.
        /// </summary>
        public static void ArtDMXEncode(SpreadBuilder<byte> Input, IEnumerable<float> Value, int Universe, out SpreadBuilder<byte> Output)
        {
            var channels = (Value ?? Enumerable.Empty<float>()).Take(512)
                .Select(v => (byte)Math.Round(Math.Min(Math.Max(v, 0f), 1f) * 255f))
                .ToList();
            while (channels.Count < 2 || channels.Count % 2 != 0)
                channels.Add(0);
            Input.Add(0); // sequence: off
            Input.Add(0); // physical
            Input.Add((byte)(Universe & 0xFF)); // SubUni: sub-net and universe
            Input.Add((byte)((Universe >> 8) & 0x7F)); // Net
            Input.Add((byte)(channels.Count >> 8));
            Input.Add((byte)(channels.Count & 0xFF));
            Input.AddRange(channels);
            Output = Input;
        }

        /// <summary>Whether the packet carries the ID and the OpCode (given as for ArtCommonHeader).</summary>
        public static void IsOpcode<T>(T PacketBuffer, string Opcode, string Operator, out bool Result) where T : IEnumerable<byte>
        {
            var packet = PacketBuffer as IReadOnlyList<byte> ?? PacketBuffer?.ToArray() ?? Array.Empty<byte>();
            var id = Id(Operator);
            Result = packet.Count >= HeaderLength
                && id.Select((b, i) => packet[i] == b).All(x => x)
                && packet[8] == 0 && packet[9] == OpCodeHighByte(Opcode);
        }

        /// <summary>The channels of an ArtDmx packet, its 15-bit port address and the channel count.</summary>
        public static void ArtDMXDecode_Byte(Spread<byte> PacketBuffer, out Spread<byte> Channels, out int Universe, out int Number_Of_Values)
        {
            if (PacketBuffer is null || PacketBuffer.Count < DmxHeaderLength)
            {
                Channels = Spread<byte>.Empty;
                Universe = 0;
                Number_Of_Values = 0;
                return;
            }
            Universe = PacketBuffer[14] | ((PacketBuffer[15] & 0x7F) << 8);
            Number_Of_Values = Math.Min((PacketBuffer[16] << 8) | PacketBuffer[17], PacketBuffer.Count - DmxHeaderLength);
            Channels = PacketBuffer.Skip(DmxHeaderLength).Take(Number_Of_Values).ToSpread();
        }

        static byte[] Id(string Operator)
        {
            var id = new byte[8];
            Encoding.ASCII.GetBytes(string.IsNullOrEmpty(Operator) ? "Art-Net" : Operator, 0, Math.Min(7, string.IsNullOrEmpty(Operator) ? 7 : Operator.Length), id, 0);
            return id;
        }

        static byte OpCodeHighByte(string OpCode) => byte.Parse(OpCode ?? "0", NumberStyles.HexNumber, CultureInfo.InvariantCulture);
    }
}
