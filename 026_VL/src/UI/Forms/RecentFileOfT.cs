/*
 * Pairs a recent file's path and time with typed extra data.
 */
using System;

namespace VL.UI.Forms
{
    record RecentFile<T>(string Path, DateTime Time, T Data) : RecentFile(Path, Time);
}
