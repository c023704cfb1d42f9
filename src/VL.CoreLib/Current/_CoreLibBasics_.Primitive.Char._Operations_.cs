/*
 * Gives the default char, the character with code zero.
 */
namespace _CoreLibBasics_.Primitive.Char
{
    public static partial class _Operations_
    {
        public static char CreateDefault() => default;
    }
}
