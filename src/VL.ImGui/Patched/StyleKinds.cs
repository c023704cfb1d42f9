using VL.ImGui;

namespace _VL_ImGui_.ImGui.Styling
{
    /// <summary>The style the frame styling node takes and gives (the type of its Input pin); its styles chain as VL.ImGui.Style.</summary>
    public abstract class FrameStyle : IStyle
    {
        public abstract void Set(Context context);

        public abstract void Reset(Context context);
    }

    /// <summary>The style the plot styling node takes and gives (the type of its Input pin); its styles chain as VL.ImGui.Style.</summary>
    public abstract class PlotStyle : IStyle
    {
        public abstract void Set(Context context);

        public abstract void Reset(Context context);
    }
}
