using System;
using ImGuiNET;
using SkiaSharp;
using VL.Core;
using VL.ImGui;
using VL.ImGui.Widgets;
using VL.Skia;

namespace _VL_ImGui_Skia_.ImGui.Widgets
{
    /// <summary>
    /// A Skia layer as an ImGui item: takes the given size (or the whole free region) at the cursor and
    /// draws the layer there, in the given space (units of 100 DIP), over the window. The layer gets no input events here.
    /// </summary>
    public sealed class LayerWidget_P : IDisposable
    {
        readonly int id = VL.ImGui.Context.NewWidgetId();

        public static LayerWidget_P Create(NodeContext Node_Context) => new LayerWidget_P();

        public static LayerWidget_P CreateDefault() => new LayerWidget_P();

        public LayerWidget_P Update(VL.ImGui.Context Context, ILayer Layer, Stride.Core.Mathematics.Vector2 Size, CommonSpace Space, bool Fill_Region, EventFilter Event_Filter, out VL.ImGui.Context Output)
        {
            var context = VL.ImGui.Context.Of(Context);
            if (context != null)
            {
                var size = Fill_Region ? ImGuiNET.ImGui.GetContentRegionAvail() : Size.ToImGui();
                if (size.X > 0 && size.Y > 0)
                {
                    ImGuiNET.ImGui.InvisibleButton("##LayerWidget" + id, size);
                    var min = ImGuiNET.ImGui.GetItemRectMin();
                    context.SkiaLayers.Add((new SKRect(min.X, min.Y, min.X + size.X, min.Y + size.Y), Layer, Space));
                }
            }
            Output = Context;
            return this;
        }

        public void Dispose()
        {
        }
    }
}
