// Fill for System.Runtime.InteropServices.NativeLibrary (missing on net48): loads a native library by path
// with LoadLibrary on Windows and dlopen elsewhere (Mono).
using System.ComponentModel;

namespace System.Runtime.InteropServices
{
    public static class NativeLibrary
    {
        public static IntPtr Load(string libraryPath)
        {
            if (TryLoad(libraryPath, out var handle))
                return handle;
            // Every failure ends here as DllNotFoundException, whereas .NET's NativeLibrary.Load
            // throws BadImageFormatException when the file is not a valid native image.
            throw new DllNotFoundException($"Unable to load native library '{libraryPath}'.");
        }

        public static bool TryLoad(string libraryPath, out IntPtr handle)
        {
            if (libraryPath == null)
                throw new ArgumentNullException(nameof(libraryPath));
            handle = Environment.OSVersion.Platform == PlatformID.Win32NT
                ? LoadLibrary(libraryPath)
                : DlOpen(libraryPath);
            return handle != IntPtr.Zero;
        }

        const int RTLD_NOW = 2;

        [DllImport("kernel32", SetLastError = true, CharSet = CharSet.Unicode)]
        static extern IntPtr LoadLibrary(string fileName);

        [DllImport("libdl.so.2", EntryPoint = "dlopen")]
        static extern IntPtr dlopen2(string fileName, int flags);

        [DllImport("libdl", EntryPoint = "dlopen")]
        static extern IntPtr dlopen(string fileName, int flags);

        static IntPtr DlOpen(string path)
        {
            try
            {
                return dlopen2(path, RTLD_NOW);
            }
            catch (DllNotFoundException)
            {
                return dlopen(path, RTLD_NOW);
            }
        }
    }
}
