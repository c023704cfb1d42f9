using System;

namespace VL.Lang.Platforms.GLSL.Ast
{
    /// <summary>
    /// Flags: values combine, so a node can belong to several stages; All is 7.
    /// </summary>
    [Flags]
    internal enum ShaderType : byte
    {
        None = 0,
        Vertex = 1 << 0, // D3D: Vertex, GL: Vertex
        Geometry = 1 << 1, // D3D: Geometry, GL: Geometry
        Fragment = 1 << 2, // D3D: Pixel, GL: Fragment
        All = Vertex | Geometry | Fragment,
    }
}
