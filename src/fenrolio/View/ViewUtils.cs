using System.Drawing;
using System.Windows.Forms;
using VL.UI.Core;

namespace VL.Lang.View
{
    static class ViewUtils
    {
        /// <summary>
        /// The area around a mouse press within which moving still counts as a click (the system's drag rectangle,
        /// SystemInformation.DragSize), in device-independent units.
        /// </summary>
        public static SizeF GetDragStartAreaDIP()
        {
            var size = SystemInformation.DragSize;
            return new SizeF(DIPHelpers.PixelToDIP(size.Width), DIPHelpers.PixelToDIP(size.Height));
        }
    }
}
