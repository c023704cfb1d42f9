/*
 * Pans the canvas camera by dragging, starting only once the pointer has moved at least a
 * threshold distance from the press point. Screen movement is divided by the camera's scale
 * element so the pan follows the pointer. Ending the drag restores the default cursor.
 */
using System.Drawing;
using System.Windows.Forms;
using VL.Core.Viewer;

namespace VL.Lang.View
{
    partial class CanvasView
    {
        internal class PanMouseHandler : MouseHandlerBase<CanvasView>
        {
            private float startingThreshold;
            PointF? FLastScreenPos;
            bool startedpanning;

            public PanMouseHandler(CanvasView view, VMouseEventArgs initial, float startingThreshold = 0f)
                : base(view, initial, true)
            {
                this.startingThreshold = startingThreshold;
            }

            protected override IMouseEventHandler MouseDrag(VMouseEventArgs arg, PointF delta, PointF worldDelta)
            {                
                // Until the pointer leaves the threshold radius the drag is passed to the base
                // unchanged; with the default threshold of 0 the distance is never below it, so
                // panning starts on the first drag event.
                if (!startedpanning)
                    if (arg.Location.GetDistanceTo(initial.Location) < startingThreshold)
                        return base.MouseDrag(arg, delta, worldDelta);
                
                startedpanning = true;

                // From the second panning event on, the delta is measured against the last
                // position this handler recorded rather than taken from the argument.
                if (FLastScreenPos != null)
                    delta = arg.Location.Minus(FLastScreenPos.Value);

                // Example: with Elements[0] at 2, a 10 pixel move pans the camera by 5.
                var invZoom = 1f / Instance.CanvasEditor.Camera.Elements[0];
                delta = delta.Multiply(invZoom);

                Instance.CanvasEditor.PanCamera(delta);
                Instance.CanvasEditor.Draw(false);
                FLastScreenPos = arg.Location;
                return base.MouseDrag(arg, delta, worldDelta);
            }
            protected override IMouseEventHandler EndMouseDrag(VMouseEventArgs arg)
            {
                Instance.CanvasEditor.Cursor = Cursors.Default;
                // Returning null ends handling without calling the base EndMouseDrag.
                return null;
            }
        }
    }
}
