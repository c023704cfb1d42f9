using System;
using VL.Core;
using VL.ImGui;

namespace _VL_Audio_UI_.Audio.SettingsUI.Driver
{
    /// <summary>
    /// The driver row's settings button: a small button next to the driver combo; Pressed is true in the frame it is
    /// clicked (the driver panel then opens the ASIO device's control panel).
    /// </summary>
    public sealed class SettingsButton_P : IDisposable
    {
        readonly int id = Environment.TickCount ^ System.Threading.Interlocked.Increment(ref count);
        static int count;

        public static SettingsButton_P Create(NodeContext Node_Context) => new SettingsButton_P();

        public static SettingsButton_P CreateDefault() => new SettingsButton_P();

        public SettingsButton_P Update(Context Context_In, out Context Context_Out, out bool Pressed)
        {
            Pressed = ImGuiNET.ImGui.Button("Settings##SettingsButton" + id);
            Context_Out = Context.Of(Context_In);
            return this;
        }

        public void Dispose()
        {
        }
    }
}
