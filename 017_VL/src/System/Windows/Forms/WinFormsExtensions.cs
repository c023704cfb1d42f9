/*
 * Converts between a control's device pixels and 96-DPI logical units using its DeviceDpi, and
 * rescales fonts to that DPI. Device-to-logical results are rounded to integers; logical-to-device
 * keeps fractions for float, double and PointF values. Fonts are copied with only the size
 * changed.
 */
using System.Windows.Forms;

using Stride.Core.Mathematics;

namespace System.Windows.Forms;

public static class WinFormsExtensions
{
    public static int DeviceToLogicalUnits(this Control control, int value)
    {
        // Example: at 144 DPI, 30 device pixels give 96 / 144 × 30 = 20; Math.Round sends exact
        // halves to the even integer.
        return (int)Math.Round(96.0 / control.DeviceDpi * value);
    }

    public static Drawing.Point DeviceToLogicalUnits(this Control control, Drawing.Point value)
    {
        return new Drawing.Point(DeviceToLogicalUnits(control, value.X), DeviceToLogicalUnits(control, value.Y));
    }

    public static Drawing.Size DeviceToLogicalUnits(this Control control, Drawing.Size value)
    {
        return new Drawing.Size(DeviceToLogicalUnits(control, value.Width), DeviceToLogicalUnits(control, value.Height));
    }

    public static Vector2 DeviceToLogicalUnits(this Control control, Vector2 value)
    {
        // Components are truncated to int before scaling, so 10.9 becomes 10 even at 96 DPI.
        return new Vector2(DeviceToLogicalUnits(control, (int)value.X), DeviceToLogicalUnits(control, (int)value.Y));
    }

    public static double LogicalToDeviceUnits(this Control control, double value)
    {
        return value * (control.DeviceDpi / 96.0);
    }

    public static float LogicalToDeviceUnits(this Control control, float value)
    {
        return value * (control.DeviceDpi / 96.0f);
    }

    public static Drawing.Point LogicalToDeviceUnits(this Control control, Drawing.Point value)
    {
        return new Drawing.Point(control.LogicalToDeviceUnits(value.X), control.LogicalToDeviceUnits(value.Y));
    }

    public static Drawing.PointF LogicalToDeviceUnits(this Control control, Drawing.PointF value)
    {
        return new Drawing.PointF(LogicalToDeviceUnits(control, value.X), LogicalToDeviceUnits(control, value.Y));
    }

    public static Vector2 LogicalToDeviceUnits(this Control control, Vector2 value)
    {
        return new Vector2(LogicalToDeviceUnits(control, value.X), LogicalToDeviceUnits(control, value.Y));
    }

    public static Drawing.Font GetDpiAdjustedFont(this Control control, Drawing.Font proto)
    {
        // Ratio of the font's line spacing at the control's DPI to the spacing GetHeight reports
        // with no arguments; the em size is multiplied by it.
        float scaleFactor = proto.GetHeight(control.DeviceDpi) / proto.GetHeight();
        return proto.WithSize(proto.Size * scaleFactor);
    }

    [return: System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(templateFont))]
    static Drawing.Font? WithSize(this Drawing.Font templateFont, float emSize)
    {
        // A null template yields null, as the return attribute declares.
        if (templateFont is null)
            return null;

        // Family, style, unit, character set and vertical flag are copied; only the em size
        // changes.
        return new Drawing.Font(templateFont.FontFamily, emSize, templateFont.Style,
                                templateFont.Unit, templateFont.GdiCharSet,
                                templateFont.GdiVerticalFont);
    }
}
