using System;
using System.Runtime.InteropServices;
using ImGuiNET;
using VL.ImGui.Widgets;

namespace VL.ImGui.Nodes
{
    /// <summary>
    /// SetNextWindowSizeConstraints with a callback: ImGui calls a native function pointer with its size
    /// callback data; the pending WindowSizeCallback is handed the data and gives the desired size.
    /// </summary>
    static unsafe class SizeCallbacks
    {
        // Kept alive here: ImGui holds it as a native function pointer.
        static readonly ImGuiSizeCallback native = OnSize;
        [ThreadStatic]
        static WindowSizeCallback pending;

        public static void SetNextWindowSizeConstraints(System.Numerics.Vector2 min, System.Numerics.Vector2 max, WindowSizeCallback callback)
        {
            // ImGui calls back while it begins the next window, in this frame and on this thread.
            pending = callback;
            ImGuiNative.igSetNextWindowSizeConstraints(min, max, native, null);
        }

        static void OnSize(ImGuiSizeCallbackData* data)
        {
            var callback = pending;
            if (callback is null)
                return;
            data->DesiredSize = callback(data->Pos.FromImGui(), data->CurrentSize.FromImGui(), data->DesiredSize.FromImGui()).ToImGui();
        }
    }
}
