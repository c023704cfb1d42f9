namespace VL.Lib.Basics.Imaging
{
    /// <summary>
    /// An image handed between nodes (a texture read back, a video frame, a bitmap); the members
    /// are added as the nodes that make and draw images need them.
    /// </summary>
    public interface IImage
    {
        int Width { get; }

        int Height { get; }

        /// <summary>The pixels, row by row, four bytes each (red, green, blue, alpha).</summary>
        byte[] GetRgba();
    }
}
