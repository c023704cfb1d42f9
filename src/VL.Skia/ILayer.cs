namespace VL.Skia
{
    /// <summary>
    /// Something that draws itself onto the canvas of the caller.
    /// </summary>
    public interface ILayer
    {
        void Render(CallerInfo caller);
    }
}
