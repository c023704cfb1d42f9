/*
 * Provides the shared base for patched symbols that carry a name, a category and smell flags. The
 * constructor splits the incoming name into its name and smell parts. The category values are
 * computed lazily from the canvas's default category, falling back to root. During a build,
 * InitFrom adds the obsolete smell, and the Compute methods set IsUnused. IsAlreadyDefined can
 * only be read after ComputeIsAlreadyDefinedState has run. CollectMessages reports duplicates,
 * obsolescence and a summary of child errors.
 */
using System;
using System.Buffers;
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Microsoft.CodeAnalysis;
using VL.Core;
using VL.Core.Utils;
using VL.Lib.Animation;
using VL.Model;

namespace VL.Lang.Symbols
{
    internal abstract class PatchedCategorizableSymbol : PatchedCompoundSymbol, ICategorizableSymbol, INamedSymbol, ISymbol, IDefinitionSymbol, ITaggedInfo, IInfo
    {
        string global::VL.Lang.Symbols.ICategorizableSymbol.FilePath => global::VL.Lang.Symbols.ICategorizableSymbolDefaults.FilePath(this);

        string global::VL.Lang.Symbols.ICategorizableSymbol.LookupKey => global::VL.Lang.Symbols.ICategorizableSymbolDefaults.LookupKey(this);

        NameAndVersion FName;
        protected SymbolSmell FSmell;
        CategoryAndSmell? FParentCategory;
        CategoryAndSmell? FDefaultCategoryForNodes;
        bool? FIsAlreadyDefined;

        internal PatchedCategorizableSymbol(PatchedSymbol parent, VL.Model.ICompound element, VL.Model.NameAndVersion name, SymbolSmell aspects)
            : base(parent, element)
        {
            // Smell encoded in the name is kept, and the aspects passed in are OR-ed on top.
            NameVersionAndSmell.Split(name, out FName, out FSmell);
            FSmell |= aspects;
        }

        public CategoryAndSmell DefaultCategoryForNodes
        {
            // GetDefaultCategoryForNodes reads ParentCategory and Smell, so the parent category is
            // resolved first; the result is cached after the first read.
            get => FDefaultCategoryForNodes ?? (FDefaultCategoryForNodes = GetDefaultCategoryForNodes((DocSymbols.Canvas?.DefaultCategoryForNodes) ?? CategoryAndSmell.Root));
        }

        public sealed override string Name => (string)NameAndVersion;

        public virtual NameAndVersion NameAndVersion => FName;

        NameAndVersion ICategorizableSymbol.OriginalName => (this as ICategorizableSymbol).Name;

        public CategoryAndSmell ParentCategory => FParentCategory ?? InterlockedHelper.Init(ref FParentCategory, GetParentCategory((DocSymbols.Canvas?.DefaultCategoryForNodes) ?? CategoryAndSmell.Root));

        public CategoryAndSmell OriginalCategory => ParentCategory;

        Category _FMetadataCategory;
        public Category MetadataCategory
        {
            get
            {
                Category Compute()
                {
                    var parent = ParentCategory;
                    // The full name joins the document's metadata category and the parent category
                    // with a dot.
                    return Category.GetCategoryForFullName($"{DocSymbols.MetadataCategory}.{parent.Category}");
                }
                return _FMetadataCategory ?? (_FMetadataCategory = Compute());
            }
        }

        public virtual SymbolSmell Smell => ParentCategory.Smell | FSmell;
        /// <summary>
        /// Reading the nullable's Value throws InvalidOperationException until
        /// ComputeIsAlreadyDefinedState has run; NeedsToComputeAlreadyDefinedState reports whether
        /// that is still pending.
        /// </summary>
        internal bool IsAlreadyDefined => FIsAlreadyDefined.Value;

        NameAndVersion ICategorizableSymbol.Name => NameAndVersion;
        public virtual bool IsPatched => true;
        public virtual bool HasIndirectionInTargetCode => false;

        ImmutableArray<Message> IDefinitionSymbol.Messages => ImmutableArray<Message>.Empty;

        public abstract string Summary { get; }

        public abstract string Remarks { get; }

        public abstract ImmutableArray<string> Tags { get; }

        public abstract VL.Model.INodeDefinition Node { get; }

        internal virtual void InitFrom(BuildItem item)
        {
            if (this.GetObsoleteAttribute(DocSymbols.PlatformTypes) is not null)
                FSmell |= SymbolSmell.IsObsolete;
        }

        internal abstract void InitWithDefaults(BuildItem item);

        internal virtual void ComputeUnusedState(BuildItem item)
        {
            // A symbol is unused if the base check, the subclass check or the exceeded compile
            // attempts say so. GetIsUnused is sealed to false here, so subclasses extend the check
            // through GetIsUnusedSafe.
            IsUnused = base.GetIsUnused() || GetIsUnusedSafe() || item.CompileAttemptsExceeded;
        }

        internal virtual void ComputeIsAlreadyDefinedState(BuildItem item)
        {
            // Symbols of a precompiled document are never flagged as duplicates; a flagged
            // duplicate is also marked unused.
            FIsAlreadyDefined = !DocSymbols.IsPreCompiled && GetIsAlreadyDefined(item);
            if (FIsAlreadyDefined.Value)
                IsUnused = true;
        }

        internal bool NeedsToComputeAlreadyDefinedState => FIsAlreadyDefined is null;

        protected abstract bool GetIsAlreadyDefined(BuildItem item);

        protected override string GetMetadataName() => NameAndVersion.GetNameForTextualCode();

        protected virtual CategoryAndSmell GetParentCategory(CategoryAndSmell root)
        {
            // Uses the nearest categorizable ancestor's default category, or root. An explicit
            // node category replaces it but keeps the default's smell.
            var defaultCategory = PatchAndDataflowHelpers.GetAncestor<ICategorizableSymbol>(this)?.DefaultCategoryForNodes ?? root;
            if (this.Node.Category is null)
                return defaultCategory;
            return Category.GetCategoryAndSmell(this.Node.Category, defaultCategory.Smell);
        }

        protected virtual CategoryAndSmell GetDefaultCategoryForNodes(CategoryAndSmell root)
        {
            // Nodes inside default to a category named after this symbol under its parent
            // category, carrying this symbol's smell without the obsolete flag.
            return Category.GetCategoryAndSmell(Name, ParentCategory, Smell & ~SymbolSmell.IsObsolete);
        }

        protected sealed override bool GetIsUnused() => false;

        protected virtual bool GetIsUnusedSafe() => false;

        internal override void CollectMessages(MessageCollectionContext context)
        {
            if (IsAlreadyDefined)
                context.Report(NewMessage(Element, MessageSeverity.Error, "A definition with the same name and category already exists in this document."));

            if (this.GetObsoleteAttribute(DocSymbols.PlatformTypes) is { } obsolete)
                context.Report(NewMessage(Element,
                    obsolete.IsError ? MessageSeverity.Error : MessageSeverity.Warning,
                    obsolete.Message));

            // Child messages are gathered in a sub-context first. If any flow to the parent, one
            // summary error is reported at their highest severity before the child messages are
            // passed on.
            var messages = context.CollectMessagesInSubContext(c => base.CollectMessages(c));
            if (messages.Any(m => m.FlowToParent))
            {
                context.Report(NewMessage(Element,
                    messages.Where(m => m.FlowToParent).MaxSeverity(),
                    "The patch has errors.",
                    "",
                    VL.Lang.Properties.M.RightClickOpen,
                    "",
                    true,
                    true));
            }
            context.ReportRange(messages);

            CollectAttributeMessages(context);
        }
    }
}
