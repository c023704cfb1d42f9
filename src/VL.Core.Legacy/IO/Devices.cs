using System;
using System.Reactive.Linq;
using VL.Lib.IO.Notifications;

namespace VL.Lib.IO
{
    public interface IMouse
    {
        IObservable<MouseNotification> Notifications { get; }
    }

    public interface IKeyboard
    {
        IObservable<KeyNotification> Notifications { get; }
    }

    /// <summary>
    /// A mouse: the notifications of one input source. Empty sends none.
    /// </summary>
    public class Mouse : IMouse
    {
        public static readonly Mouse Empty = new Mouse(Observable.Never<MouseNotification>());

        public Mouse(IObservable<MouseNotification> notifications)
        {
            Notifications = notifications;
        }

        public IObservable<MouseNotification> Notifications { get; }
    }

    /// <summary>
    /// A keyboard: the notifications of one input source. Empty sends none.
    /// </summary>
    public class Keyboard : IKeyboard
    {
        public static readonly Keyboard Empty = new Keyboard(Observable.Never<KeyNotification>());

        public Keyboard(IObservable<KeyNotification> notifications)
        {
            Notifications = notifications;
        }

        public IObservable<KeyNotification> Notifications { get; }
    }
}
