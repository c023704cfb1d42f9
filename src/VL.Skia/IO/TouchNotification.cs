using Stride.Core.Mathematics;
using VL.Lib.IO;

namespace VL.Lib.IO.Notifications
{
    /// <summary>
    /// A touch of one finger (Id) at a position in pixels of the client area.
    /// </summary>
    public class TouchNotification : NotificationWithClientArea
    {
        public TouchNotification(int id, Vector2 position, Vector2 clientArea, Keys modifierKeys, object sender)
            : base(clientArea, modifierKeys, sender)
        {
            Id = id;
            Position = position;
        }

        public int Id { get; }

        public Vector2 Position { get; }
    }
}
