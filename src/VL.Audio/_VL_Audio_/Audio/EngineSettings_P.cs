/*
 * Reads the buffer size and sample rate from the global engine again on each Update; the node
 * keeps no state, so Dispose is empty.
 */
using System;
using VL.Core;

namespace _VL_Audio_.Audio
{
    /// <summary>The global engine's settings: its buffer size and sample rate.</summary>
    public sealed class EngineSettings_P : IDisposable
    {
        public static EngineSettings_P Create(NodeContext Node_Context) => new EngineSettings_P();

        public static EngineSettings_P CreateDefault() => new EngineSettings_P();

        public EngineSettings_P Update(out int Buffer_Size, out int Sample_Rate)
        {
            // Both outputs are read from this one engine instance.
            var engine = global::VL.Audio.GlobalEngine.Instance.Engine;
            Buffer_Size = engine.BufferSize;
            Sample_Rate = engine.SampleRate;
            return this;
        }

        public void Dispose()
        {
        }
    }
}
