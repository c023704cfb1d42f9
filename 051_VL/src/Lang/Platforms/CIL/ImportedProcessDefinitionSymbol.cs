/*
 * Describes an imported process node whose operations are picked by the list of operation names in
 * its node attribute. These fragments are looked up lazily among the containing type's operation
 * definitions. They supply the node's type parameters and, concatenated, its signature check text.
 * Outputs are built once by a compiler helper, which shows the state output depending on the
 * attribute. The parameter pin map is always empty.
 */
using Microsoft.Cci;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using VL.Core;
using VL.Lang.Patching;
using VL.Lang.Symbols;
using VL.Model;
using VL.TypeImporter;

namespace VL.Lang.Platforms.CIL
{
    internal sealed class ImportedProcessDefinitionSymbol : ImportedNodeDefinitionSymbol, IProcessDefinitionSymbol
    {
        private NodeAttribute _nodeAttribute;
        private ImmutableArray<IPinDefinitionSymbol> _inputs;
        private ImmutableArray<IPinDefinitionSymbol> _outputs;
        private ImmutableArray<IOperationDefinitionSymbol> _fragments;
        private Dictionary<IPinDefinitionSymbol, IPinDefinitionSymbol> _fragmentPinMap;
        
        /// <summary>
        /// The attribute is passed to the base class in a new TIMember and is also kept in
        /// _nodeAttribute, which GetNodeAttribute returns.
        /// </summary>
        public ImportedProcessDefinitionSymbol(ImportedConcreteTypeSymbol containingType, NodeAttribute nodeAttribute)
            : base(containingType, containingType.Definition, member: new TIMember() { NodeAttribute = nodeAttribute })
        {
            _nodeAttribute = nodeAttribute;
        }

        public new ITypeDefinition Definition => base.Definition as ITypeDefinition;

        /// <summary>
        /// Checked types are taken from the containing type.
        /// </summary>
        public override ImmutableArray<uint> CheckedTypes => ContainingType.CheckedTypes;

        /// <summary>
        /// Resolved once on first access; the fragment order follows the attribute's operation
        /// names, not the order of the type's operations.
        /// </summary>
        public IReadOnlyList<IOperationDefinitionSymbol> Fragments => InterlockedHelper.CacheNoLock(ref _fragments, GetProcessFragments);

        public override bool HiddenForGUI => NodeAttribute.Hidden;

        public override bool IsBoundToType => true;

        public override ElementKind Kind => ElementKind.ProcessFlag;

        public override T Dispatch<T>(ISymbolVisitor<T> visitor) => visitor.Visit(this);

        protected override string CheckSignature()
        {
            // Appends the signature check text of each fragment that is an
            // ImportedDefinitionSymbol; other fragments add nothing, and having no fragments
            // yields an empty string.
            var retVal = string.Empty;
            // Process the forkes
            foreach (var item in Fragments.OfType<ImportedDefinitionSymbol>())
            {
                retVal += item.SignatureCheck;
            }
            return retVal;
        }

        protected override IEnumerable<IPinDefinitionSymbol> CreateOutputs()
        {
            // Cached in _outputs, so repeated calls return the same pin symbols.
            return InterlockedHelper.Cache(ref _outputs, () =>
                Compiler.Helpers.CreateProcessOutputs(this, NodeAttribute.ShowStateOutputOfProcessNode));
        }

        protected override ImmutableArray<IPinDefinitionSymbol> CreateParameterPinMap()
        {
            return ImmutableArray<IPinDefinitionSymbol>.Empty;
        }

        protected override Category GetCategory()
        {
            return ContainingType.ParentCategory;
        }

        protected override IEnumerable<ITypeParameterSymbol> CreateGenericParameters()
        {
            // Only fragments have type parameters
            return Fragments.SelectMany(f => f.TypeParameters);
        }

        protected override NodeAttribute GetNodeAttribute()
        {
            return _nodeAttribute;
        }

        private IEnumerable<IOperationDefinitionSymbol> GetProcessFragments()
        {
            var operations = ContainingType.OperationDefinitions;

            foreach (var opName in NodeAttribute.Operations)
            {
                // The operation name and the attribute name are both lowercased before comparing,
                // so the match ignores case. Unused operations are skipped, and a name with no
                // match is silently dropped.
                var operation = operations
                    .FirstOrDefault(o => o.Name.NamePart.ToLower() == opName.ToLower() && !o.IsUnused);
                if (operation != null)
                    yield return operation;
            }
        }
    }
}
