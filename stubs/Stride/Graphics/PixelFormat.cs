// Stand-in for Stride.Graphics.PixelFormat (the engine's texel formats, DXGI numbering): the formats
// the callers name.
namespace Stride.Graphics
{
    public enum PixelFormat
    {
        None = 0,
        R32G32B32A32_Float = 2,
        R16G16B16A16_Float = 10,
        R8G8B8A8_UNorm = 28,
        R8G8B8A8_UNorm_SRgb = 29,
        R32_Float = 41,
    }
}
