/*
 * Represents a patched definition that forwards an imported type. InitWithDefaults resolves the
 * element's type annotation and, for an imported concrete type, claims it by writing this symbol's
 * name, category, smell, kind flags and documentation onto that type. The claim is tracked through
 * the type's _lastForwarder id. A conflicting claim is kept as an error string that
 * CollectMessages reports. When ForwardAllNodes is set, GetOperationsForLookup exposes the
 * imported type's operations, except those whose names are taken by child region operations.
 * InitWithDefaults sets OriginalType and ForwardedTypeResolveResult, so it must run before the
 * lookup, message and unused checks read them.
 */
using VL.Core;
using VL.Core.Utils;
using System.Collections.Immutable;
using VL.Model;
using VL.Lang.Platforms.Roslyn;

namespace VL.Lang.Symbols
{
    sealed class PatchedTypeForwardSymbol : PatchedCategorizableSymbol
    {
        /// <summary>
        /// Set only when another build item still in the compilation already forwarded the resolved
        /// type; when non-null, CollectMessages reports it and GetIsUnusedSafe returns true.
        /// </summary>
        string? FForwardingError;

        public PatchedTypeForwardSymbol(DocSymbols documentSymbol, PatchedSymbol parent, INodeDefinition element)
            : base(parent, element, element.Name, element.Aspects)
        {
            DocSymbols = documentSymbol;
            // Falls back to the dummy patch when the element has no child patch, so PatchReference
            // is never null.
            var patch = element.Children.OfType<IPatch>().FirstOrDefault() ?? Dummy.Patch;
            PatchReference = new PatchReferenceSymbol(this, patch);
            // The patch reference is the only child symbol this forward exposes.
            Symbols = ImmutableArray.Create<ISymbol>(PatchReference);
        }

        public new INodeDefinition Element => (FElement as INodeDefinition)!;

        public override DocSymbols DocSymbols { get; }

        public PatchReferenceSymbol PatchReference { get; }

        /// <summary>
        /// Documentation written on the forward element wins; otherwise the imported type's
        /// documentation is used if that type implements IInfo.
        /// </summary>
        public override string? Summary => Element.Summary ?? (OriginalType as IInfo)?.Summary;
        public override string? Remarks => Element.Remarks ?? (OriginalType as IInfo)?.Remarks;
        public override System.Collections.Immutable.ImmutableArray<string> Tags => Element.Tags;

        public override INodeDefinition Node => Element;

        public override ImmutableArray<ISymbol> Symbols { get; }

        public override ElementKind Kind => Element.Kind;

        /// <summary>
        /// Keeps its default value when the element has no TypeReference annotation; otherwise it
        /// holds the result even when resolution failed, for CollectMessages to report.
        /// </summary>
        public ResolveResult<ITypeSymbol> ForwardedTypeResolveResult { get; private set; }

        /// <summary>
        /// Holds null! only until InitWithDefaults runs, which first sets the dummy type and
        /// replaces it only with a resolved imported concrete type.
        /// </summary>
        public IConcreteTypeSymbol OriginalType { get; private set; } = null!;

        public KnownTypeStructure KnownTypeStructure => Element.StructureOfTypeDefinition;

        public bool ForwardAllNodes => Element.ForwardAllNodesOfTypeDefinition;

        public bool IsImmutable => Kind.HasFlagFast(ElementKind.ImmutableTypeFlag);

        public override T Dispatch<T>(ISymbolVisitor<T> visitor) => default!;

        protected override bool GetIsAlreadyDefined(BuildItem item)
        {
            // Looks up types with this name in the parent category; more than one candidate counts
            // as a duplicate definition.
            var reference = new TypeReference((VL.Model.NameAndVersion)Name, new FullNameCategoryReference(ParentCategory.Category.FullName), ElementKind.TypeFlag);
            var candidates = item.Document.ResolverToFindDuplicates.GetCandidates(reference, true, false, false);
            return candidates.Length > 1;
        }

