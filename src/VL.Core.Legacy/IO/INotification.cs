namespace VL.Lib.IO.Notifications
{
    /// <summary>
    /// A notification of an input device; Sender is the control it came from.
    /// </summary>
    public interface INotification
    {
        object Sender { get; }
    }
}
