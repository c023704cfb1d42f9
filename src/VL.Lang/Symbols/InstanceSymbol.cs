using System.Collections.Immutable;
using VL.Core;
using VL.Model;

namespace VL.Lang.Symbols
{
    /// <summary>
    /// A symbol seen through an instantiation (of a generic definition or a patch): it stands for
    /// its original symbol and answers everything the instantiation does not change from it.
    /// </summary>
    public abstract class InstanceSymbol : ISymbol
    {
        global::VL.Lang.Symbols.IPatchSymbol? global::VL.Lang.Symbols.ISymbol.AssignedTo => global::VL.Lang.Symbols.ISymbolDefaults.AssignedTo(this);

        protected readonly ISymbol FOriginalSymbol;

        protected InstanceSymbol(ISymbol originalSymbol)
        {
            FOriginalSymbol = originalSymbol;
        }

        public ISymbol OriginalSymbol => FOriginalSymbol;

        /// <summary>
        /// The patch instance this symbol lives in; symbols outside of patch instances (definition
        /// instances) have none.
        /// </summary>
        public virtual PatchInstanceSymbol RootPatch => null;

        public uint TracingId => FOriginalSymbol.TracingId;

        public UniqueId UniqueId => FOriginalSymbol.UniqueId;

        public IElement? Element => FOriginalSymbol.Element;

        public virtual bool IsUnused => FOriginalSymbol.IsUnused;

        public virtual ElementKind Kind => FOriginalSymbol.Kind;

        public abstract ISymbol? Parent { get; }

        public ISymbolSource SymbolSource => FOriginalSymbol.SymbolSource;

        public ImmutableArray<AttributeData> Attributes => FOriginalSymbol.Attributes;

        public string Summary => (FOriginalSymbol as IInfo)?.Summary;

        public string Remarks => (FOriginalSymbol as IInfo)?.Remarks;

        public ImmutableArray<string> Tags => (FOriginalSymbol as ITaggedInfo)?.Tags ?? ImmutableArray<string>.Empty;

        public abstract T Dispatch<T>(ISymbolVisitor<T> visitor);

        /// <summary>
        /// Instances compare by what they stand for (each kind overrides Equals(object) or this).
        /// </summary>
        public virtual bool Equals(InstanceSymbol other) => Equals((object)other);

        public override string ToString() => FOriginalSymbol.ToString();
    }
}
