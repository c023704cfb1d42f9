using Microsoft.CodeAnalysis;
using System;
using System.Collections.Generic;
using System.Linq;
using VL.Core.Utils;
using VL.Model;

namespace VL.Lang.Symbols
{
    /// <summary>
    /// Base class for sub-patches.
    /// </summary>
    abstract class SubPatchSymbol : PatchSymbol
    {
        /// <summary>
        /// DocSymbols comes from rootPatch. Sub-patches are always stateful.
        /// </summary>
        public SubPatchSymbol(MasterPatchSymbol parent, IPatch? patch, PatchSymbol rootPatch) 
            : base(rootPatch.DocSymbols, parent, patch, rootPatch)
        {
            IsStateful = true;
        }

        public new MasterPatchSymbol Parent => (FParent as MasterPatchSymbol)!;

        public sealed override ElementKind Kind => ElementKind.SubPatchFlag;

        public new MasterPatchSymbol MasterPatch => Parent;

        /// <summary>
        /// The owner of the master patch; null when that owner is not a node.
        /// </summary>
        public INodeSymbol? ContextNode => Parent.Parent as INodeSymbol;

        /// <summary>
        /// Does this patch create the nodes context?
        /// </summary>
        public bool IsCreate => Name == "Create";

        /// <summary>
        /// Does this patch destroy the nodes context?
        /// </summary>
        public bool IsDestroy => Name == "Dispose";

        /// <remarks>
        /// By default in Kill and Jump mode non-default sub patches with the same name are executed starting with the right-most (bottom) one.
        /// </remarks>
        internal int Order { get; set; }

        /// <summary>
        /// 0 - CodeFactory<br/>
        /// 1 - DefaultOperation<br/>
        /// 2 - All other operations<br/>
        /// 3 - DestroyContext
        /// </summary>
        public int Priority
        {
            // Create 0, CreateDefault 1, Dispose 3, any other name 2.
            get
            {
                switch (Name)
                {
                    case "Create":
                        return 0;
                    case "CreateDefault":
                        return 1;
                    case "Dispose":
                        return 3;
                    default:
                        return 2;
                }
            }
        }

        internal override void CollectMessages(MessageCollectionContext context)
        {
            base.CollectMessages(context);
            // An Order of 0 is reported as an unknown sub-patch, with the warning on the patch and
            // on each of its pins.
            if (Order == 0)
            {
                var error = $"Unknown subpatch {Name}";
                context.Report(NewMessage(Element, MessageSeverity.Warning, error));
                foreach (var pin in Pins)
                {
                    context.ReportRange(pin.GeneratePinMessages(MessageSeverity.Warning, error));
                }
            }
        }

        protected override ExecutionGraph GetGraph() => PatchAndDataflowHelpers.GetExecutionGraph(this, true);

        /// <summary>
        /// Seeds not in sub-dependency but not always needed anywhere.<br/>
        /// In sub-dependencies the context defining symbols are automatically considered.
        /// </summary>
        public IEnumerable<ISymbol> GetSeeds(BuildContext context, bool includeUnassigned)
        {
            // Pins always seed, even when nothing is linked to them.
            foreach (var pin in Pins)
            {
                yield return pin;
            }

            var symbolLookup = context.SymbolMap;

            // Get touched bindings in patch
            foreach (var e in Patch.Children)
            {
                // Children are looked up by identity; elements without a symbol are skipped.
                if (symbolLookup.TryGetValue(e.Identity, out var binding))
                {
                    yield return binding;
                }
            }

            // Get touched links
            foreach (var pid in Patch.ParticipatingElements)
            {
                if (symbolLookup.TryGetValue(pid, out var symbol))
                {
                    if (symbol is ILinkSymbol link)
                    {
                        // If the link is written by this patch - add it to the seeds

                        // Consider:
                        //
                        // Init
                        //   Control.IfThenElse(_ -> @assign)
                        //     Create -> @reset
                        //   Throttle.Reset (True -> @reset, Leave -> @assign)
                        //   Do
                        //     Throttle.Execute(Enqueue -> @assign)
                        //
                        // Both sub-patches "Create" and "Do" cause the "Assign" link to be updated
                        // but each of them updates it from a different source patch.
                        if (link.DataSource.SourcePatch == Parent)
                            yield return link;
                    }
                    else
                    {
                        // This should really only trigger when the link is a symbol updated in place like a red-red link (no symbol created).
                        yield return symbol;
                    }
                }
            }

            // These are the master's symbols, so Create and Dispose seed the fragments of every
            // process node in the master.
            var allSymbols = Parent.GetBuilder();

            // Create context
            if (IsCreate == true)
            {
                // Constructors are only called by constructors
                foreach (var node in allSymbols.OfType<PatchedNodeSymbol>())
                {
                    if (node.IsProcess)
                    {
                        foreach (var f in node.Fragments)
                        {
                            if (f.Name == "Create" || f.Name == "CreateDefault")
                                yield return f;
                        }
                    }
                }
            }
            // Destroy context
            else if (IsDestroy == true)
            {
                // Destructors are only called by destructors
                foreach (var node in allSymbols.OfType<PatchedNodeSymbol>())
                {
                    if (node.IsProcess)
                    {
                        foreach (var f in node.Fragments)
                        {
                            if (f.Name == "Dispose")
                                yield return f;
                        }
                    }
                }
            }
            // Default operations get extra seeds
            else if (IsDefault & includeUnassigned)
            {
                using var assignedSymbolsObj = Pooled.GetHashSet<ISymbol>();
                var assignedSymbols = assignedSymbolsObj.Value;

                var containingPatches = allSymbols.OfType<SubPatchSymbol>();
                foreach (var p in containingPatches)
                {
                    // Other default sub-patches are not excluded, so their symbols can be seeded
                    // here too.
                    if (p != this && !p.IsDefault)
                    {
                        assignedSymbols.AddRange(p.FloodedSymbols);
                    }
                }

                foreach (var child in allSymbols)
                {
                    switch (child)
                    {
                        case PatchedNodeSymbol node:
                            if (node.IsAtomic)
                            {
                                if (!assignedSymbols.Contains(node))
                                    yield return node;
                            }
                            else if (node.IsProcess)
                            {
                                foreach (var f in node.Fragments)
                                {
                                    if (!assignedSymbols.Contains(f) && ShouldBeAssigned(node, f))
                                        yield return f;
                                }
                            }
                            break;

                        case PatchedLinkSymbol link:
                            // Only links whose data comes from this master patch.
                            if (!assignedSymbols.Contains(link) && link.DataSource.SourcePatch == Parent)
                                yield return link;
                            break;

                        case PatchedPadSymbol pad:
                            if (!assignedSymbols.Contains(pad))
                                yield return pad;
                            break;
                    }
                }

                // Borders
                if (ContextNode != null)
                {
                    foreach (var bp in ContextNode.ControlPoints)
                    {
                        if (!assignedSymbols.Contains(bp))
                            yield return bp;
                    }

                    // Links to control points
                    foreach (var link in context.RootPatch.GetBuilder().OfType<PatchedLinkSymbol>())
                    {
                        if (!assignedSymbols.Contains(link) && link.DataSource.SourcePatch == Parent)
                            yield return link;
                    }
                }
            }
        }

