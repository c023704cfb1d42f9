namespace VL.Lang.Symbols
{
    /// <summary>
    /// A patched pin, pad or control point.
    /// </summary>
    internal interface IPatchedDataHubSymbol : IPatchedSymbol, IDataHubSymbol
    {
    }
}
