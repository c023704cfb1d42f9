using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Linq;
using VL.Core.Utils;

namespace VL.Lang.Symbols
{
    /// <summary>
    /// One unit of building a definition. It ties the user model to the resolved definition, its
    /// patch, its messages and the items it depends on, and links to its previous item, parent and
    /// children.
    /// </summary>
    class BuildItem
    {
        /// <summary>
        /// The document this build item is represented in
        /// </summary>
        public DocSymbols Document;

        /// <summary>
        /// The PreCompilation this build item is compiled in 
        /// </summary>
        public PreCompilation Compilation => Document.Compilation;

        /// <summary>
        /// Contains all messages of the item and its children
        /// </summary>
        public ImmutableArray<Message> Messages = ImmutableArray<Message>.Empty;

        /// <summary>
        /// The descedants of this item
        /// </summary>
        public readonly List<BuildItem> Children = new List<BuildItem>();

        /// <summary>
        /// The user model this build item is created from (can be a node, a container inside a node or a new child/placeholder)
        /// </summary>
        public VL.Model.INodeDefinition DefinitionModel; 

        /// <summary>
        /// The current resolved patched symbol for the user model
        /// </summary>
        public PatchedCategorizableSymbol Definition { get; set; }

        /// <summary>
        /// Considers the user model to be complete. The first build item in a type context (the one created from the top level node) as well as those derived from replacement classes are always considered complete.   
        /// </summary>
        internal bool IsComplete;

        /// <summary>
        /// Indicates whether a definition is new, changed of had some changes in pins, otherwise just recycled. 
        /// </summary>
        internal ChangeType ChangeType;

        /// <summary>
        /// All sources this item is referencing
        /// </summary>
        internal HashSet<BuildItem> Outgoing;

        /// <summary>
        /// The explicit type parameters declared on the user node
        /// </summary>
        public readonly ImmutableArray<ITypeParameterSymbol> ExplicitTypeParameters;

        /// <summary>
        /// Whether this build item is the app's definition
        /// </summary>
        public bool IsApp => Definition.Parent is DocumentPatchSymbol || Definition.Parent is DocSymbols;

        /// <summary>
        /// A model for the resolved (fixed-up (injected properties etc.) and re-ordered) implementation for the user model
        /// </summary>
        public VL.Model.IPatch ImplementationModel;

        /// <summary>
        /// Typed version of the patch (null for system operations)
        /// </summary>
        public PatchSymbol Patch;

        /// <summary>
        /// The previous recompiled item for the same user node
        /// </summary>
        internal BuildItem PreviousItem;

        /// <summary>
        /// The parent item we're inside
        /// </summary>
        internal BuildItem ParentItem;

        /// <summary>
        /// Set if the user model directly refers to another node - current only relevant for recompilation
        /// </summary>
        public VL.Model.IElement UserModel;

        /// <summary>
        /// All referenced build items - current only relevant for recompilation
        /// </summary>
        internal HashSet<BuildItem> UserReferencedItems;

        /// <summary>
        /// Current resolver being used - current only relevant for recompilation
        /// </summary>
        internal Resolver Resolver;

        /// <summary>
        /// Cache for the lookup in GetSelfAsType for precompiled documents.
        /// </summary>
        private IConcreteTypeSymbol self;
        /// <summary>
        /// Whether the number of compile attempts have been exceeded - in which case we attempt to strip of this part of the code
        /// </summary>
        public bool CompileAttemptsExceeded;

