using System;
using VL.Core;

namespace _VL_Audio_.Audio
{
    /// <summary>
    /// The state of the global engine's sound driver: running, sample rate and buffer size, channel
    /// counts. The driver is the device stand-in (stubs/AudioDevice): no ASIO/WASAPI host, no input.
    /// </summary>
    public sealed class DriverStatus_P : IDisposable
    {
        public static DriverStatus_P Create(NodeContext Node_Context) => new DriverStatus_P();

        public static DriverStatus_P CreateDefault() => new DriverStatus_P();

        public DriverStatus_P Update(out bool Is_Running, out string Address, out bool Connected, out bool Enabled, out int Sample_Rate, out int Buffer_Size,
            out string Host, out bool Input_Active, out int Input_Channels, out int Input_Buffersize, out int Output_Channels, out int Output_Buffersize,
            out int Input_Count, out int Output_Count, out string Message)
        {
            var engine = global::VL.Audio.GlobalEngine.Instance.Engine;
            Is_Running = engine.Play;
            Address = string.Empty;
            Connected = engine.Play;
            Enabled = engine.Play;
            Sample_Rate = engine.SampleRate;
            Buffer_Size = engine.BufferSize;
            Host = string.Empty;
            Input_Active = false;
            Input_Channels = 0;
            Input_Buffersize = 0;
            Output_Channels = 2;
            Output_Buffersize = engine.BufferSize;
            Input_Count = 0;
            Output_Count = 2;
            Message = string.Empty;
            return this;
        }

        public void Dispose()
        {
        }
    }
}
