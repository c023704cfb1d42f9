// Fills System.IO.EnumerationOptions (.NET Core 2.1), missing on net48: Polyfill's copy is internal, but the Boygroup file
// service (031 IFileSystemService) takes it in its public interface. Same members and defaults; Polyfill's
// Directory.EnumerateFiles(path, pattern, options) does the enumeration.
namespace System.IO
{
    public class EnumerationOptions
    {
        public EnumerationOptions()
        {
            IgnoreInaccessible = true;
            AttributesToSkip = FileAttributes.Hidden | FileAttributes.System;
            MaxRecursionDepth = int.MaxValue;
        }

        public bool RecurseSubdirectories { get; set; }

        public bool IgnoreInaccessible { get; set; }

        public int BufferSize { get; set; }

        public FileAttributes AttributesToSkip { get; set; }

        public MatchType MatchType { get; set; }

        public MatchCasing MatchCasing { get; set; }

        int maxRecursionDepth;

        public int MaxRecursionDepth
        {
            get => maxRecursionDepth;
            set => maxRecursionDepth = value < 0 ? int.MaxValue : value;
        }

        public bool ReturnSpecialDirectories { get; set; }
    }
}