        public BuildItem(VL.Model.IElement userModel, DocSymbols document, PatchedCategorizableSymbol definition, VL.Model.INodeDefinition node, BuildItem previousItem, BuildItem parentItem)
        {
            Document = document;
            UserModel = userModel;
            Definition = definition;
            DefinitionModel = node;
            PreviousItem = previousItem;

            // Fresh sets, so this item's dependencies start empty and are not shared with the
            // previous item.
            UserReferencedItems = new HashSet<BuildItem>();  
            Outgoing = new HashSet<BuildItem>();
            // Must be set before AreTypeParametersAllowed is read below, which checks it together
            // with Definition.
            ImplementationModel = GetPatch(node);
            ParentItem = parentItem;
            // Registering with the parent is what makes this item appear in the parent's Children.
            if (parentItem != null)
                parentItem.Children.Add(this);

            if (AreTypeParametersAllowed)
            {
                // New explicit type parameters owned by Definition, one per explicit parameter of
                // the patch.
                ExplicitTypeParameters = ImplementationModel.ExplicitTypeParameters
                    .Select(p => new TypeParameterSymbol(Definition, p, Definition.IsForeign) { IsExplicit = true })
                    .ToImmutableArray<ITypeParameterSymbol>();
            }
            else
            {
                ExplicitTypeParameters = ImmutableArray<ITypeParameterSymbol>.Empty;
            }
        }

        // Meant to defer computing the type particular parts such as type parameters
        // For such it copies the user model, previous model, parameters and sets the IsComplete flag if the user model is unchanged
        public BuildItem(DocSymbols document, BuildItem previousItem, VL.Model.INodeDefinition userModel, BuildItem parentItem)
        {
            // This constructor reuses the previous item's state. Outgoing and UserReferencedItems
            // are the same set instances, so dependencies added here also show up on the previous
            // item.
            Debug.Assert(userModel != null);

            Document = document;
            UserModel = userModel;
            DefinitionModel = previousItem.DefinitionModel;
            Patch = previousItem.Patch;
            Definition = previousItem.Definition;
            Outgoing = previousItem.Outgoing;
            UserReferencedItems = previousItem.UserReferencedItems;
            Messages = previousItem.Messages;
            Resolver = previousItem.Resolver;
            PreviousItem = previousItem;
            ParentItem = parentItem;
            if (parentItem != null)
                parentItem.Children.Add(this);
            // Type parameters are cloned rather than shared, so constraint changes on this item
            // leave the previous item's parameters untouched.
            ExplicitTypeParameters = CloneTypeParameters(document, previousItem.ExplicitTypeParameters);
            // Reference equality: the item counts as complete only when the very same user model
            // object is passed again.
            IsComplete = previousItem.UserModel == userModel;
            // Taken from the new user model, while DefinitionModel stays the previous item's.
            ImplementationModel = GetPatch(userModel);
        }

        public IConcreteTypeSymbol GetSelfAsType()
        {
            // A forward stands for another type, so that type is returned.
            if (Definition is PatchedTypeForwardSymbol forward)
                return forward.OriginalType;

            // Finds the type with the same UniqueId among the symbols of that name in the document
            // scope. A null result is not cached, so a failed lookup runs again on the next call.
            if (Document.IsPreCompiled)
            {
                return self ??= Document
                    .DocumentsOnlyScope
                    .Layers
                    .SelectMany(l => l.Entries)
                    .SelectMany(e => e.SymbolSource.DefinedSymbols[Definition.NameAndVersion.NamePart].OfType<IConcreteTypeSymbol>())
                    .FirstOrDefault(t => t.UniqueId == Definition.UniqueId);
            }

            // Null when the definition is not a concrete type.
            return Definition as IConcreteTypeSymbol;
        }

        /// <summary>
        /// The first patch child, or null if the node has none.
        /// </summary>
        static VL.Model.IPatch GetPatch(VL.Model.INodeDefinition node) => node.Children.OfType<VL.Model.IPatch>().FirstOrDefault();

        public override string ToString() => Definition.Name;

