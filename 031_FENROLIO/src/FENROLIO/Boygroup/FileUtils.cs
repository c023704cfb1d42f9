/*
 * Folds every byte of each VL.*.dll file in the executable's directory into one HashCode value, in
 * the order Directory.GetFiles returns the files, so any change to those DLLs changes the result.
 */
using System;
using System.IO;

namespace FENROLIO.Boygroup;

public static class FileUtils
{
    public static int GetExeHashCode(string exePath)
    {
        var hash = new HashCode();
        var directory = Path.GetDirectoryName(exePath);
        var dlls = Directory.GetFiles(directory, "VL.*.dll");
        foreach (var dll in dlls)
        {
            var bytes = File.ReadAllBytes(dll);
            foreach (var b in bytes) hash.Add(b);
        }
        return hash.ToHashCode();
    }
}
