namespace FENROLIO.Utils.IO
{
    /// <summary>
    /// The GestureDevice device type of the stream-based host; CoreLib.FENROLIO registers it with the factory.
    /// </summary>
    public class GestureDevice
    {
    }
}
