// Fills Control.DeviceDpi and Control.LogicalToDeviceUnits(int / Size) (.NET Framework 4.7), which Mono's
// WinForms lacks; Mono's WinForms draws at 96 dpi.
namespace System.Windows.Forms
{
    public static class ControlDpiExtensions
    {
        extension(Control control)
        {
            public int DeviceDpi => 96;

            public int LogicalToDeviceUnits(int value) => (int)Math.Round(value * (control.DeviceDpi / 96.0));

            public System.Drawing.Size LogicalToDeviceUnits(System.Drawing.Size value) => new System.Drawing.Size(control.LogicalToDeviceUnits(value.Width), control.LogicalToDeviceUnits(value.Height));
        }
    }
}
