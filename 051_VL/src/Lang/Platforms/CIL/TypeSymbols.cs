/*
 * Symbols for .NET types imported through the CCI metadata model, with one class each for
 * record-like types with fields, for interfaces and for enums. A shared base class builds the type
 * attribute and the process node attributes. It starts from values taken from the definition
 * itself, then applies either the supplied import description or the attributes found on the type.
 * The sealed subclasses add the members for their kind and route visitors to the matching Visit
 * overload. Enum and interface symbols compute some values lazily and cache them in fields.
 */
using Microsoft.Cci;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using VL.Core;
using VL.Lang.PlatformServices;
using VL.Lang.Symbols;
using VL.Model;
using VL.Signals;
using VL.TypeImporter;

namespace VL.Lang.Platforms.CIL
{
    abstract class ImportedNamedTypeSymbol : ImportedConcreteTypeSymbol
    {
        public ImportedNamedTypeSymbol(ModuleSymbolSource symbolSource, INamedTypeDefinition typeDefinition, TIType importDescription) 
            : base(symbolSource, typeDefinition, importDescription)
        {
        }

        public new INamedTypeDefinition Definition => base.Definition as INamedTypeDefinition;

        protected override TypeAttribute GetTypeAttribute()
        {
            // The defaults are the type's own name and a category derived from its namespace; the
            // chosen attribute is then applied over them through Override.
            var namespaceName = Definition.GetDefiningNamespace().GetNamespaceName(NameFormattingOptions.None);
            var result = new TypeAttribute()
            {
                Name = Definition.Name.Value,
                Category = ImportHelper.NamespaceNameToCategoryName(namespaceName)
            };

            TypeAttribute attribute;
            if (ImportDescription != null)
                attribute = ImportDescription.TypeAttribute;
            else
            {
                // Without an import description, the type must carry the type attribute, because
                // First throws when no attribute matches the key.
                var typeAttributeKey = Host.TypeAttributeType.InternedKey;
                attribute = Definition.Attributes.First(a => a.Type.InternedKey == typeAttributeKey)
                    .ToTypeAttribute();
            }

            result.Override(attribute);
            return result;
        }

        protected override IEnumerable<NodeAttribute> GetProcessNodeAttributes()
        {
            IEnumerable<NodeAttribute> processNodes;
            if (ImportDescription != null)
                processNodes = ImportDescription.ProcessNodes;
            else
            {
                var nodeAttributeKey = Host.NodeAttributeType.InternedKey;
                processNodes = Definition.Attributes
                    .Where(a => a.Type.InternedKey == nodeAttributeKey)
                    .Select(c => c.ToNodeAttribute());
            }

            // Only ProcessNodes from an import description can be null here; the Where query above
            // never returns null.
            if (processNodes == null)
                yield break;

            foreach (var processNode in processNodes)
            {
                // Each node starts with the type's name, which the attribute's own values can then
                // override, giving one node per entry.
                var node = new NodeAttribute();
                node.Name = Definition.Name.Value;
                node.Override(processNode);
                yield return node;
            }
        }
    }

    sealed class ImportedProductTypeSymbol : ImportedNamedTypeSymbol, IProductTypeSymbol
    {
        public ImportedProductTypeSymbol(ModuleSymbolSource symbolSource, INamedTypeDefinition typeDefinition, TIType importDescription)
            : base(symbolSource, typeDefinition, importDescription)
        {
        }

        protected override IEnumerable<IFieldDefinitionSymbol> CreateFields()
        {
            // Only product, interface and product-type structures expose fields, and any other
            // structure yields none. Of the definition's fields, only those that ImportHelper
            // reports as public and visible become field symbols.
            var kind = TypeAttribute.KnownTypeStructure;
            if (kind != KnownTypeStructure.ProductType && 
                kind != KnownTypeStructure.Interface && 
                kind != KnownTypeStructure.Product)
                yield break;;
     
            foreach (var field in Definition.Fields
                                    .Where(f => ImportHelper.IsPublicAndVisible(f)))
            {
                yield return new ImportedFieldDefinitionSymbol(this, field);
            }
        }

        public override ConcreteTypeInstanceSymbol CreateInstance(IReadOnlyList<ITypeSymbol> arguments, IConcreteTypeSymbol containingType)
        {
            return new ProductTypeInstanceSymbol(this, arguments, containingType);
        }

        public override T Dispatch<T>(ISymbolVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }

        public override T Dispatch<T>(ITypeVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }
    }

    sealed class ImportedInterfaceTypeSymbol : ImportedNamedTypeSymbol, IInterfaceTypeSymbol
    {
        public ImportedInterfaceTypeSymbol(ModuleSymbolSource symbolSource, INamedTypeDefinition typeDefinition, TIType importDescription)
            : base(symbolSource, typeDefinition, importDescription)
        {
        }

