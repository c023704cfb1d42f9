/*
 * Converts Windows Forms mouse, drag and key events into the VL viewer's own event argument types.
 * Mouse and drag positions are mapped to logical units on the sending control and, when a mapping
 * function is given, also into patch coordinates. Modifier flags come from the keyboard state at
 * the moment of conversion.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using VL.Core.Viewer;

namespace VL.Core.Viewer
{
    public static class Extensions
    {
        public static VMouseEventArgs ToVMouseEventArgs(this System.Windows.Forms.MouseEventArgs e, Control sender, Func<PointF, PointF> controlToPatch = null)
        {
            // Control.ModifierKeys reports the keys held when this runs, not when the event was
            // raised, so a delayed conversion can see a different state.
            var modifiers = Control.ModifierKeys;
            bool isShiftKeyDown = (modifiers & Keys.Shift) == Keys.Shift;
            bool isControlKeyDown = (modifiers & Keys.Control) == Keys.Control;
            bool isAltKeyDown = (modifiers & Keys.Alt) == Keys.Alt;
            var logicalPos = sender.DeviceToLogicalUnits(e.Location);

            // Without a controlToPatch function, the patch position stays at (0, 0).
            var patchPos = PointF.Empty;
            if (controlToPatch != null)
            {
                patchPos = controlToPatch(logicalPos);
            }

            return new VMouseEventArgs((VL.Lib.IO.MouseButtons)e.Button, e.Clicks, logicalPos.X, logicalPos.Y, patchPos.X, patchPos.Y, isAltKeyDown, isShiftKeyDown, isControlKeyDown, e.Delta, false, string.Empty);
        }

        public static VMouseEventArgs ToVMouseEventArgs(this System.Windows.Forms.DragEventArgs e, Control sender, Func<PointF, PointF> controlToPatch = null)
        {
            var modifiers = Control.ModifierKeys;
            bool isShiftKeyDown = (modifiers & Keys.Shift) == Keys.Shift;
            bool isControlKeyDown = (modifiers & Keys.Control) == Keys.Control;
            bool isAltKeyDown = (modifiers & Keys.Alt) == Keys.Alt;

            var formLoc = sender.FindForm().DesktopLocation;
            var p = new Point(e.X - formLoc.X, e.Y - formLoc.Y);
            var pP = new Point(e.X, e.Y);
            // Drag coordinates arrive in screen space, and PointToClient makes them relative to
            // the sender before the logical-unit conversion.
            p = sender.PointToClient(pP);

            p = sender.DeviceToLogicalUnits(p);
            var patchPos = PointF.Empty;
            if (controlToPatch != null)
            {
                patchPos = controlToPatch(p);
            }
            // A drag is reported as a single left-button click with no wheel delta, with the
            // original drag arguments attached as Payload for the receiver.
            return new VMouseEventArgs(VL.Lib.IO.MouseButtons.Left, 1, p.X, p.Y, patchPos.X, patchPos.Y, isAltKeyDown, isShiftKeyDown, isControlKeyDown, 0, false, string.Empty) { Payload = e };
        }

        public static VKeyEventArgs ToVKeyEventArgs(this KeyEventArgs e)
        {
            // KeyData carries the key together with its modifier flags and KeyCode carries the key
            // alone; both are cast numerically into the VL key enum.
            return new VKeyEventArgs((VL.Lib.IO.Keys)e.KeyData, (VL.Lib.IO.Keys)e.KeyCode, e.KeyValue, e.Alt, e.Shift, e.Control, string.Empty);
        }

        public static VKeyPressEventArgs ToVKeyPressEventArgs(this KeyPressEventArgs e)
        {
            return new VKeyPressEventArgs(e.KeyChar, string.Empty);
        }
    }
}
