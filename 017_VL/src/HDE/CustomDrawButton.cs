using Stride.Core.Mathematics;
using VL.Model;
using VL.PatchEditor.Utils;
using VL.Skia;
using VL.UI.Core.Viewer;

namespace VL.HDE
{
    /// <summary>
    /// Runs the standard button rendering first, then a caller-supplied callback, so the callback
    /// draws on top of the background and label.
    /// </summary>
    public class CustomDrawButton : Button
    {
        System.Action<CustomDrawButton, CallerInfo> OnDraw;
        public CustomDrawButton(System.Action<CustomDrawButton, CallerInfo> onDraw)
        {
            OnDraw = onDraw;
        }
        public override void Render(CallerInfo drawingSession)
        {
            base.Render(drawingSession);
            OnDraw(this, drawingSession);
        }
    }
}
