using ImGuiNET;

namespace VL.ImGui
{
    /// <summary>
    /// The patch types (Stride vectors and colours) as ImGui takes them. Sizes, positions and lengths: the patches
    /// give them in units of 100 DIP, ImGui takes pixels (the current frame's Context.UnitScale); read back likewise.
    /// </summary>
    static class Conversions
    {
        static float UnitScale => Context.Current?.UnitScale ?? 100f;

        public static System.Numerics.Vector2 ToImGui(this Stride.Core.Mathematics.Vector2 v) => new System.Numerics.Vector2(v.X * UnitScale, v.Y * UnitScale);

        public static Stride.Core.Mathematics.Vector2 FromImGui(this System.Numerics.Vector2 v) => new Stride.Core.Mathematics.Vector2(v.X / UnitScale, v.Y / UnitScale);

        public static float ToImGui(this float length) => length * UnitScale;

        public static float FromImGui(this float length) => length / UnitScale;

        public static System.Numerics.Vector4 ToImGui(this Stride.Core.Mathematics.Color4 c) => new System.Numerics.Vector4(c.R, c.G, c.B, c.A);

        public static uint ToImGuiU32(this Stride.Core.Mathematics.Color4 c) => ImGuiNET.ImGui.ColorConvertFloat4ToU32(c.ToImGui());
    }
}
