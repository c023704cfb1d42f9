namespace FENROLIO.Utils.IO
{
    /// <summary>
    /// The Mouse device type of the stream-based host; CoreLib.FENROLIO registers it with the factory.
    /// </summary>
    public class Mouse
    {
    }
}
