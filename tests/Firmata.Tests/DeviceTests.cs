using System;
using System.Linq;
using _VL_IO_Firmata_.IO.Firmata;
using VL.Lib.IO.Ports;
using Xunit;

namespace Firmata.Tests
{
    public class DeviceTests
    {
        /// <summary>
        /// A port that cannot be opened: the device reports it closed and the board not ready, and
        /// keeps running (a pseudo-terminal cannot stand in for a board here: Mono's serial port
        /// sets the DTR line on opening, which a pseudo-terminal refuses).
        /// </summary>
        [Fact]
        public void DeviceReportsAPortThatCannotBeOpened()
        {
            using (var host = new FirmataHost())
            using (host.MakeCurrent())
            {
                var device = FirmataDevice_MkutNWVOs0kOMipOoocsuZ.Create(host.Node("Device"));
                try
                {
                    for (int frame = 0; frame < 5; frame++)
                    {
                        device = device.Update(Enumerable.Empty<PinValueIn_R>(), Enumerable.Empty<byte>(), FirmataConfig_R.CreateDefault(), 19, 40,
                            new ComPort("/dev/ttyFirmataMissing"), frame == 2, false, true,
                            out var pinStates, out var sysex, out var firmware, out _, out _, out var portOpen, out _, out var ready);
                        Assert.False(portOpen);
                        Assert.False(ready);
                        Assert.Equal("", firmware);
                        Assert.Empty(pinStates.Pins);
                        Assert.Empty(sysex);
                    }
                }
                finally
                {
                    ((IDisposable)device).Dispose();
                }
            }
        }
    }
}
