/*
 * Encodes pin modes, analog reporting, pin values and board queries for a 20-pin board over two
 * frames, checks the Firmata bytes, then decodes the same bytes back into pin values and sysex
 * messages. A second test checks that the sysex command encoder sends a frame only when its
 * parameters change. ContainsRun finds a sequence of bytes anywhere in the output, so the checks
 * don't depend on message order.
 */
using System.Collections.Generic;
using System.Linq;
using _VL_IO_Firmata_.IO.Firmata;
using VL.Lib.Collections;
using Xunit;

namespace Firmata.Tests
{
    public class EncodeDecodeTests
    {
        /// <summary>
        /// Firmata pin-mode numbers; mode 0, used for every other pin, is digital input.
        /// </summary>
        const byte OUTPUT = 1, ANALOG = 2, PWM = 3;

        /// <summary>A board of 20 pins whose pins 14 and 15 are the analog inputs 0 and 1.</summary>
        static FirmataConfig_R Board(FirmataHost host) => FirmataConfig_R.Create(host.Node("Config")).Join(new byte[] { 14, 15 }, new byte[] { 0, 1 }, 20);

        /// <summary>
        /// Pin 13 becomes output, pin 14 analog and pin 3 PWM; the last argument is true only for
        /// pin 14, whose analog reporting is checked below.
        /// </summary>
        static Spread<PinSettings_R> Settings(FirmataHost host) => Enumerable.Range(0, 20)
            .Select(i => PinSettings_R.Create(host.Node("Setting"), i, i == 13 ? OUTPUT : i == 14 ? ANALOG : i == 3 ? PWM : (byte)0, i == 14))
            .ToSpread();

        [Fact]
        public void PinValuesAndQueriesAreEncodedAndDecodedBack()
        {
            using (var host = new FirmataHost())
            using (host.MakeCurrent())
            {
                var config = Board(host);
                var settings = Settings(host);
                var values = new[] { PinValueIn_R.Create(host.Node("Value"), 13, 1, 0, true), PinValueIn_R.Create(host.Node("Value"), 3, 200, 0, true) };
                var encoder = Encoder_P.Create(host.Node("Encoder"));
                // Both frames' bytes go into one list, so the decoder reads them as one stream.
                var sent = new List<byte>();
                // Frame 1 resets the board (new pin count), frame 2 sends modes, reporting and values.
                for (int frame = 0; frame < 2; frame++)
                {
                    // The returned encoder is kept, so the second frame builds on the first
                    // frame's state; 50 gives a 20 ms sampling interval and 19 the I2C delay.
                    encoder = encoder.Update(values, config, 50f, 19, Enumerable.Empty<byte>(), false, settings, false, out var data, out _, out var onChange);
                    Assert.True(onChange);
                    sent.AddRange(data);
                }

                Assert.Equal(0xFF, sent[0]);                                         // system reset first
                // 0xF4 is set-pin-mode, followed by the pin and the mode.
                Assert.True(ContainsRun(sent, 0xF4, 13, OUTPUT));       // pin 13 set to output
                // 0xC0 ORed with analog channel 0 is report-analog, and 1 switches it on.
                Assert.True(ContainsRun(sent, 0xC0, 1));                // analog input 0 (pin 14) reports
                // Port 1 holds pins 8 to 15, so pin 13 is bit 5: 0x20 in the low 7 bits, 0 in the
                // high bits.
                Assert.True(ContainsRun(sent, 0x91, 0x20, 0x00));       // port 1: pin 13 high
                // 200 is split into 7-bit halves: 200 & 0x7F = 72 and 200 >> 7 = 1.
                Assert.True(ContainsRun(sent, 0xE3, 200 & 0x7F, 200 >> 7));  // PWM pin 3 = 200, 7-bit

                var decoder = Decoder_P.Create(host.Node("Decoder"));
                decoder.Update(sent, config, false, out var sysex, out var pins);

                // Only pin 13 decodes to 1; every other pin reads 0, PWM pin 3 included even
                // though 200 was sent.
                Assert.Equal(1, pins.Single(p => p.Pin_Index == 13).Value);
                Assert.All(pins.Where(p => p.Pin_Index != 13), p => Assert.Equal(0, p.Value));
                // I2C delay 19 and sampling interval 1000/50 = 20 ms as 7-bit values, then the three queries.
                Assert.Equal(new[] { new byte[] { 0x78, 19, 0 }, new byte[] { 0x7A, 20, 0 }, new byte[] { 0x79 }, new byte[] { 0x6B }, new byte[] { 0x69 } },
                    sysex.Select(m => m.ToArray()).ToArray());
            }
        }

        [Fact]
        public void SysexCommandIsNotSentAgainForTheSameParameters()
        {
            using (var host = new FirmataHost())
            using (host.MakeCurrent())
            {
                var encoder = _VL_IO_Firmata_.IO.Firmata.Sysex.SysexCommandEncoder_P.Create(host.Node("Sysex"));
                encoder = encoder.Update(0x01, new[] { 1, 2 }, out var first);
                // Each int goes out as two 7-bit bytes, low then high, between 0xF0 and 0xF7.
                Assert.Equal(new byte[] { 0xF0, 0x01, 1, 0, 2, 0, 0xF7 }, first.ToArray());
                // Both parameters change: one frame; the same parameters again: none.
                encoder = encoder.Update(0x01, new[] { 3, 4 }, out var changed);
                Assert.Equal(new byte[] { 0xF0, 0x01, 3, 0, 4, 0, 0xF7 }, changed.ToArray());
                // The encoder remembers the last parameters, so repeating them gives an empty
                // result.
                encoder.Update(0x01, new[] { 3, 4 }, out var again);
                Assert.Empty(again);
            }
        }

        /// <summary>Whether the bytes hold the run of bytes.</summary>
        static bool ContainsRun(List<byte> bytes, params int[] run)
            => Enumerable.Range(0, System.Math.Max(0, bytes.Count - run.Length + 1)).Any(i => run.Select((b, j) => bytes[i + j] == b).All(x => x));
    }
}
