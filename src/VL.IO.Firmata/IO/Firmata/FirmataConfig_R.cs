using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using VL.Core;

namespace _VL_IO_Firmata_.IO.Firmata
{
    /// <summary>
    /// What the board has: its pin count and which board pins are analog inputs (board pin index
    /// to analog channel). Valid once it knows pins.
    /// </summary>
    [Serializable]
    [VL.Core.CompilerServices.NameAttribute("FirmataConfig")]
    public sealed class FirmataConfig_R
    {
        public readonly ImmutableDictionary<byte, byte> Analog_Pin_Mapping;
        public readonly int Pin_Count;
        public readonly string Firmware_Version;
        public readonly string Capabilities;

        internal FirmataConfig_R(ImmutableDictionary<byte, byte> analogPinMapping, int pinCount, string firmwareVersion, string capabilities)
        {
            Analog_Pin_Mapping = analogPinMapping;
            Pin_Count = pinCount;
            Firmware_Version = firmwareVersion;
            Capabilities = capabilities;
        }

        static readonly FirmataConfig_R __DEFAULT__ = new FirmataConfig_R(ImmutableDictionary<byte, byte>.Empty, 0, "", "");

        public static FirmataConfig_R CreateDefault() => __DEFAULT__;

        public static FirmataConfig_R Create(NodeContext Node_Context) => __DEFAULT__;

        /// <summary>The config with the board pins paired with their analog channels, and the pin count.</summary>
        public FirmataConfig_R Join(IEnumerable<byte> Board_Pin_Index, IEnumerable<byte> Analog_Pin_Index, int Pin_Count)
        {
            var mapping = (Board_Pin_Index ?? Enumerable.Empty<byte>()).Zip(Analog_Pin_Index ?? Enumerable.Empty<byte>(), (pin, channel) => (pin, channel))
                .Aggregate(ImmutableDictionary<byte, byte>.Empty, (map, p) => map.SetItem(p.pin, p.channel));
            return new FirmataConfig_R(mapping, Pin_Count, Firmware_Version, Capabilities);
        }

        public void Split(out ImmutableDictionary<byte, byte> Analog_Pin_Mapping, out int Pin_Count)
        {
            Analog_Pin_Mapping = this.Analog_Pin_Mapping;
            Pin_Count = this.Pin_Count;
        }

        public void IsValid(out bool Is_Valid) => Is_Valid = Pin_Count > 0;

        /// <summary>The firmware the board reported (name and version), empty before.</summary>
        public void GetFirmwareVersion(out string Firmware_Version) => Firmware_Version = this.Firmware_Version;

        /// <summary>The modes (and resolutions) the board reported for each pin, empty before.</summary>
        public void GetCapabilities(out string Capabilities) => Capabilities = this.Capabilities;
    }
}