        /// <summary>
        /// True only when every public member became an operation and every base interface is
        /// itself fully imported; only a true result is cached, a false one is recomputed on the next query.
        /// </summary>
        public bool IsFullyImported
            => InterlockedHelper.CacheNoLock(ref _isFullyImported, () =>
            {
                // Not ready if we didn't import all operations
                if (Helpers.GetMembers(Definition, Host.NameTable, TypeMemberVisibility.Public).Count() != OperationDefinitions.Count)
                    return false;

                // Not ready if base interface not yet imported
                foreach (var baseInterface in Definition.GetInheritedInterfaces())
                {
                    // A lookup that does not produce an ImportedInterfaceTypeSymbol is treated the
                    // same as a base that is not yet imported.
                    var baseSymbol = Importer.GetImportedTypeSymbol(baseInterface.UninstantiateAndUnspecialize()) as ImportedInterfaceTypeSymbol;
                    // A base interface not yet imported yields false, which is not kept so a later
                    // query checks again once the base is imported.
                    if (baseSymbol == null || !baseSymbol.IsFullyImported)
                        return false;
                }

                return true;
            }) || (_isFullyImported = null) != null;
        bool? _isFullyImported;


        public override ConcreteTypeInstanceSymbol CreateInstance(IReadOnlyList<ITypeSymbol> arguments, IConcreteTypeSymbol containingType)
        {
            return new InterfaceTypeInstanceSymbol(this, arguments, containingType);
        }

        public override T Dispatch<T>(ISymbolVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }

        public override T Dispatch<T>(ITypeVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }
    }

    sealed class ImportedEnumTypeSymbol : ImportedNamedTypeSymbol, IEnumTypeSymbol
    {
        public ImportedEnumTypeSymbol(ModuleSymbolSource symbolSource, INamedTypeDefinition typeDefinition, TIType importDescription) : 
            base(symbolSource, typeDefinition, importDescription)
        {

        }

        /// <summary>
        /// Enum values carry no mutable state, so the definition is reported as immutable.
        /// </summary>
        public override bool IsImmutableDefinition => true;

        /// <summary>
        /// This is the enum's underlying type as a symbol. The as-cast gives null if the importer
        /// returns a symbol that is not concrete.
        /// </summary>
        public IConcreteTypeSymbol BaseType => InterlockedHelper.CacheNoLock(ref _baseType, () => Importer.GetTypeSymbol(this.Definition.UnderlyingType.ResolvedType) as IConcreteTypeSymbol);
        IConcreteTypeSymbol _baseType;

        /// <summary>
        /// Only compile-time constant fields count. The index is the position among those fields,
        /// not the enum value; for example, fields A = 1 and B = 4 give entries (A, 0, 1) and (B,
        /// 1, 4).
        /// </summary>
        public IEnumerable<EnumEntry> Entries => _entries.Cache(() =>
            this
                .Definition
                .Fields
                .Where(f => f.IsCompileTimeConstant)
                .Select((f, index) => new EnumEntry(f.Name.Value, index, f.CompileTimeValue.Value)));
        ImmutableArray<EnumEntry> _entries;

        protected override IEnumerable<IConcreteTypeSymbol> GetDirectSuperTypes()
        {
            // The underlying type is listed first, ahead of the super types reported by the base
            // class.
            yield return BaseType;
            foreach (var base_ in base.GetDirectSuperTypes())
                yield return base_;
        }

        protected override IEnumerable<IOperationDefinitionSymbol> CreateOperationDefinitions()
        {
            var nameTable = Host.NameTable;
            var type = Definition;

            // Operators
            yield return Wrap(new BuiltInMethodDefinition(Host, type, nameTable.OpEquality, null, null));
            yield return Wrap(new BuiltInMethodDefinition(Host, type, nameTable.OpInequality, null, null));

            yield return Wrap(new BuiltInMethodDefinition(Host, type, nameTable.OpBitwiseAnd, null, null));
            yield return Wrap(new BuiltInMethodDefinition(Host, type, nameTable.OpBitwiseOr, null, null));
            yield return Wrap(new BuiltInMethodDefinition(Host, type, nameTable.OpExclusiveOr, null, null));

            foreach (var f in base.CreateOperationDefinitions())
                yield return f;
        }

        private IOperationDefinitionSymbol Wrap(BuiltInMethodDefinition method)
        {
            return new ImportedMethodOperationDefinitionSymbol(this, method, null);
        }

        public override ConcreteTypeInstanceSymbol CreateInstance(IReadOnlyList<ITypeSymbol> arguments, IConcreteTypeSymbol containingType)
        {
            // Enums are never instantiated with type arguments, so any attempt throws.
            throw new NotSupportedException();
        }

        public override T Dispatch<T>(ISymbolVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }

        public override T Dispatch<T>(ITypeVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }
    }
}
