// Stand-in: Application.SetHighDpiMode and HighDpiMode (WinForms of .NET Core) are missing on net48/Mono.
// Under Mono the call has nothing to set and answers false.
namespace System.Windows.Forms
{
    public enum HighDpiMode { DpiUnaware, SystemAware, PerMonitor, PerMonitorV2, DpiUnawareGdiScaled }

    public static class ApplicationExtensions
    {
        extension(Application)
        {
            public static bool SetHighDpiMode(HighDpiMode highDpiMode) => false;
        }
    }
}
