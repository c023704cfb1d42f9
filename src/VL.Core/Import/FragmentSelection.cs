namespace VL.Core.Import
{
    /// <summary>
    /// Which members of a process node class become its operations.
    /// </summary>
    public enum FragmentSelection
    {
        UseAllExceptHidden,
        OnlyUseThoseWithAttributes,
        Exactly1,
    }
}
