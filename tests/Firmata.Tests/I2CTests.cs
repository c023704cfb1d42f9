using System.Linq;
using _VL_IO_Firmata_.IO.Firmata.I2C;
using VL.Lib.Collections;
using Xunit;

namespace Firmata.Tests
{
    public class I2CTests
    {
        [Fact]
        public void ReadRequestIsSentOnceAndTheReplyOfItsAddressIsDecoded()
        {
            using (var host = new FirmataHost())
            using (host.MakeCurrent())
            {
                var encoder = I2CReadEncoder_P.Create(host.Node("Read"));
                // Address 0x48, register 0x10, 2 bytes, 7-bit addressing, read once; Do Read held for two frames.
                encoder = encoder.Update(0x48, 0x10, 2, 0, 0, false, false, true, out var request);
                Assert.Equal(new byte[] { 0xF0, 0x76, 0x48, 0x08, 0x10, 0x00, 0x02, 0x00, 0xF7 }, request.ToArray());
                encoder.Update(0x48, 0x10, 2, 0, 0, false, false, true, out request);
                Assert.Empty(request);

                // The board's replies (sysex without START/END): one from 0x48 with 0xAB 0x01, one from another address.
                var replies = new[]
                {
                    new byte[] { 0x77, 0x48, 0x00, 0x10, 0x00, 0x2B, 0x01, 0x01, 0x00 }.ToSpread(),
                    new byte[] { 0x77, 0x49, 0x00, 0x10, 0x00, 0x2B, 0x01 }.ToSpread(),
                };
                _Operations_.I2CDecoder(replies, 0x48, out var registers, out var data, out var debug);
                Assert.Equal(new[] { 0x10, 0 }, registers.ToArray());
                Assert.Equal(new byte[] { 0xAB, 0x01 }, data[0].ToArray());
                Assert.Empty(data[1]);
                Assert.Equal(new[] { "", "Address does not match" }, debug.ToArray());
            }
        }

        [Fact]
        public void WriteToRegisterZeroSendsTheRegister()
        {
            using (var host = new FirmataHost())
            using (host.MakeCurrent())
            {
                var encoder = I2CWriteEncoder_P.Create(host.Node("Write"));
                // Value 5 to register 0 of address 0x48, 7-bit addressing; the register goes out with auto-increment (0x80).
                encoder.Update(new byte[] { 5 }.ToSpread(), 0x48, 0, 0, false, true, out var request);
                Assert.Equal(new byte[] { 0xF0, 0x76, 0x48, 0x00, 0x00, 0x01, 0x05, 0x00, 0xF7 }, request.ToArray());
            }
        }
    }
}
