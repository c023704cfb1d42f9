/*
 * Stands in for one instance of a definition and answers every definition query by forwarding it
 * to the original definition symbol it was built from. The constructor takes only an
 * IDefinitionSymbol, and the retyped OriginalSymbol relies on that.
 */
using System.Collections.Immutable;
using VL.Core;
using VL.Model;

namespace VL.Lang.Symbols
{
    /// <summary>
    /// An instance of a definition (a specialization or an instantiation with type arguments): name,
    /// category, smell and messages are the original definition's.
    /// </summary>
    public abstract class DefinitionInstanceSymbol : NamedInstanceSymbol, IDefinitionSymbol
    {
        /// <summary>
        /// Unlike the forwarded members below, the file path and lookup key hand this instance, not
        /// the original, to the shared default helpers.
        /// </summary>
        string global::VL.Lang.Symbols.ICategorizableSymbol.FilePath => global::VL.Lang.Symbols.ICategorizableSymbolDefaults.FilePath(this);

        string global::VL.Lang.Symbols.ICategorizableSymbol.LookupKey => global::VL.Lang.Symbols.ICategorizableSymbolDefaults.LookupKey(this);

        protected DefinitionInstanceSymbol(IDefinitionSymbol originalSymbol)
            : base(originalSymbol)
        {
        }

        /// <summary>
        /// The cast holds because the constructor takes only an IDefinitionSymbol.
        /// </summary>
        public new IDefinitionSymbol OriginalSymbol => (IDefinitionSymbol)FOriginalSymbol;

        public new NameAndVersion Name => OriginalSymbol.Name;

        /// <summary>
        /// Callers that reach Name through INamedSymbol also get the original's string name, not
        /// one from the base class.
        /// </summary>
        string INamedSymbol.Name => ((INamedSymbol)OriginalSymbol).Name;

        public CategoryAndSmell DefaultCategoryForNodes => OriginalSymbol.DefaultCategoryForNodes;

        public CategoryAndSmell ParentCategory => OriginalSymbol.ParentCategory;

        public SymbolSmell Smell => OriginalSymbol.Smell;

        public Category MetadataCategory => OriginalSymbol.MetadataCategory;

        public NameAndVersion OriginalName => OriginalSymbol.OriginalName;

        public CategoryAndSmell OriginalCategory => OriginalSymbol.OriginalCategory;

        public INodeDefinition? Node => OriginalSymbol.Node;

        public DocSymbols? DocSymbols => OriginalSymbol.DocSymbols;

        public bool IsPatched => OriginalSymbol.IsPatched;

        public bool IsForeign => OriginalSymbol.IsForeign;

        public bool HasIndirectionInTargetCode => OriginalSymbol.HasIndirectionInTargetCode;

        /// <summary>
        /// The original's messages are reported as they are; an instance adds none of its own.
        /// </summary>
        public ImmutableArray<Message> Messages => OriginalSymbol.Messages;
    }
}
