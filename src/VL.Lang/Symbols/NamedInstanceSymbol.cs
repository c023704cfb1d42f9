namespace VL.Lang.Symbols
{
    /// <summary>
    /// An instance of a named symbol; the name stays the original's.
    /// </summary>
    public abstract class NamedInstanceSymbol : InstanceSymbol, INamedSymbol
    {
        protected NamedInstanceSymbol(INamedSymbol originalSymbol)
            : base(originalSymbol)
        {
        }

        public new INamedSymbol OriginalSymbol => (INamedSymbol)FOriginalSymbol;

        public string Name => OriginalSymbol.Name;

        public string MetadataName => OriginalSymbol.MetadataName;
    }
}
