/*
 * Describes where a secondary window should open: its dock state, a placement relative to the main
 * window, and an optional size in logical units. GetBounds turns this into a screen rectangle in
 * device pixels, then shifts it so it lies inside the working area of the screen it falls on.
 */
namespace VL.UI.Forms
{
    using Stride.Core.Mathematics;
    using System.Drawing;
    using System.Windows.Forms;
    using WeifenLuo.WinFormsUI.Docking;
    using Rectangle = System.Drawing.Rectangle;
    public record PlacementHint
    (
        DockState ShowHint,
        WindowPlacement Location,
        Int2? Size = default
    )
    {
        internal Rectangle GetBounds(Form mainForm, Form form)
            => EnsureIsVisibleOnScreen(mainForm, GetBoundsCore(mainForm, form));

        private Rectangle GetBoundsCore(Form mainForm, Form form)
        {
            var size = form.ClientSize;
            // Without a size the form keeps its current client size. With one, a zero dimension
            // copies the main window's; any other value is a client size, so the form's border and
            // caption (outer minus client) are added.
            if (Size is not null)
            {
                size = mainForm.LogicalToDeviceUnits(new System.Drawing.Size(Size.Value.X, Size.Value.Y));
                if (size.Width == 0)
                    size.Width = mainForm.Width;
                else
                    size.Width += form.Width - form.ClientSize.Width;

                if (size.Height == 0)
                    size.Height = mainForm.Height;
                else
                    size.Height += form.Height - form.ClientSize.Height;
            }

            // Centring example: a main window at left 100 and 800 wide with a 400-wide form gives
            // x 300; any other placement starts at the origin.
            return Location switch
            {
                WindowPlacement.CenterOfMainWindow => new Rectangle(mainForm.Left + (mainForm.Width - size.Width) / 2,
                                                                    mainForm.Top + (mainForm.Height - size.Height) / 2,
                                                                    size.Width, size.Height),
                WindowPlacement.RightOfMainWindow => new Rectangle(mainForm.Right + mainForm.LogicalToDeviceUnits(10), mainForm.Top, size.Width, size.Height),
                _ => new Rectangle(new Point(), size),
            };
        }

        private Rectangle EnsureIsVisibleOnScreen(Form mainForm, Rectangle r)
        {
            var workingArea = Screen.FromRectangle(r).WorkingArea;
            // Right and bottom are pulled in first, then left and top, so a rectangle larger than
            // the working area ends up aligned to its top-left corner.
            if (r.Right > workingArea.Right)
                r.X = workingArea.Right - r.Width;

            if (r.Bottom > workingArea.Bottom)
                r.Y = workingArea.Bottom - r.Height;

            if (r.Left < workingArea.Left)
                r.X = workingArea.Left;

            if (r.Top < workingArea.Top)
                r.Y = workingArea.Top;

            return r;
        }
    }
}