        protected override HashSet<ISymbol> GetFloodedSymbols(BuildContext context, HashSet<ISymbol>? alreadyFlooded, bool includeFragments, bool includeUnassigned)
        {
            using var seedsObj = Pooled.GetHashSet<ISymbol>();
            var seeds = seedsObj.Value;
            // GetSeeds is lazy; it is enumerated here, including its reads of the other
            // sub-patches' FloodedSymbols.
            seeds.AddRange(GetSeeds(context, includeUnassigned));

            // Flooding runs over the whole master patch, with this sub-patch and its context node
            // passed in.
            using var traverser = new FloodTraverser(MasterPatch, this, ContextNode, seeds, alreadyFlooded, includeFragments, FloodedSymbols);
            return traverser.Run();
        }
    }

    /// <summary>
    /// A sub-patch that originates from the implementation of an operation.
    /// </summary>
    sealed class OperationSubPatchSymbol : SubPatchSymbol
    {
        /// <summary>
        /// Count of default operations in the patch. Only exactly 1 makes this one default; 0 or
        /// more than 1 does not.
        /// </summary>
        readonly int isDefaultCount;

        public OperationSubPatchSymbol(MasterPatchSymbol parent, IPatch? patch, int isDefaultCount = 0)
            : base(parent, patch, parent)
        {
            this.isDefaultCount = isDefaultCount;
        }

        public override PatchedNodeSymbol? ParentNode => null; // No parent node, the operation is enough - context stuff is handled elsewhere

        public override bool IsDefault => isDefaultCount == 1;

        public override bool IsNameRequired => true;

        /// <summary>
        /// A getter has exactly one output and matches by name a non-static slot of the master
        /// patch.
        /// </summary>
        public override bool IsGetter
        {
            get
            {
                if (Outputs.Length == 1)
                {
                    foreach (var symbol in Parent.GetSymbols())
                    {
                        if (symbol is ISlotSymbol slot && IsGetterFor(slot))
                            return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Named "Split" and has no inputs.
        /// </summary>
        public override bool IsSplitter => Name == "Split" && Inputs.None();

        internal override void CollectMessages(MessageCollectionContext context)
        {
            // With more than one default every sub-patch reports the error and none counts as
            // default.
            if (isDefaultCount > 1)
            {
                context.Report(NewMessage(Element, MessageSeverity.Error, "Multiple default operations", "There can be only one default operation per patch."));
            }
            base.CollectMessages(context);
        }

        private bool IsGetterFor(ISlotSymbol slot)
        {
            if (slot.IsStatic) return false;

            var slotName = slot.Name;
            if (string.IsNullOrWhiteSpace(slotName))
                return false;

            // Spaces are removed first, so slot "Max Value" matches "MaxValue" and "GetMaxValue".
            if (slotName.Contains(' '))
                slotName = slotName.Replace(" ", "");

            if (Name == slotName)
                return true;

            // Case-sensitive ordinal match after the "Get" prefix: "GetCount" matches slot
            // "Count", "Getcount" does not.
            return Name.StartsWith("Get") && Name.AsSpan(3).SequenceEqual(slotName);
        }
    }

    /// <summary>
    /// A sub-patch of an anonymous master patch.
    /// </summary>
    sealed class AnonymousSubPatchSymbol : SubPatchSymbol
    {
        public AnonymousSubPatchSymbol(AnonymousMasterPatchSymbol parent, IPatch? patch, PatchSymbol rootPatch)
            : base(parent, patch, rootPatch)
        {
        }

        public new AnonymousMasterPatchSymbol Parent => (FParent as AnonymousMasterPatchSymbol)!;

        /// <summary>
        /// Inherits the parent node from its anonymous master.
        /// </summary>
        public override PatchedNodeSymbol? ParentNode => Parent.ParentNode;

        /// <summary>
        /// Default-ness comes from the description, unlike operation sub-patches, which use a
        /// count.
        /// </summary>
        public override bool IsDefault => PatchDescription.IsDefault;

        public override bool IsNameRequired => true;
    }
}
