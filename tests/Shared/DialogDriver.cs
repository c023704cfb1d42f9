using System;
using System.Collections.Generic;
using SkiaSharp;
using VL.AppServices.CompilerServices.CustomRegion;
using VL.Core;
using VL.Core.Reactive;
using VL.ImGui.Skia;
using VL.Lib.Collections;
using VL.Skia;

namespace PluginTests
{
    /// <summary>
    /// Draws a module's binding dialog the way the editor does (one Update per frame inside an ImGui layer on a
    /// Skia canvas) and clicks with ImGui's mouse: at the last item the dialog drew (its OK button).
    /// </summary>
    sealed class DialogDriver : IDisposable
    {
        readonly ImGuiLayer layer;
        readonly SKSurface surface = SKSurface.Create(new SKImageInfo(400, 300));
        System.Numerics.Vector2 lastItemCenter;
        Action<ImGuiNET.ImGuiIOPtr> input;

        public DialogDriver(NodeContext nodeContext, IPlainProcessNode dialog)
        {
            layer = new ImGuiLayer(nodeContext);
            var region = new CustomRegion();
            region.BeginChanges();
            region.EndChanges();
            region.PatchCreator = (IReadOnlyList<object> inputs, out object state, out Spread<object> outputs) =>
            {
                state = null;
                outputs = Spread<object>.Empty;
            };
            region.PatchUpdator = (object state, IReadOnlyList<object> inputs, IReadOnlyList<object> links, out object stateOut, out Spread<object> outputs) =>
            {
                dialog.Update();
                lastItemCenter = (ImGuiNET.ImGui.GetItemRectMin() + ImGuiNET.ImGui.GetItemRectMax()) / 2;
                input?.Invoke(ImGuiNET.ImGui.GetIO());
                input = null;
                stateOut = state;
                outputs = Spread<object>.Empty;
            };
            region.PatchDisposer = (state, inputs) => { };
            layer.Region = region;
        }

        public void Frame() => layer.Render(CallerInfo.InRenderer(400, 300, surface.Canvas, null));

        /// <summary>Moves the mouse onto the last item drawn, presses and releases it (a frame for each step).</summary>
        public void ClickLastItem()
        {
            Frame();
            var at = lastItemCenter;
            input = io => io.AddMousePosEvent(at.X, at.Y);
            Frame();
            input = io => io.AddMouseButtonEvent(0, true);
            Frame();
            input = io => io.AddMouseButtonEvent(0, false);
            Frame();
            Frame();
        }

        public void Dispose()
        {
            layer.Dispose();
            surface.Dispose();
        }
    }
}
