/*
 * Enumerates the kinds of region, with None first as the default value.
 */
namespace VL.Lang.Model
{
    public enum VLRegionKind
    {
        None,
        IfElse,
        Abstraction,
        ForLoop,
        ForEachLoop,
        Neutral,
        VertexShader,
        FragmentShader,
        HigherOrderFunction,
        ForEachComponentOfVector,
    }
}
