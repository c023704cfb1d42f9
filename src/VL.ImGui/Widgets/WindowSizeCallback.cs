using Stride.Core.Mathematics;

namespace VL.ImGui.Widgets
{
    /// <summary>
    /// Given to SetNextWindowSizeConstraints: gets the window's position, current and desired size and returns
    /// the size to use.
    /// </summary>
    public delegate Vector2 WindowSizeCallback(Vector2 position, Vector2 currentSize, Vector2 desiredSize);
}
