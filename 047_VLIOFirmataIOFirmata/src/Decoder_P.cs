/*
 * Turns an incoming Firmata byte stream into sysex messages and a spread of pin states. Each
 * Update checks the config, feeds the bytes and pin mapping to a parser, and passes the resulting
 * pin messages to a pin manager that keeps the pin list across calls. Both helpers are created on
 * the first call with a valid config.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using VL.Core;
using VL.Core.Import;
using VL.Lib.Collections;

namespace _VL_IO_Firmata_.IO.Firmata
{
    [VL.Core.CompilerServices.Name("Decoder")]
    public sealed class Decoder_P : IDisposable
    {
        NodeContext Context;
        Parser_P Parser;
        DecoderPinManager_R PinManager;
        bool HasPinCount;
        /// <summary>
        /// Together with HasPinCount, remembers the last pin count so default pins are rebuilt only
        /// when it changes.
        /// </summary>
        int LastPinCount;

        public static Decoder_P Create([Pin(Name = "Node Context")] NodeContext nodeContext)
        {
            return new Decoder_P() { Context = nodeContext };
        }

        public static Decoder_P CreateDefault()
        {
            return new Decoder_P() { Context = NodeContext.CurrentRoot };
        }

        public Decoder_P Update(
            [Pin(Name = "Data")] IEnumerable<byte> DataIn,
            [Pin(Name = "Firmata Config")] FirmataConfig_R ConfigIn,
            [Pin(Name = "Reset")] bool Reset,
            [Pin(Name = "Sysex Messages")] out IEnumerable<Spread<byte>> SysexMessages,
            [Pin(Name = "Pins")] out Spread<PinInfo_R> Pins)
        {
            ConfigIn.IsValid(out var isValid);
            if (isValid)
            {
                // Both helpers are created lazily, so they stay null until a valid config arrives.
                if (Parser == null)
                {
                    Parser = Parser_P.Create(Context);
                    PinManager = DecoderPinManager_R.Create(Context);
                }

                ConfigIn.Split(out ImmutableDictionary<byte, byte> pinMapping, out int pinCount);
                Parser = Parser.Update(DataIn, Reset, pinMapping, out var sysexMessages, out var pinMessages);

                // The first valid call always counts as a change. For example, pin counts 20, 20,
                // 22 rebuild the pins on the first and third calls.
                var pinCountChanged = !HasPinCount || pinCount != LastPinCount;
                HasPinCount = true;
                LastPinCount = pinCount;

                // Rebuilding comes before Step, so this call's pin messages apply to the fresh
                // default pins.
                if (pinCountChanged || Reset)
                    PinManager = PinManager.CreateDefaultPins(pinCount);

                PinManager = PinManager.Step<IEnumerable<PinInfo_R>>(pinMessages, out Pins);
                SysexMessages = sysexMessages;
            }
            else
            {
                // An invalid config gives empty outputs but leaves the parser, pin manager and
                // last pin count unchanged.
                Pins = Spread<PinInfo_R>.Empty;
                SysexMessages = Spread<Spread<byte>>.Empty;
            }
            return this;
        }

        public Decoder_P GetPins()
        {
            return this;
        }

        public Decoder_P GetSysexMessages()
        {
            return this;
        }

        public Decoder_P GetDebug()
        {
            return this;
        }

        #region Dispose

        void Dispose(bool disposing)
        {
            // The null-conditional casts cover helpers that were never created.
            if (disposing)
            {
                (PinManager as IDisposable)?.Dispose();
                (Parser as IDisposable)?.Dispose();
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
