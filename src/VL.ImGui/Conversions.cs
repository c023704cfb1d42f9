using ImGuiNET;

namespace VL.ImGui
{
    /// <summary>The patch types (Stride vectors and colours) as ImGui takes them.</summary>
    static class Conversions
    {
        public static System.Numerics.Vector2 ToImGui(this Stride.Core.Mathematics.Vector2 v) => new System.Numerics.Vector2(v.X, v.Y);

        public static Stride.Core.Mathematics.Vector2 FromImGui(this System.Numerics.Vector2 v) => new Stride.Core.Mathematics.Vector2(v.X, v.Y);

        public static System.Numerics.Vector4 ToImGui(this Stride.Core.Mathematics.Color4 c) => new System.Numerics.Vector4(c.R, c.G, c.B, c.A);

        public static uint ToImGuiU32(this Stride.Core.Mathematics.Color4 c) => ImGuiNET.ImGui.ColorConvertFloat4ToU32(c.ToImGui());
    }
}
