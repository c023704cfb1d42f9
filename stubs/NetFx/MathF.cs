// Fills System.MathF (.NET Core 2.0 / .NET Standard 2.1), missing on net48: the members callers use.
namespace System
{
    public static class MathF
    {
        public static float Abs(float x) => Math.Abs(x);
    }
}
