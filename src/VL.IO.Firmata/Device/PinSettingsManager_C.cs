using System;
using System.Linq;
using VL.Core;
using VL.Lib.Collections;

namespace _VL_IO_Firmata_.IO.Firmata
{
    /// <summary>
    /// The pin settings of the board the config describes: the pins of the analog pin mapping as
    /// reporting analog inputs, the others as reporting digital inputs (made anew when the config
    /// changes); with the received pins they make the pin states.
    /// </summary>
    [Serializable]
    [VL.Core.CompilerServices.NameAttribute("PinSettingsManager")]
    public sealed class PinSettingsManager_C : IDisposable
    {
        const byte INPUT = 0x00;
        const byte ANALOG = 0x02;

        FirmataConfig_R config;
        Spread<PinSettings_R> settings = Spread<PinSettings_R>.Empty;

        public static PinSettingsManager_C Create(NodeContext Node_Context) => new PinSettingsManager_C();

        public static PinSettingsManager_C CreateDefault() => new PinSettingsManager_C();

        public PinSettingsManager_C Update(Spread<PinInfo_R> Pins, FirmataConfig_R Firmata_Config, out Firmata_C Pin_States, out Spread<PinSettings_R> Pin_Settings)
        {
            if (Firmata_Config != config)
            {
                config = Firmata_Config;
                config.Split(out var mapping, out var pinCount);
                settings = Enumerable.Range(0, Math.Max(0, pinCount))
                    .Select(pin => PinSettings_R.Create(NodeContext.Default, pin, mapping.ContainsKey((byte)pin) ? ANALOG : INPUT, true))
                    .ToSpread();
            }
            Pin_States = new Firmata_C(Pins, settings);
            Pin_Settings = settings;
            return this;
        }

        public void Dispose()
        {
        }
    }
}
