/*
 * GLSL parameter passing qualifiers: in, out and inout.
 */
namespace VL.Lang.Platforms.GLSL.Ast
{
    internal enum ParameterQualifier
    {
        In,
        Out,
        InOut
    }
}
