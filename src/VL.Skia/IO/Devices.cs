using System;
using System.Reactive.Linq;
using VL.Lib.IO.Notifications;

namespace VL.Lib.IO
{
    /// <summary>
    /// A mouse: the notifications of one input source.
    /// </summary>
    public class Mouse
    {
        /// <param name="publish">Share one subscription to the source among all subscribers.</param>
        /// <param name="refCount">With publish: connect on the first subscriber, disconnect after the last.</param>
        public Mouse(IObservable<MouseNotification> notifications, bool publish = false, bool refCount = false)
        {
            Notifications = !publish ? notifications
                : refCount ? notifications.Publish().RefCount()
                : notifications.Publish().AutoConnect();
        }

        public IObservable<MouseNotification> Notifications { get; }
    }

    /// <summary>
    /// A keyboard: the notifications of one input source.
    /// </summary>
    public class Keyboard
    {
        public Keyboard(IObservable<KeyNotification> notifications)
        {
            Notifications = notifications;
        }

        public IObservable<KeyNotification> Notifications { get; }
    }

    /// <summary>
    /// A touch device: the notifications of one input source.
    /// </summary>
    public class TouchDevice
    {
        public TouchDevice(IObservable<TouchNotification> notifications)
        {
            Notifications = notifications;
        }

        public IObservable<TouchNotification> Notifications { get; }
    }
}
