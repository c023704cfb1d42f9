/*
 * Abstract base layers for symbols imported from CIL metadata through CCI. ImportedSymbol answers
 * the symbol members that do not apply to imported code with constants and caches Name from the
 * subclass's GetName. ImportedCategorizableSymbol adds a cached name/version, category,
 * documentation id, and summary and remarks text read from the symbol source's XML documentation
 * entries, and bases equality on InternedKey. ImportedDefinitionSymbol fills definition-symbol
 * members with empty values. ImportedTypeSymbol maps CCI type codes to element kinds, locates its
 * symbol source from the defining unit, and resolves direct supertypes through the Importer.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Microsoft.Cci;
using Microsoft.CSharp;
using Microsoft.CSharp.RuntimeBinder;
using VL.Lang.Symbols;
using VL.Model;

namespace VL.Lang.Platforms.CIL
{
    /// <summary>
    /// Shows the runtime type and Name in the debugger.
    /// </summary>
    [DebuggerDisplay("{GetDebugInfo}")]
    abstract class ImportedSymbol : INamedSymbol
    {
        string _name;
        public Importer Importer { get; }
        public HostEnvironment Host => SymbolSource.Host;

        public ImportedSymbol(Importer importer)
        {
            this.Importer = importer;
        }

        public abstract ModuleSymbolSource SymbolSource { get; }
        public IElement Element => null;
        public bool HiddenForGUI => false;
        /// <summary>
        /// The ID is the name itself.
        /// </summary>
        public string ID => Name;
        public bool IsForeign => true;
        public abstract bool IsUnused { get; }
        public abstract ElementKind Kind { get; }
        /// <summary>
        /// GetName runs on first read rather than in the constructor, so subclasses may depend on
        /// state they set after the base constructor.
        /// </summary>
        public string Name => _name ?? (_name = GetName());
        public abstract ISymbol Parent { get; }
        ISymbolSource ISymbol.SymbolSource => SymbolSource;
        public abstract T Dispatch<T>(ISymbolVisitor<T> visitor);
        protected abstract string GetName();
        DocSymbols ISymbol.DocSymbols => null;
        uint ISymbol.TracingId => 0;
        public override string ToString() => this.GetInfoString();
        string GetDebugInfo => $"{GetType()} {Name}";
    }

    abstract class ImportedCategorizableSymbol : ImportedSymbol, ICategorizableSymbol, IEquatable<ImportedCategorizableSymbol>
    {

        NameAndVersion _nameAndVersion;
        CategoryAndSmell _category;
        CategoryAndSmell _defaultCategoryForNodes;
        string _docuId;
        Lazy<string> _summary;
        Lazy<string> _remarks;

        public ImportedCategorizableSymbol(Importer importer, IDefinition definition) : base(importer)
        {
            Definition = definition;
        }

        public IDefinition Definition { get; }
        /// <summary>
        /// Derived from Name on first access and then cached.
        /// </summary>
        public NameAndVersion NameAndVersion => InterlockedHelper.CacheNoLock(ref _nameAndVersion, () => Name);
        /// <summary>
        /// Depends on ParentCategory, so reading it also computes the parent category.
        /// </summary>
        public CategoryAndSmell DefaultCategoryForNodes => _defaultCategoryForNodes ?? (_defaultCategoryForNodes = GetDefaultCategoryForNodes());
        public CategoryAndSmell ParentCategory => _category ?? (_category = GetCategory());

        CategoryAndSmell GetDefaultCategoryForNodes()
        {
            return Category.GetCategoryAndSmell(Name, ParentCategory);
        }

        public abstract uint InternedKey { get; }
        protected abstract CategoryAndSmell GetCategory();
        public string DocuId => InterlockedHelper.CacheNoLock(ref _docuId, GetDocuId);
        protected abstract string GetDocuId();

        public string Summary => InterlockedHelper.CacheNoLock(ref _summary, GetSummary);

        public string Remarks => InterlockedHelper.CacheNoLock(ref _remarks, GetRemarks);

        public ImmutableArray<string> Tags => ImmutableArray<string>.Empty;

        NameAndVersion ICategorizableSymbol.Name => NameAndVersion;
        /// <summary>
        /// Reading Smell forces the category to be computed.
        /// </summary>
        public SymbolSmell Smell => ParentCategory.Smell;

        /// <summary>
        /// Returns null when DocuEntries has no entry for this DocuId or the entry has no summary.
        /// The empty map leaves paramref names as written, and Clean collapses the layout
        /// whitespace.
        /// </summary>
        protected string GetSummary()
        {
            var docuNode = SymbolSource.DocuEntries.ValueOrDefault(DocuId);
            if (docuNode != null)
            {
                var summary = docuNode.Element("summary");

                if (summary != null)
                {
                    var replaceRegEx = summary.ReplaceRefs(ImmutableDictionary<string, string>.Empty);
                    return Clean(replaceRegEx);
                }
            }
            return null;
        }

        protected string GetRemarks()
        {
            var docuNode = SymbolSource.DocuEntries.ValueOrDefault(DocuId);
            if (docuNode != null)
            {
                var remarks = docuNode.Element("remarks");

                if (remarks != null)
                {
                    var replaceRegEx = remarks.ReplaceRefs(ImmutableDictionary<string, string>.Empty);
                    return Clean(replaceRegEx);
                }
            }
            return null;
        }

        /// <summary>
        /// String.Split keeps empty entries, so a tags value of "a, b" yields "a", "" and "b".
        /// </summary>
        protected ImmutableArray<string> GetTags()
        {
            var docuNode = SymbolSource.DocuEntries.ValueOrDefault(DocuId);
            if (docuNode != null)
            {
                var tags = docuNode.Element("tags");

                if (tags != null)
                {
                    return ImmutableArray.ToImmutableArray(tags.Value.Split(new[] { ' ', ',' }));
                }
            }
            return ImmutableArray<string>.Empty;
        }

        string Clean(string input)
        {
            // Only runs of two or more whitespace characters are collapsed: "Gets\n    the value "
            // becomes "Gets the value".
            return Regex.Replace(input, @"\s{2,}", " ").Trim();
        }

        /// <summary>
        /// Equality and hashing both use only InternedKey, so two symbols with the same key are
        /// equal even when their subclasses differ, and the hash stays consistent with Equals.
        /// </summary>
        public sealed override bool Equals(object obj)
        {
            return Equals(obj as ImportedCategorizableSymbol);
        }

        public sealed override int GetHashCode()
        {
            return InternedKey.GetHashCode();
        }

        public virtual bool Equals(ImportedCategorizableSymbol other)
        {
            return other != null && other.InternedKey == InternedKey;
        }

        /// <summary>
        /// Gives the raw documentation element for this DocuId, without the flattening done for
        /// Summary.
        /// </summary>
        public bool TryGetXMLHelp(out XElement xmlHelp)
        {
            return SymbolSource.DocuEntries.TryGetValue(DocuId, out xmlHelp);
        }
    }

    /// <summary>
    /// Imported definitions are never patched and have no node, referenced definitions or messages,
    /// so those members return empty values.
    /// </summary>
    abstract class ImportedDefinitionSymbol : ImportedCategorizableSymbol, IDefinitionSymbol
    {
        public ImportedDefinitionSymbol(Importer importer, IDefinition definition) : base(importer, definition)
        {

        }

        public IPlatformTypes PlatformTypes => Importer.PlatformTypes;
        INodeDefinition IDefinitionSymbol.Node => null;
        bool IDefinitionSymbol.IsPatched => false;
        IReadOnlyCollection<IDefinitionSymbol> IDefinitionSymbol.DirectlyReferencedDefinitions => Array.Empty<IDefinitionSymbol>();
        IEnumerable<Message> ISymbolWithMessages.Messages => Enumerable.Empty<Message>();
    }

    abstract class ImportedTypeSymbol : ImportedDefinitionSymbol, ITypeSymbol
    {
        ImmutableArray<IConcreteTypeSymbol> _directSuperTypes;
        ModuleSymbolSource _symbolSource;

        public ImportedTypeSymbol(Importer importer, ITypeDefinition typeDefinition) : base(importer, typeDefinition)
        {
        }

        public abstract ImportedConcreteTypeSymbol ContainingType { get; }
        public new ITypeDefinition Definition => base.Definition as ITypeDefinition;
        /// <summary>
        /// Primitive codes map directly. Anything else, including structs and primitive codes not
        /// listed, falls to enum, then delegate (FuncType), then interface, and finally ClassType.
        /// </summary>
        public override ElementKind Kind
        {
            get
            {
                switch (Definition.TypeCode)
                {
                    case PrimitiveTypeCode.Boolean: return ElementKind.BooleanType;
                    case PrimitiveTypeCode.Char: return ElementKind.CharType;
                    case PrimitiveTypeCode.Int8: return ElementKind.SByteType;
                    case PrimitiveTypeCode.Float32: return ElementKind.Float32Type;
                    case PrimitiveTypeCode.Float64: return ElementKind.Float64Type;
                    case PrimitiveTypeCode.Int16: return ElementKind.Int16Type;
                    case PrimitiveTypeCode.Int32: return ElementKind.Int32Type;
                    case PrimitiveTypeCode.Int64: return ElementKind.Int64Type;
                    case PrimitiveTypeCode.String: return ElementKind.StringType;
                    case PrimitiveTypeCode.UInt8: return ElementKind.ByteType;
                    case PrimitiveTypeCode.UInt16: return ElementKind.UInt16Type;
                    case PrimitiveTypeCode.UInt32: return ElementKind.UInt32Type;
                    case PrimitiveTypeCode.UInt64: return ElementKind.UInt64Type;
                    case PrimitiveTypeCode.Void: return ElementKind.VoidType;
                    default:
                        if (Definition.IsEnum) return ElementKind.EnumType;
                        if (Definition.IsDelegate) return ElementKind.FuncType;
                        if (Definition.IsInterface) return ElementKind.MutableInterfaceType;
                        return ElementKind.ClassType;
                }
            }
        }

        public bool IsRecursive
        {
            get { return false; }
        }

        /// <summary>
        /// Resolved through the Importer from the unit that defines this type, and cached after the
        /// first read.
        /// </summary>
        public override ModuleSymbolSource SymbolSource => InterlockedHelper.CacheNoLock(ref _symbolSource, () => Importer.LoadSymbolSourceFromUnitReference(TypeHelper.GetDefiningUnitReference(Definition)));

        protected override string GetName()
        {
            // Drops both the namespace and the containing type from the name.
            return TypeHelper.GetTypeName(Definition, NameFormattingOptions.OmitContainingNamespace | NameFormattingOptions.OmitContainingType | NameFormattingOptions.UseGenericTypeNameSuffix);
        }

        public ImmutableArray<IConcreteTypeSymbol> DirectSuperTypes => InterlockedHelper.CacheNoLock(ref _directSuperTypes, GetDirectSuperTypes);

        /// <summary>
        /// Interfaces have no base class in metadata, so Object is yielded first for them. Base
        /// classes come next and then interfaces, and each is resolved through the Importer; a
        /// result that is not a concrete type symbol comes through as null.
        /// </summary>
        protected virtual IEnumerable<IConcreteTypeSymbol> GetDirectSuperTypes()
        {
            var definition = Definition;

            if (definition.IsInterface)
                yield return Importer.PlatformTypes.Object;

            foreach (var typeReference in definition.BaseClasses)
                yield return Importer.GetTypeSymbol(typeReference) as IConcreteTypeSymbol;

            foreach (var typeReference in definition.Interfaces)
                yield return Importer.GetTypeSymbol(typeReference) as IConcreteTypeSymbol;
        }

        /// <summary>
        /// Filters the cached direct supertypes down to interfaces.
        /// </summary>
        public IEnumerable<IConcreteTypeSymbol> Interfaces => DirectSuperTypes.Where(t => t.IsInterface());

        /// <summary>
        /// Uses documentation-id formatting, the same key under which SymbolSource.DocuEntries is
        /// looked up.
        /// </summary>
        protected override string GetDocuId() => ImportHelper.GetDocuID(Definition);
    }
}
