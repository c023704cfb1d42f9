namespace VL.Lang.Symbols
{
    /// <summary>
    /// Marks node definitions that the adaptive resolver may pick as the implementation of an adaptive node
    /// (imported node definitions carry it); it has no members.
    /// </summary>
    public interface IAdaptable
    {
    }
}
