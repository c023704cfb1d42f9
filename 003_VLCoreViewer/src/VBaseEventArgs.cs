/*
 * Base for viewer input event data, carrying only a user identifier.
 */
namespace VL.Core.Viewer;

public class VBaseEventArgs
{
    public string UserID { get; private set; }

    public VBaseEventArgs(string userID)
    {
        UserID = userID;
    }
}
