using System.Linq;
using _VL_IO_Firmata_.IO.Firmata;
using _VL_IO_Firmata_.IO.Firmata.Sysex;
using VL.Lib.Collections;
using Xunit;

namespace Firmata.Tests
{
    public class ConfigTests
    {
        [Fact]
        public void BoardAnswersMakeTheConfigAndThePinSettings()
        {
            using (var host = new FirmataHost())
            using (host.MakeCurrent())
            {
                // The board's answers to the device's queries, as they arrive on the port (split in two chunks).
                var answers = new byte[]
                {
                    0xF0, 0x79, 2, 5, (byte)'T', 0, (byte)'e', 0, 0xF7,                                        // firmware "Te" 2.5
                    0xF0, 0x6C, 0, 1, 1, 1, 0x7F, 0, 1, 1, 1, 0x7F, 0, 1, 3, 8, 0x7F, 0, 1, 2, 10, 0x7F, 0xF7,  // 4 pins (mode, resolution), pin 2 PWM, pin 3 analog
                    0xF0, 0x6A, 0x7F, 0x7F, 0x7F, 0, 0xF7,                                                   // pin 3 is analog input 0
                };
                var parser = SysexParser_P.Create(host.Node("Parser"));
                var config = FirmataConfig_R.CreateDefault();
                foreach (var chunk in new[] { answers.Take(20).ToArray(), answers.Skip(20).ToArray() })
                {
                    parser = parser.Update(chunk, false, out var messages);
                    _VL_IO_Firmata_.IO.Firmata.Helper._Operations_.FirmataConfigSetter(config, messages, out config);
                }

                config.IsValid(out var isValid);
                config.Split(out var mapping, out var pinCount);
                config.GetFirmwareVersion(out var firmware);
                config.GetCapabilities(out var capabilities);
                Assert.True(isValid);
                Assert.Equal(4, pinCount);
                Assert.Equal(0, mapping[3]);
                Assert.Single(mapping);
                Assert.Equal("Te 2.5", firmware);
                Assert.Equal("Pin 2: Input (1), PWM (8)", capabilities.Split('\n')[2]);

                // The device's pin settings for this board: pin 3 a reporting analog input, the others reporting digital inputs.
                PinSettingsManager_C.Create(host.Node("Settings")).Update(Spread<PinInfo_R>.Empty, config, out var pinStates, out var settings);
                Assert.Equal(new[] { "0 0 True", "1 0 True", "2 0 True", "3 2 True" }, settings.Select(s => { s.Split(out var pin, out var mode, out var report); return $"{pin} {mode} {report}"; }).ToArray());
            }
        }
    }
}
