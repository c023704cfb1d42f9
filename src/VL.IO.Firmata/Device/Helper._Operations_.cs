/*
 * Folds the board's sysex replies into a config. Each message is dispatched on its first (command)
 * byte: the firmware, capability and analog mapping replies each replace some of the config's
 * fields, and other commands are ignored. Later messages overwrite earlier ones, and both the
 * capability and the mapping reply write the pin count. If nothing changed, the input instance
 * itself is returned, so a reference comparison such as the one in the pin settings manager sees
 * no change.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Text;
using VL.Lib.Collections;

namespace _VL_IO_Firmata_.IO.Firmata.Helper
{
    public static class _Operations_
    {
        const byte ANALOG_MAPPING_RESPONSE = 0x6A;
        const byte CAPABILITY_RESPONSE = 0x6C;
        const byte REPORT_FIRMWARE = 0x79;
        const byte END_OF_PIN = 0x7F;

        static readonly string[] ModeNames = { "Input", "Output", "Analog", "PWM", "Servo", "Shift", "I2C", "OneWire", "Stepper", "Encoder", "Serial", "Pullup" };

        /// <summary>
        /// The config with the board's answers to the queries taken in (sysex messages without
        /// START/END): firmware report (name and version), capability response (pin count and the
        /// modes of each pin), analog mapping response (analog channel of each pin, 127 none).
        /// </summary>
        public static void FirmataConfigSetter<T>(FirmataConfig_R Input, T Sysex_Messages, out FirmataConfig_R Output) where T : IEnumerable<Spread<byte>>
        {
            // A null input starts from the default config, whose fields are also the baseline for
            // the change check at the end.
            var config = Input ?? FirmataConfig_R.CreateDefault();
            var mapping = config.Analog_Pin_Mapping;
            var pinCount = config.Pin_Count;
            var firmware = config.Firmware_Version;
            var capabilities = config.Capabilities;
            foreach (var message in (IEnumerable<Spread<byte>>)Sysex_Messages ?? Enumerable.Empty<Spread<byte>>())
            {
                if (message == null || message.Count == 0)
                    continue;
                switch (message[0])
                {
                    case REPORT_FIRMWARE when message.Count >= 3:
                        var name = new StringBuilder();
                        // Name characters start at byte 3 as 7-bit pairs, low byte first; for
                        // example 0x41, 0x00 gives 'A'. An odd trailing byte is skipped.
                        for (int i = 3; i + 1 < message.Count; i += 2)
                            name.Append((char)((message[i] & 0x7F) | ((message[i + 1] & 0x7F) << 7)));
                        // Trim drops the leading space when there is no name, so bytes 2 and 5
                        // alone give "2.5".
                        firmware = $"{name} {message[1]}.{message[2]}".Trim();
                        break;
                    case CAPABILITY_RESPONSE:
                        var lines = new List<string>();
                        var modes = new List<string>();
                        for (int i = 1; i < message.Count; i++)
                        {
                            if (message[i] == END_OF_PIN)
                            {
                                // The pin number is the count of lines closed so far.
                                lines.Add($"Pin {lines.Count}: {string.Join(", ", modes)}");
                                modes.Clear();
                            }
                            else if (i + 1 < message.Count)
                            {
                                var mode = message[i];
                                // The ++i consumes the resolution byte of the pair. Modes beyond
                                // the name table show their number.
                                modes.Add($"{(mode < ModeNames.Length ? ModeNames[mode] : mode.ToString())} ({message[++i]})");
                            }
                        }
                        // Modes after the last END_OF_PIN are dropped, and only closed pins are
                        // counted.
                        pinCount = lines.Count;
                        capabilities = string.Join("\n", lines);
                        break;
                    case ANALOG_MAPPING_RESPONSE:
                        var map = ImmutableDictionary<byte, byte>.Empty;
                        // Byte pin + 1 holds the channel of board pin pin; a value of 127 means
                        // the pin has no channel and gets no entry.
                        for (int pin = 0; pin + 1 < message.Count; pin++)
                            if (message[pin + 1] != END_OF_PIN)
                                map = map.SetItem((byte)pin, message[pin + 1]);
                        mapping = map;
                        // The pin count only grows here. For example, 20 bytes after the command
                        // give at least 20 pins.
                        pinCount = System.Math.Max(pinCount, message.Count - 1);
                        break;
                }
            }
            // The dictionary is compared by reference and the strings by value.
            Output = mapping == config.Analog_Pin_Mapping && pinCount == config.Pin_Count && firmware == config.Firmware_Version && capabilities == config.Capabilities
                ? config
                : new FirmataConfig_R(mapping, pinCount, firmware, capabilities);
        }
    }
}
