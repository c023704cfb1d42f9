// Fills System.IO.FileStreamOptions (.NET 6), missing on net48 (and in Polyfill): the mode and access a file is opened
// with (the members the callers set and read).
namespace System.IO
{
    public sealed class FileStreamOptions
    {
        public FileMode Mode { get; set; } = FileMode.Open;

        public FileAccess Access { get; set; } = FileAccess.Read;
    }
}
