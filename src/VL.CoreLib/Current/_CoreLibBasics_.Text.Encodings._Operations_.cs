/*
 * Gives the Encodings default that the string byte conversions also fall back to.
 */
namespace _CoreLibBasics_.Text.Encodings
{
    public static class _Operations_
    {
        public static global::VL.Lib.Text.Encodings CreateDefault() => global::VL.Lib.Text.Encodings.CreateDefault();
    }
}
