// Fills System.IO.MatchType (.NET Core 2.1), missing on net48: the type of EnumerationOptions.MatchType (see EnumerationOptions.cs).
namespace System.IO
{
    public enum MatchType
    {
        Simple,
        Win32
    }
}
