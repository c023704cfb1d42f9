using System;
using VL.Lib.Collections;

namespace _VL_IO_Firmata_.IO.Firmata
{
    /// <summary>
    /// The state of the board's pins as the device last received them, with the settings the
    /// device sends for them.
    /// </summary>
    [Serializable]
    [VL.Core.CompilerServices.NameAttribute("Firmata")]
    public sealed class Firmata_C
    {
        public readonly Spread<PinInfo_R> Pins;
        public readonly Spread<PinSettings_R> Pin_Settings;

        internal Firmata_C(Spread<PinInfo_R> pins, Spread<PinSettings_R> pinSettings)
        {
            Pins = pins ?? Spread<PinInfo_R>.Empty;
            Pin_Settings = pinSettings ?? Spread<PinSettings_R>.Empty;
        }

        public static Firmata_C CreateDefault() => new Firmata_C(Spread<PinInfo_R>.Empty, Spread<PinSettings_R>.Empty);
    }
}
