namespace FENROLIO.Utils.IO
{
    /// <summary>
    /// The TouchDevice device type of the stream-based host; CoreLib.FENROLIO registers it with the factory.
    /// </summary>
    public class TouchDevice
    {
    }
}
