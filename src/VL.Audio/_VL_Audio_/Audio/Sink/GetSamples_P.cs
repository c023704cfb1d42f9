/*
 * Gives the engine a sink on the first update that has a signal. Each Pull reads one block of the
 * signal and stores a copy as latest, and the next Update turns the tail of that copy into Samples
 * and clears it.
 */
using System;
using System.Collections.Generic;
using VL.Audio;
using VL.Core;

namespace _VL_Audio_.Audio.Sink
{
    /// <summary>
    /// Taps a signal: the engine pulls the signal each buffer and the node keeps its latest samples,
    /// at most the requested count; Samples gets a new list each update that saw new samples.
    /// </summary>
    public sealed class GetSamples_P : IDisposable
    {
        readonly object gate = new object();
        readonly AudioEngine engine;
        IDisposable sink;
        AudioSignal input;
        float[] buffer = new float[0];
        /// <summary>
        /// This is null while no block has arrived since the last Update, and then Samples keeps
        /// its previous value.
        /// </summary>
        float[] latest;

        GetSamples_P(AudioEngine engine)
        {
            this.engine = engine;
        }

        public static GetSamples_P Create(NodeContext Node_Context) => new GetSamples_P(GlobalEngine.Instance.Engine);

        public static GetSamples_P CreateDefault() => new GetSamples_P(GlobalEngine.Instance.Engine);

        public GetSamples_P Update(AudioSignal Input, int Count, ref IReadOnlyList<float> Samples)
        {
            lock (gate)
            {
                if (sink is null && Input is not null)
                    sink = engine.AddSink(Pull);
                input = Input;
                if (latest != null)
                {
                    // Count 1000 with a 512-frame block gives the last 512 samples; a negative
                    // Count gives an empty list.
                    var count = Math.Min(Math.Max(Count, 0), latest.Length);
                    var result = new float[count];
                    Array.Copy(latest, latest.Length - count, result, 0, count);
                    Samples = result;
                    latest = null;
                }
            }
            return this;
        }

        void Pull(int frames)
        {
            var signal = input;
            if (signal is null)
                return;
            if (buffer.Length != frames)
                buffer = new float[frames];
            signal.Read(buffer, 0, frames);
            lock (gate)
                latest = (float[])buffer.Clone();
        }

        public void Dispose()
        {
            sink?.Dispose();
            sink = null;
        }
    }
}
