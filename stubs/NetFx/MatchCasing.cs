// Fills System.IO.MatchCasing (.NET Core 2.1), missing on net48: the type of EnumerationOptions.MatchCasing (see EnumerationOptions.cs).
namespace System.IO
{
    public enum MatchCasing
    {
        PlatformDefault,
        CaseSensitive,
        CaseInsensitive
    }
}
