namespace VL.Lang.PublicAPI
{
    /// <summary>
    /// What the editor shows about a link (its element info; links add nothing of their own).
    /// </summary>
    public interface ILinkInfo : IElementInfo
    {
    }
}
