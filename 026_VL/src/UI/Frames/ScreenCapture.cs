/*
 * Copies the screen pixels inside a window's rectangle into a new Bitmap. It can trim the borders
 * and title bar, crop to a sub-rectangle and draw the current cursor. CaptureScreen applies this
 * to the desktop window without trimming.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace VL.UI.Frames
{
	public class ScreenCapture
	{
		public Image CaptureScreen()
		{
			return CaptureWindow(User32.GetDesktopWindow(), false);
		}

		/// <summary>
		/// For example, a window at (100,100) sized 800x600, with border metrics of 4 and 4 and a
		/// title height of 20, is copied from (104,128) at 792x572.
		/// </summary>
		public Image CaptureWindow(IntPtr handle, bool removeBorders = true, Rectangle? subrect = null, bool addCursor = true, Point? cursorPos = null)
		{
			RECT rect;
			User32.GetWindowRect(handle, out rect);

			var borderLeftWidth = 0;
			var borderTopHeight = 0;
			var titleBarHeight = 0;

			var x = rect.Left;
			var y = rect.Top;
			var imageWidth = rect.Width;
			var imageHeight = rect.Height;

			if (removeBorders)
			{
				borderLeftWidth = User32.GetSystemMetrics(32);
				borderTopHeight = User32.GetSystemMetrics(33);
				// The title height is subtracted only for windows that have title text.
				if (User32.GetWindowTextLength(handle) != 0)
				{
					titleBarHeight = User32.GetSystemMetrics(51);
				}

				x += borderLeftWidth;
				y += borderTopHeight + titleBarHeight;
				imageWidth -= (2 * borderLeftWidth);
				imageHeight -= (2 * borderTopHeight) + titleBarHeight;
			}

			if (subrect != null)
			{
				// Negative offsets are clamped to zero, and the size never grows beyond the
				// trimmed window.
				x += Math.Max(0, subrect.Value.Left);
				y += Math.Max(0, subrect.Value.Top);
				imageWidth = Math.Min(imageWidth, subrect.Value.Width);
				imageHeight = Math.Min(imageHeight, subrect.Value.Height);
			}

			var target = new Bitmap(imageWidth, imageHeight);

			using (Graphics g = Graphics.FromImage(target))
			{
				g.CopyFromScreen(x, y, 0, 0, new Size(imageWidth, imageHeight));

				if (addCursor && Cursor.Current != null)
				{
					var cursorX = Cursor.Position.X - x;
					var cursorY = Cursor.Position.Y - y;

					// A given cursorPos is treated as already relative to the image and replaces
					// the live cursor position.
					if (cursorPos != null)
					{
						cursorX = cursorPos.Value.X;
						cursorY = cursorPos.Value.Y;
					}

					cursorX -= Cursor.Current.HotSpot.X;
					cursorY -= Cursor.Current.HotSpot.Y;

					Rectangle cursorBounds = new Rectangle(new Point(cursorX, cursorY), Cursor.Current.Size);

					Rectangle imageBounds = new Rectangle(0, 0, imageWidth, imageHeight);

					// The cursor is drawn only when its whole box fits inside the image; a cursor
					// that is partly outside is left out.
					if (imageBounds.Contains(cursorBounds))
					{
						Cursor.Current.Draw(g, cursorBounds);
					}
				}
			}

			return target;
		}
	}
}
