/*
 * Pairs a file path with a time; FileName returns just the name part.
 */
using System;
using System.IO;

namespace VL.UI.Forms
{
    record RecentFile(
        string Path,
        DateTime Time)
    {
        public string FileName => System.IO.Path.GetFileName(Path);
    }
}
