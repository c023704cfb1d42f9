/*
 * Feeds Firmata bytes to a decoder in chunks and checks three things: a message is decoded only
 * once its last byte arrives, pin values carry over between Update calls, and with the default
 * config nothing is decoded at all.
 */
using System.Linq;
using _VL_IO_Firmata_.IO.Firmata;
using Xunit;

namespace Firmata.Tests
{
    public class DecoderTests
    {
        [Fact]
        public void MessagesSplitOverChunksAreDecodedOnceComplete()
        {
            using (var host = new FirmataHost())
            using (host.MakeCurrent())
            {
                // Pins 14 and 15 are joined with analog inputs 0 and 1, so the analog message for
                // input 0 lands on pin 14.
                var config = FirmataConfig_R.Create(host.Node("Config")).Join(new byte[] { 14, 15 }, new byte[] { 0, 1 }, 20);
                var decoder = Decoder_P.Create(host.Node("Decoder"));

                // Analog input 0 (pin 14) reads 0x10 | 7 << 7; its last byte and a string sysex come later.
                decoder.Update(new byte[] { 0xE0, 0x10 }, config, false, out var sysex, out var pins);
                Assert.Empty(sysex);
                Assert.Equal(0, pins.Single(p => p.Pin_Index == 14).Value);

                // The 0x07 completes the analog message: 0x10 | 0x07 << 7 = 16 + 896 = 912, while
                // the sysex start stays pending.
                decoder.Update(new byte[] { 0x07, 0xF0, 0x71, 0x41 }, config, false, out sysex, out pins);
                Assert.Empty(sysex);
                Assert.Equal(912, pins.Single(p => p.Pin_Index == 14).Value);

                // The sysex ends; the protocol version and a stray data byte are passed over; port 0 reports pin 0 high.
                decoder.Update(new byte[] { 0x42, 0xF7, 0xF9, 2, 5, 0x55, 0x90, 0x01, 0x00 }, config, false, out sysex, out pins);
                // The sysex comes out without its 0xF0 and 0xF7 framing, with its bytes gathered
                // from both chunks.
                Assert.Equal(new byte[] { 0x71, 0x41, 0x42 }, sysex.Single().ToArray());
                Assert.Equal(1, pins.Single(p => p.Pin_Index == 0).Value);
                // No new analog message came, so pin 14 keeps 912.
                Assert.Equal(912, pins.Single(p => p.Pin_Index == 14).Value);
            }
        }

        [Fact]
        public void NothingIsDecodedWithoutAValidConfig()
        {
            using (var host = new FirmataHost())
            using (host.MakeCurrent())
            {
                var decoder = Decoder_P.Create(host.Node("Decoder"));
                // The input holds a full digital message and a sysex, yet the default config lets
                // neither through.
                decoder.Update(new byte[] { 0x90, 0x01, 0x00, 0xF0, 0x79, 0xF7 }, FirmataConfig_R.CreateDefault(), false, out var sysex, out var pins);
                Assert.Empty(sysex);
                Assert.Empty(pins);
            }
        }
    }
}