        internal override void InitWithDefaults(BuildItem item)
        {
            // Reset first, so a missing annotation or a non-imported resolve result leaves the
            // dummy type in place.
            OriginalType = Dummy.TypeSymbol;
            if (Element.TypeAnnotation is not TypeReference typeReference)
                return;

            ResolveResult<ITypeSymbol> resolveResult = TypeReferenceHelpers.Resolve(typeReference, item.Document.TypeForwardResolver, true, true);
            ForwardedTypeResolveResult = resolveResult;
            // Only imported concrete types can be forwarded; any other result returns early and
            // keeps the dummy.
            if (resolveResult.ResolvedSymbol is not ImportedConcreteTypeSymbol type)
                return;

            // PreBuilt documents cannot be forwarded by other documents
            if (!item.Document.IsPreCompiled)
            {
                var id = type._lastForwarder;
                // The claim is taken when no one has claimed the type, when this symbol already
                // claimed it on an earlier init, or when the previous claimant's build item no
                // longer exists in the compilation; any other claimant produces the error in the
                // else branch.
                if (id == default(UniqueId) || id == UniqueId || item.Compilation.GetBuildItem(id) == null)
                {
                    type._lastForwarder = UniqueId;

                    // Update name including version etc.
                    type.NameAndVersion = NameAndVersion;
                    type.ParentCategory = ParentCategory;
                    type.Smell = Smell;

                    // Update kind
                    type.ResetKind();
                    // ResetKind runs before the structure flags are OR-ed in, so the kind from an
                    // earlier structure does not linger.
                    type.Kind |= Element.StructureOfTypeDefinition.ToElementKind();

                    // Immutable state
                    if (IsImmutable) type.Kind |= ElementKind.ImmutableTypeFlag;

                    // User documentation
                    if (Element.Summary != null)
                        type.Summary = Element.Summary;
                    if (Element.Remarks != null)
                        type.Remarks = Element.Remarks;

                    // Refresh
                    type.UpdateMembers();
                }
                else
                {
                    var alreadyForwardedBy = item.Compilation.GetBuildItem(id);
                    FForwardingError = $"The type {type.OriginalName} has already been forwarded by {alreadyForwardedBy.Definition.Name} in document {alreadyForwardedBy.Document}.";
                }
            }

            // Reached even for precompiled documents and failed claims, so lookups still see the
            // imported type's operations.
            OriginalType = type;
        }

        private BuildItem GetSelf(PreCompilation compilation)
        {
            return compilation.GetBuildItem(UniqueId);
        }

        private IEnumerable<BuildItem> GetDirectChildOps(BuildItem self)
        {
            return self.Children.Where(x => x.Definition is RegionOperationDefinitionSymbol);
        }

        /// <summary>
        /// Yields nothing unless ForwardAllNodes is set. For example, if a child region operation
        /// is named Update, the imported Update is skipped and the patched one takes its place.
        /// </summary>
        public IEnumerable<IOperationDefinitionSymbol> GetOperationsForLookup(BuildItem self)
        {
            if (ForwardAllNodes)
            {
                if (OriginalType == null)
                    yield break;

                using var reservedNames = Pooled.GetHashSet<string>();
                foreach (var c in GetDirectChildOps(self))
                {
                    reservedNames.Add(c.Definition.NameAndVersion.NamePart);
                }

                foreach (var o in OriginalType.OperationDefinitions)
                {
                    if (!reservedNames.Contains(o.Name))
                        yield return o;
                }
            }
        }

        /// <summary>
        /// Returns the same child operation names that GetOperationsForLookup reserves.
        /// </summary>
        internal IEnumerable<string> GetOperationsToHide(PreCompilation compilation)
        {
            var self = GetSelf(compilation);
            return from o in GetDirectChildOps(self)
                   select o.Definition.NameAndVersion.NamePart;
        }

        internal IEnumerable<IOperationDefinitionSymbol> GetUserOperations(PreCompilation compilation)
        {
            var self = GetSelf(compilation);
            return from r in GetDirectChildOps(self).Select(x => x.Definition).OfType<IOperationDefinitionSymbol>()
                   select r;
        }

        internal override void CollectMessages(MessageCollectionContext context)
        {
            // At most one of these errors is reported per call, in this order of priority; base
            // messages are collected in every case.
            if (Element.TypeAnnotation == null)
            {
                context.Report(NewMessage(Element, MessageSeverity.Error, "Missing type annotation."));
            }
            else if (!ForwardedTypeResolveResult.Success)
            {
                context.Report(NewMessage(Element, MessageSeverity.Error, ForwardedTypeResolveResult.ErrorMessage));
            }
            else if (FForwardingError != null)
            {
                context.Report(NewMessage(Element, MessageSeverity.Error, FForwardingError));
            }

            base.CollectMessages(context);
        }

        protected override bool GetIsUnusedSafe()
        {
            if (base.GetIsUnusedSafe())
                return true;

            // A forward that failed to resolve or to claim its type counts as unused; otherwise
            // usage follows the imported type.
            if (!ForwardedTypeResolveResult.Success || FForwardingError != null)
                return true;

            return OriginalType.IsUnused;
        }

        protected override string GetMetadataName()
        {
            return base.GetMetadataName() + "_F";
        }
    }
}
