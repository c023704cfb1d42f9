// Stand-in for Stride.Core.Mathematics.Size2F (the package is served only for net10): the members callers use.
// Shared source: the Xenko.Core.Mathematics stand-in compiles this file again under its older name (XENKO).
using System.Runtime.InteropServices;

#if XENKO
namespace Xenko.Core.Mathematics
#else
namespace Stride.Core.Mathematics
#endif
{
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct Size2F
    {
        public float Width;
        public float Height;

        public Size2F(float width, float height) { Width = width; Height = height; }

        public Vector2 ToVector2() => new Vector2(Width, Height);
    }
}
