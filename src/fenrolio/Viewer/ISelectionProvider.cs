namespace VL.Core.Viewer
{
    /// <summary>
    /// Something that holds a selection the selection service can report on (the canvas views).
    /// </summary>
    public interface ISelectionProvider
    {
    }
}
