/*
 * Update only stores the inputs and the gain on one MonoSignal kept for the node's lifetime and
 * gives out that same object. Readers holding it therefore mix with the newest setting on their
 * next read.
 */
using System;
using System.Collections.Generic;
using VL.Audio;
using VL.Core;

namespace _VL_Audio_.Audio.Utils
{
    /// <summary>Mixes several signals into one: the sum of the inputs times the gain.</summary>
    public sealed class ToMono_P : IDisposable
    {
        readonly MonoSignal output = new MonoSignal();

        public static ToMono_P Create(NodeContext Node_Context) => new ToMono_P();

        public static ToMono_P CreateDefault() => new ToMono_P();

        public ToMono_P Update(IReadOnlyList<AudioSignal> Input, float Gain, out AudioSignal Output)
        {
            output.Inputs = Input ?? new AudioSignal[0];
            output.Gain = Gain;
            Output = output;
            return this;
        }

        public void Dispose()
        {
        }

        sealed class MonoSignal : AudioSignal
        {
            float[] buffer = new float[0];

            public IReadOnlyList<AudioSignal> Inputs = new AudioSignal[0];
            public float Gain = 1f;

            protected override void FillBuffer(float[] target, int offset, int count)
            {
                // The target is cleared first because each input is added onto it; with no inputs
                // the result is silence.
                Array.Clear(target, offset, count);
                if (buffer.Length < count)
                    buffer = new float[count];
                // Each input is read into the shared scratch buffer and then added with the gain
                // applied: inputs of 0.5 and 0.25 with gain 2 give 1.5.
                foreach (var input in Inputs)
                {
                    if (input is null)
                        continue;
                    input.Read(buffer, 0, count);
                    for (int i = 0; i < count; i++)
                        target[offset + i] += buffer[i] * Gain;
                }
            }
        }
    }
}
