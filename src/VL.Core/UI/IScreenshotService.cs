namespace VL.Core
{
    /// <summary>
    /// The screenshot service the editor offers to the programs it runs (registered with the session's services next to
    /// IDevSession). No program in the tree asks it for anything yet, so it has no members: they come with their callers.
    /// </summary>
    public interface IScreenshotService
    {
    }
}