        static ImmutableArray<ITypeParameterSymbol> CloneTypeParameters(DocSymbols document, ImmutableArray<ITypeParameterSymbol> typeParameters)
        {
            // Nothing to clone for an empty list.
            if (typeParameters.None())
                return typeParameters;

            // Two phases are needed: every clone must be in the map before any constraint is
            // rewritten, since a constraint may name another parameter of the same list. For
            // example, T : U becomes T' : U'.
            var tempBuilder = Pooled.GetArrayBuilder<TypeParameterSymbol>();
            using (var substitutionMap = Pooled.GetDictionary<ITypeSymbol, ITypeSymbol>())
            {
                // Phase 1: Create the new type parameters and fill the lookup map
                foreach (var param in typeParameters)
                {
                    // We're not copying the type constraints as such but create a lazy semantic clone.
                    var substitution = new TypeParameterSymbol(param.Parent, param.Name, param.IsForeign);

                    // Phase 2 reads the constraints from the clone, so they come from this copy
                    // and still refer to the original parameters.
                    substitution.Copy(param);

                    substitutionMap.Add(param, substitution);
                    tempBuilder.Add(substitution);
                }

                // Phase 2: Adjust the type constraints on those cloned type parameters
                foreach (var param in tempBuilder.Value)
                {
                    var newList = Pooled.GetArrayBuilder<TypeConstraint>();
                    foreach (var c in param.TypeConstraints)
                    {
                        var updated = new TypeConstraint(
                            TypeExtensions.CreateCloneBySubstitution(c.SourceType, substitutionMap.Value),
                            TypeExtensions.CreateCloneBySubstitution(c.SinkType, substitutionMap.Value),
                            c.Relation,
                            c.ToBeRemovedSymbols,
                            c.Reason);

                        newList.Add(updated);
                    }
                    // Replaces the copied constraints with ones that refer to the clones.
                    param.TypeConstraints = newList.ToImmutableAndFree();
                }

                return ImmutableArray<ITypeParameterSymbol>.CastUp(tempBuilder.ToImmutableAndFree());
            }
        }

        /// <summary>
        /// The id that will be used for naming
        /// </summary>
        public uint Id => Definition.Element.Identity;

        /// <summary>
        /// Whether the definition belongs to the document of this build item
        /// </summary>
        public bool DefinitionIsNew => Definition.DocSymbols == Document;

        /// <summary>
        /// Whether the patch belongs to the document of this build item
        /// </summary>
        public bool PatchIsNew => Patch != null && Patch.DocSymbols == Document;

        /// <summary>
        /// Needs a fieldinclass for symbol generation
        /// </summary>
        public bool HasIndirectionInTargetCode => Definition.HasIndirectionInTargetCode;

        /// <summary>
        /// Types Parameters are either specified by User Model (which on it's own can be generic or not), or are preset, e.G. as in FromGenericType.
        /// </summary>
        internal bool AreTypeParametersAllowed
        {
            get
            {
                // Apps can not be generic
                if (IsApp)
                    return false;

                // Without a patch there are no explicit type parameters to take.
                if (ImplementationModel == null)
                    return false;

                return ImplementationModel.IsGeneric;
            }
        }

        /// <summary>
        /// Whether the user has an interface named "IStartup" and it resolves to the platform type
        /// </summary>
        public bool IsPartOfStartup
        {
            get
            {
                // Computed once on first access. Later changes to Definition or DefinitionModel do
                // not update the cached result.
                if (!isPartOfStartup.HasValue)
                {
                    isPartOfStartup = Compute();
                }
                return isPartOfStartup.Value;

                bool Compute()
                {
                    // Operations count as startup only through the register-services check.
                    if (Definition is IOperationDefinitionSymbol o)
                        return o.IsRegisterServices();

                    // The cheap name test runs first, so only interfaces named "IStartup" are
                    // resolved and compared with the platform type.
                    return Definition is PatchedConcreteTypeSymbol && DefinitionModel.Interfaces.Any(i =>
                        i.Name == "IStartup" && 
                        VL.Model.TypeReferenceHelpers.Resolve(i, Document.TypeForwardResolver, false, true).ResolvedSymbol == Document.PlatformTypes.IStartup);
                }
            }
        }

        private bool? isPartOfStartup;

        public void AddDependency(IDefinitionSymbol definition)
        {
            // Definitions without a build item in this compilation are not recorded as
            // dependencies.
            if (Compilation.TryGetBuildItem(definition, out var bi))
            {
                Outgoing.Add(bi);
            }
        }

        /// <summary>
        /// Whether this or any of its child items had an error
        /// </summary>
        public bool HasErrors => !Messages.IsDefaultOrEmpty && Messages.Any(m => m.FlowToParent);
    }
}
