/*
 * Distinguishes node applications, node definitions and regions.
 */
namespace VL.Lang.Symbols
{
    public enum NodeType
    {
        Application,
        Definition,
        Region
    }
}
