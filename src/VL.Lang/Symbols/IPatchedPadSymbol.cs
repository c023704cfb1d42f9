namespace VL.Lang.Symbols
{
    /// <summary>
    /// A patched pad.
    /// </summary>
    internal interface IPatchedPadSymbol : IPatchedDataHubSymbol, IPadSymbol
    {
    }
}
