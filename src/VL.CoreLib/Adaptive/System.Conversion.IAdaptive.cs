namespace _CoreLibBasics_.System.Conversion
{
    /// <summary>
    /// Current-generation adaptive interface (a mark; see _CoreLibBasics_.Primitive.IAdaptiveCreateDefault):
    /// the witness holds a static TryParse(string, out T, out bool).
    /// </summary>
    public interface IAdaptiveTryParse<T> { }
}
