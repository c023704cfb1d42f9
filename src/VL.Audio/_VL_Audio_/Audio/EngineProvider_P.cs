/*
 * Looks up the global engine on every Update and holds no state of its own, so Dispose has nothing
 * to release.
 */
using System;
using VL.Core;

namespace _VL_Audio_.Audio
{
    /// <summary>Hands out the global audio engine to the node that holds it.</summary>
    public sealed class EngineProvider_P : IDisposable
    {
        public static EngineProvider_P Create(NodeContext Node_Context) => new EngineProvider_P();

        public static EngineProvider_P CreateDefault() => new EngineProvider_P();

        public EngineProvider_P Update(out global::VL.Audio.GlobalEngine Global_Out, out global::VL.Audio.AudioEngine Engine_Out)
        {
            Global_Out = global::VL.Audio.GlobalEngine.Instance;
            // Engine_Out is the engine of the same global instance that Global_Out gives.
            Engine_Out = Global_Out.Engine;
            return this;
        }

        public void Dispose()
        {
        }
    }
}
