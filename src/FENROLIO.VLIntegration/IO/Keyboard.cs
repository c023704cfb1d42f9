namespace FENROLIO.Utils.IO
{
    /// <summary>
    /// The Keyboard device type of the stream-based host; CoreLib.FENROLIO registers it with the factory.
    /// </summary>
    public class Keyboard
    {
    }
}
