using System;
using VL.Audio;
using VL.Core;
using VL.Lib.Collections;

namespace _VL_Audio_.Audio.Source
{
    /// <summary>
    /// The sound card's input channels as signals. The device stand-in has no input channels, so the
    /// spread is empty.
    /// </summary>
    public sealed class AudioIn_P : IDisposable
    {
        public static AudioIn_P Create(NodeContext Node_Context) => new AudioIn_P();

        public static AudioIn_P CreateDefault() => new AudioIn_P();

        public AudioIn_P Update(out Spread<AudioSignal> Output)
        {
            Output = Spread<AudioSignal>.Empty;
            return this;
        }

        public void Dispose()
        {
        }
    }
}
