/*
 * GLSL storage qualifiers, including centroid variants of in and out, plus const and uniform.
 */
namespace VL.Lang.Platforms.GLSL.Ast
{
    enum StorageQualifier
    {
        None,
        Const,
        In,
        CentroidIn,
        Out,
        CentroidOut,
        Uniform
    }
}
