using System.Collections.Immutable;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using VL.Core;
using VL.Lang.Symbols;
using VL.Model;

namespace VL.Lang.Platforms.Roslyn
{
    /// <summary>
    /// A VL symbol made from a symbol of an imported .NET assembly (through Roslyn). Its kind is
    /// computed once (and recomputed by ResetKind); name and documentation come from the .NET symbol.
    /// </summary>
    abstract class ImportedSymbol<TSymbol> : VL.Lang.Symbols.ISymbol, INamedSymbol, ITaggedInfo
        where TSymbol : class, Microsoft.CodeAnalysis.ISymbol
    {
        global::VL.Lang.Symbols.IPatchSymbol? global::VL.Lang.Symbols.ISymbol.AssignedTo => global::VL.Lang.Symbols.ISymbolDefaults.AssignedTo(this);

        private ElementKind? kind;
        private XElement docEntry;
        private bool docEntryRead;

        protected ImportedSymbol(ISymbolSource symbolSource, VL.Lang.Symbols.ISymbol parent, TSymbol symbol)
        {
            SymbolSource = symbolSource;
            Parent = parent;
            Symbol = symbol;
        }

        public TSymbol Symbol { get; }

        public ISymbolSource SymbolSource { get; }

        public VL.Lang.Symbols.ISymbol Parent { get; }

        internal SymbolSourceProvider SymbolSourceProvider => (SymbolSourceProvider)SymbolSource.SymbolSourceProvider;

        public Platform Platform => SymbolSourceProvider.Platform;

        public IPlatformTypes PlatformTypes => SymbolSourceProvider.PlatformTypes;

        /// <summary>
        /// The assembly symbol source this symbol was imported from (also when reached through a
        /// direct import or the compiled symbols of an assembly).
        /// </summary>
        public AssemblySymbolSource AssemblySymbolSource => SymbolSource switch
        {
            AssemblySymbolSource a => a,
            DirectImportSymbolSource d => d.AssemblySymbolSource,
            CompiledSymbols c => c.AssemblySymbolSource,
            _ => null
        };

        public ElementKind Kind
        {
            get
            {
                if (kind is null)
                    SetKind(null, GetKind());
                return kind.Value;
            }
            internal set => SetKind(kind, value);
        }

        protected abstract ElementKind GetKind();

        protected virtual void SetKind(ElementKind? old, ElementKind value) => kind = value;

        /// <summary>
        /// Computes the kind again (for example after the symbols it depends on changed).
        /// </summary>
        public void ResetKind() => SetKind(kind, GetKind());

        public virtual string Name => Symbol.Name;

        // The name generated code writes: a generic type's C# name, without the arity suffix ("List", not "List`1").
        public virtual string MetadataName => Symbol is Microsoft.CodeAnalysis.INamedTypeSymbol ? Symbol.Name : Symbol.MetadataName;

        public virtual bool IsUnused => false;

        public uint TracingId => 0;

        UniqueId? uniqueId;

        /// <summary>
        /// The id the import gives (a type import attribute), else one made from the assembly and the .NET symbol.
        /// </summary>
        public UniqueId UniqueId
        {
            get => uniqueId ?? NewUniqueId();
            internal set => uniqueId = value;
        }

        UniqueId NewUniqueId() => new UniqueId(Symbol.ContainingAssembly?.Identity.Name ?? SymbolSource.Identifier, Symbol.GetDocumentationCommentId() ?? Symbol.ToDisplayString());

        public IElement Element => null;

        public ImmutableArray<AttributeData> Attributes => ImmutableArray<AttributeData>.Empty;

        public abstract T Dispatch<T>(ISymbolVisitor<T> visitor);

        string summary, remarks;

        /// <summary>
        /// The .NET documentation, unless a type forward set its own.
        /// </summary>
        public string Summary
        {
            get => summary ?? GetSummary();
            internal set => summary = value;
        }

        public string Remarks
        {
            get => remarks ?? Clean(DocEntry?.Element("remarks"));
            internal set => remarks = value;
        }

        public ImmutableArray<string> Tags
        {
            get
            {
                var tags = DocEntry?.Element("tags");
                if (tags is null)
                    return ImmutableArray<string>.Empty;
                return tags.Value.Split(new[] { ' ', ',' }, System.StringSplitOptions.RemoveEmptyEntries).ToImmutableArray();
            }
        }

        protected virtual string GetSummary() => Clean(DocEntry?.Element("summary"));

        /// <summary>
        /// A documentation entry, e.g. GetDocEntry("param", "x") for the parameter x or GetDocEntry("returns"); null
        /// when the symbol has none (its parameter references are rewritten by the callers, ImportHelper.ReplaceRefs).
        /// </summary>
        public XElement GetDocEntry(string tag, string name = null)
            => name is null
                ? DocEntry?.Element(tag)
                : DocEntry?.Elements(tag).FirstOrDefault(e => (string)e.Attribute("name") == name);

        /// <summary>
        /// The XML documentation of the .NET symbol (null when it has none).
        /// </summary>
        private XElement DocEntry
        {
            get
            {
                if (!docEntryRead)
                {
                    var xml = Symbol.GetDocumentationCommentXml();
                    docEntry = string.IsNullOrWhiteSpace(xml) ? null : XElement.Parse(xml);
                    docEntryRead = true;
                }
                return docEntry;
            }
        }

        private string Clean(XElement element)
        {
            if (element is null)
                return null;
            var text = element.ReplaceRefs(ImmutableDictionary<string, string>.Empty, Platform.CurrentRoslynCompilation);
            // Line breaks and indentation of the XML collapse into single spaces.
            return Regex.Replace(text, @"\s{2,}", " ").Trim();
        }

        public override string ToString() => Name;
    }
}
