// Fills OperatingSystem.IsWindows/IsMacOS/IsLinux (.NET 5), missing on net48: which platform the program runs on.
using System.Runtime.InteropServices;

namespace System
{
    public static class OperatingSystemChecks
    {
        extension(OperatingSystem)
        {
            public static bool IsWindows() => RuntimeInformation.IsOSPlatform(OSPlatform.Windows);

            public static bool IsMacOS() => RuntimeInformation.IsOSPlatform(OSPlatform.OSX);

            public static bool IsLinux() => RuntimeInformation.IsOSPlatform(OSPlatform.Linux);
        }
    }
}
