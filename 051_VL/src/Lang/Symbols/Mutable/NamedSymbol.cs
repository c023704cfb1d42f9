/*
 * Adds a name, a cached metadata name and tagged documentation info to the mutable symbol base.
 * The Name and MetadataName setters throw once the symbol is frozen. The metadata name is derived
 * from the name on first read unless it was set explicitly.
 */
using VL.Core;

namespace VL.Lang.Symbols.Mutable
{
    public abstract class NamedSymbol : Symbol, INamedSymbol
    {
        private string FName;
        private string FMetadataName;

        public virtual string Name
        {
            get
            {
                return FName;
            }
            set
            {
                ThrowIfFrozen();
                FName = value;
            }
        }

        public string MetadataName
        {
            get
            {
                // Cached after the first read, so renaming later leaves the metadata name as it
                // was.
                return FMetadataName ?? (FMetadataName = GetMetadataName());
            }
            set
            {
                ThrowIfFrozen();
                FMetadataName = value;
            }
        }

        protected virtual string GetMetadataName() => FName.GetNameForTextualCode();

        public ITaggedInfo TaggedInfo { get; set; }

        /// <summary>
        /// Summary and Remarks are null when TaggedInfo is not an IInfo.
        /// </summary>
        public string Summary => (TaggedInfo as IInfo)?.Summary;
        public string Remarks => (TaggedInfo as IInfo)?.Remarks;

        public System.Collections.Immutable.ImmutableArray<string> Tags => TaggedInfo?.Tags ?? System.Collections.Immutable.ImmutableArray<string>.Empty;

        public override string ToString() => $"{Kind}: {SymbolRenderingExtensions.GetInfoString(this, null)}";

        public NamedSymbol(VL.Model.ElementKind kind, ISymbol parent, string name) : base(kind, parent)
        {
            // Goes through the virtual setter, so an override such as the one in
            // CategorizableSymbol runs here, before the derived constructor body.
            Name = name;
        }

        public void Copy(INamedSymbol namedSymbol)
        {
            base.Copy(namedSymbol);

            // The source becomes TaggedInfo only when it implements ITaggedInfo itself; otherwise
            // the current TaggedInfo is kept.
            var namedSymbolWithInfo = namedSymbol as ITaggedInfo;
            if (namedSymbolWithInfo is not null)
            {
                TaggedInfo = namedSymbolWithInfo;
            }
        }
    }
}
