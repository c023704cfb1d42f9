using SkiaSharp;
using VL.Lib.IO.Notifications;

namespace VL.Skia
{
    /// <summary>
    /// A layer that draws its input in one of the common spaces. Layers in these spaces work in units of 100 device
    /// independent pixels (a 200 DIP wide area is 2 units, as the editor's value viewer reverts it); DIP puts the
    /// origin in the middle of the viewport, DIPTopLeft at its top left corner.
    /// </summary>
    public class SetSpaceUpstream2 : ILayer, INotificationReceiver
    {
        ILayer FInput;
        CommonSpace FSpace;

        public void Update(ILayer input, out ILayer output, CommonSpace space = CommonSpace.DIP)
        {
            FInput = input;
            FSpace = space;
            output = this;
        }

        public void Render(CallerInfo caller)
        {
            if (FInput == null)
                return;

            var space = Space(caller);
            var canvas = caller.Canvas;
            canvas.Save();
            try
            {
                canvas.Concat(space);
                FInput.Render(caller.WithTransformation(caller.Transformation.PreConcat(space)));
            }
            finally
            {
                canvas.Restore();
            }
        }

        SKMatrix Space(CallerInfo caller)
        {
            // ContentScale: device pixels per DIP.
            var scale = 100f * caller.ContentScale;
            var space = SKMatrix.CreateScale(scale, scale);
            if (FSpace == CommonSpace.DIP)
                space = SKMatrix.CreateTranslation(caller.ViewportBounds.MidX, caller.ViewportBounds.MidY).PreConcat(space);
            return space;
        }

        /// <summary>
        /// Hands the notification on to the input, in the space this layer sets (as Render does); false where the
        /// input takes no notifications.
        /// </summary>
        public bool Notify(INotification notification, CallerInfo caller)
            => FInput is INotificationReceiver input && input.Notify(notification, caller.WithTransformation(caller.Transformation.PreConcat(Space(caller))));
    }
}
