using System.Drawing;

namespace VL.Lang.View
{
    // Callers throughout VL.Lang.View name PickData on its own: it stands beside CanvasView, not in it.
        public record struct PickData
        (
            PickyReason Reason,
            PointF LocationW,
            RectangleF NormalPickAreaW,
            RectangleF DataHubPickAreaW,
            RectangleF LinkPickAreaW,
            float Inflated
        )
        {
            /// <summary>
            /// Works on a copy of this value. The original keeps its reason, and the copy accepts
            /// Any.
            /// </summary>
            public PickData WithOutReason()
            {
                var v = this;
                v.Reason = PickyReason.Any;
                return v;
            }
        }
}
