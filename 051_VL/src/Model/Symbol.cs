/*
 * Builds the node browser's successive completion steps from a partially chosen node reference,
 * and defines that reference type. GetDecisionsByNodeReferenceAndSubString is a lazy iterator over
 * Decision objects. While the reference has no choices, it offers pads and pins of the current
 * patch. Once a name is set, it offers categories to tell same-named nodes apart. With no name, it
 * offers matching nodes, categories, the canvas and NuGet packages, and then possibly a
 * node-or-region step. YieldChoice, CheckNodeOrRegion, GetCategoryReference and KindForNode turn
 * symbols into choices. NodeReference folds node and region flag choices into its Kind so later
 * steps see earlier decisions.
 */
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reactive.Subjects;
using System.Text.RegularExpressions;
using VL.Core;
using VL.Lang.Symbols;
using VL.Model.Serialization;
using VL.Core.Diagnostics;
using System.Reactive.Disposables;

namespace VL.Model
{
    public static class NodeReferenceDecisions
    {
        /// <summary>
        /// Filters lazily, keeping items whose selected string contains subString ignoring case. An
        /// item whose selector returns null is always kept. With a non-empty subString, "Float"
        /// matches "MyFLOATs" but not "Flo".
        /// </summary>
        public static IEnumerable<T> WhereContainsCaseInsensitiveSubString<T>(
            this IEnumerable<T> collection,
            string subString,
            Func<T, string> stringSelector,
            bool emptyStringContainedInAnyString = true)
        {
            // An empty subString is contained in every string, so the flag decides whether an
            // empty search keeps everything or returns nothing.
            if (string.IsNullOrEmpty(subString) && !emptyStringContainedInAnyString)
            {
                return Enumerable.Empty<T>();
            }

            return collection.Where(item =>
            {
                var s = stringSelector(item);
                if (s == null)
                {
                    return true;
                }
                return s.Contains(subString, StringComparison.OrdinalIgnoreCase);
            });
        }

        /// <summary>
        /// Lazy iterator, so each decision is computed only when the caller enumerates that far. It
        /// may also add choices to nodeRef directly, as at the auto-chosen category, without
        /// yielding a decision for them.
        /// </summary>
        public static IEnumerable<Decision> GetDecisionsByNodeReferenceAndSubString(
            this IResolver resolver,
            NodeReference nodeRef,
            string substring,
            bool autoChooseAdaptive,
            Patch patch,
            bool allowCanvas,
            bool allowPins,
            bool allowSources,
            bool allowSinks,
            bool includeGlobalSymbols)
        {
            // Pads live in the master patch, so a sub patch proposes the slots of its master; a
            // patch without one uses itself.
            var masterPatch = patch.MasterPatch ?? patch;
            // Pad and pin proposals are made only for the first step, before the reference holds
            // any choice.
            if (!nodeRef.Choices.Any() && masterPatch != null)
            {
                var padChoices = new List<Choice>();

                // Propose existing pads of the master patch
                padChoices.AddRange(masterPatch.Slots
                    .Where(p => !string.IsNullOrEmpty(p.Name))
                    .Where(f => f.Name.Contains(substring, StringComparison.OrdinalIgnoreCase))
                    .Select(f => new Choice(ElementKind.PadWithoutValueBox, f.Name)));

                // Pins collected here are filtered by label or tags before being appended after
                // the pads, so they appear only when the search hits them.
                var pinChoices = new List<Choice>();

                // An anonymous pad is not offered inside loop patches or in patches with
                // independent topology.
                if (!patch.ParentNode.IsAnyLoop && patch.PatchTopo != PatchTopology.Independent)
                {
                    padChoices.Add(new Choice(ElementKind.AnonymousPad, "Pad"));
                }

                if (allowPins)
                {
                    // Every loop patch gets an Index input pin; the Update sub patch of a loop
                    // also gets the Break and Keep outputs.
                    if (patch.ParentNode.IsAnyLoop)
                    {
                        pinChoices.Add(new Choice(ElementKind.InputPin, new NameAndVersion("Index")));
                        if (patch.PatchTopo == PatchTopology.Sub && patch.Name == NameAndVersion.Update)
                        {
                            pinChoices.Add(new Choice(ElementKind.OutputPin, new NameAndVersion("Break"))); 
                            pinChoices.Add(new Choice(ElementKind.OutputPin, new NameAndVersion("Keep")));
                        }
                    }
                    // Input and Output pins are offered in non-master patches of definitions or
                    // delegates, gated by allowSources and allowSinks. They go straight into
                    // padChoices, so the substring does not filter them.
                    if (patch.PatchTopo != PatchTopology.Master && (patch.ParentNode.IsAnyDefinition || patch.ParentNode.Kind.HasFlag(ElementKind.Delegate)))
                    {
                        if (allowSources)
                        {
                            padChoices.Add(new Choice(ElementKind.InputPin, "Input", null, false,
                                TaggedInfo.Create("Get data into the patch - leads to an input pin on application side.", default(ImmutableObjectGraph.Optional<string>), ImmutableArray.Create("Pin", "Inlet"))));
                        }

                        if (allowSinks)
                        {
                            padChoices.Add(new Choice(ElementKind.OutputPin, "Output", null, false,
                                TaggedInfo.Create("Feed data outof the patch - leads to an output pin on application side.", default(ImmutableObjectGraph.Optional<string>), ImmutableArray.Create("Pin", "Outlet"))));
                        }
                    }
                }

                // The value-box pad is offered only in dataflow contexts.
                if (patch.PatchContext.IsDataflow())
                {
                    var ioBoxChoice = new Choice(ElementKind.PadWithValueBox, "IOBox");
                    padChoices.Add(ioBoxChoice);
                }

                // Add pins at the end as we only want pads to be displayed when no pins match
                padChoices.AddRange(pinChoices.Where(x => x.Label.Contains(substring, StringComparison.OrdinalIgnoreCase) || (x.Info != null && x.Info.Tags.Any(t => t.Contains(substring, StringComparison.OrdinalIgnoreCase)))));

                // All pad and pin proposals form one decision. Only the master-patch slots and the
                // loop pins were filtered by the substring.
                yield return new Decision<Choice>(padChoices);
            }

            // Stuff from the environment
            if (includeGlobalSymbols)
            {
                // A name is already chosen, so the remaining question is which category
                // disambiguates nodes of that name.
                if (nodeRef.Name != (NameAndVersion)(string)null)
                {
                    // Materialized once, because both the category list and the visibility check
                    // below enumerate these nodes.
                    var nodesThatMatchNameAndCategories = nodeRef.ResolveMany(resolver).OfType<INodeDefinitionSymbol>();
                    var matchingNodes = nodesThatMatchNameAndCategories.ToArray();
                    var matchingCategories = matchingNodes
                        .Select(s => s.ParentCategory)
                        .Distinct()
                        .ToArray();
                    // Are there multiple types in different Categories?
                    if (matchingCategories.Many())
                    {
                        // Ok, show the categories then...
                        var categoryNames = matchingCategories
                            .Where(p => matchingNodes.Any(n => n.ParentCategory == p && !n.HiddenForGUI));
                        // If there is a category for which we allow auto completion, use it e.g. all Add[Float]
                        var autoChoose = matchingCategories.SingleOrDefaultIfNoneOrMany();
                        // A single auto-chosen category is appended to the reference directly, and
                        // no decision is yielded.
                        if (autoChoose != null)
                        {
                            var categoryReference = autoChoose.GetCategoryReference(resolver, ifCategoryShouldBeDirectParent: true);
                            nodeRef.AddChoice(categoryReference);
                        }
                        else
                        {
                            // When several categories remain and adaptive auto-choice is
                            // requested, an "Adaptive" category, if present, wins without asking.
                            if (autoChooseAdaptive && matchingCategories.Any(p => p.Name == "Adaptive"))
                            {
                                var c = new CategoryReference("Adaptive", ifCategoryShouldBeDirectParent: true, ElementKind.Category);
                                nodeRef.AddChoice(c);
                            }
                            else
                            {
                                // Builds one reference per category that holds at least one node
                                // not hidden for the GUI.
                                var categoryChoices = new List<CategoryReference>();
                                foreach (var cat in categoryNames)
                                {
                                    var categoryReference = cat.GetCategoryReference(resolver, ifCategoryShouldBeDirectParent: true);
                                    var categoryReferenceAbs = categoryReference;
                                    var catAbs = cat;

                                    // Walks up the parents while the reference stays ambiguous,
                                    // hanging each parent as the outer reference of the previous
                                    // link. Example: for C under P under Root, C gains outer P; if
                                    // still ambiguous, P's parent is Root, so P's reference is
                                    // marked global.
                                    while (ResolvingHelpers.IsAmbiguous<Category>(categoryReference, resolver))
                                    {
                                        if (catAbs.ParentCategory != Category.Root)
                                        {
                                            catAbs = catAbs.ParentCategory;
                                            var parentCategoryReference = new CategoryReference(catAbs.Name, ifCategoryShouldBeDirectParent: true, ElementKind.Category);
                                            
                                            categoryReferenceAbs.OuterCategoryReference = parentCategoryReference;
                                            categoryReferenceAbs = parentCategoryReference;
                                        }
                                        else
                                        {
                                            // This can't happen as the category of the node alone is not enough
                                            // for resolving it. Therefore its outer category must be different
                                            // from root.
                                            categoryReferenceAbs.IsGlobal = true;
                                        }
                                    }
                                    // The head of the chain is added, and it carries the outer
                                    // references built above.
                                    categoryChoices.Add(categoryReference);
                                    
                                }
                                // Category choices are filtered by their label against the search
                                // text.
                                yield return new Decision(categoryChoices.WhereContainsCaseInsensitiveSubString(substring, c => c.Label));
                            }
                        }
                    }
                }
                // Show all nodes or types
                else
                {
                    // Fixed to true, so YieldChoice accepts node applications and definitions
                    // alike.
                    var isDataflow = true;

                    // Use * wildcard search
                    var explicitFilters = resolver.ResolveByName(substring, allowWildcard: true).OfType<ICategorizableSymbol>().Memoize();
                    
                    // Passing false means an empty search finds no potential types, and therefore
                    // no adaptive implementations are proposed.
                    var potentialTypes = explicitFilters.WhereContainsCaseInsensitiveSubString(substring, s => s.Name, false);
                    var nodes = potentialTypes.OfType<INodeDefinitionSymbol>().Memoize();
                    // For each adaptive leaf node, takes same-named nodes that are neither leaves
                    // nor its registered implementations; these get explicit entries below.
                    var adaptiveImplementations = nodes.Where(n => n.IsAdaptiveLeave).SelectMany(a => nodes.Where(n => n.Name == a.Name).Where(n => !n.IsAdaptiveLeave && !n.IsImplementationOfAdaptive(a))); ;

                    // Choices come from all wildcard matches, not only the name-filtered ones.
                    // Each adaptive implementation becomes an activatable "Name [Category]" entry
                    // that expands into a name choice plus a full-name category reference.
                    var nodesAndCatsThatMatch = explicitFilters
                        .SelectMany(s => YieldChoice(s, nodeRef, resolver, isDataflow, substring))
                        .Concat(adaptiveImplementations.Select(n => new ActivateableChoice(KindForNode(n), $"{n.Name} [{n.ParentCategory.Name}]", $"{n.Name} {n.ParentCategory}",
                            c => new IChoice[]
                                {
                                    new Choice(c.Kind, n.Name),
                                    new FullNameCategoryReference(n.ParentCategory.FullName)
                                })))
                        .Memoize();

                    // Resolve distinct by label... will remove adaptive ops as we completed the search term with category name.
                    nodesAndCatsThatMatch = nodesAndCatsThatMatch.Distinct(c => c.ToString()).Memoize();

                    // Propose the Canvas
                    if (allowCanvas && !nodeRef.Choices.Any())
                    {
                        // The canvas "Group" is offered only on the first step and only if its
                        // label matches the search.
                        nodesAndCatsThatMatch = nodesAndCatsThatMatch.Concat(
                            new Choice(ElementKind.Canvas, "Group")
                            .YieldReturn()
                            .WhereContainsCaseInsensitiveSubString(substring, s => s.Label))
                            .Memoize();
                    }

                    // Node and category matches, duplicates by label removed, form one decision.
                    yield return new Decision(nodesAndCatsThatMatch);

                    // Propose Nuget package
                    var relevantPackages = patch.Session.RelevantNugets.Except(patch.Document.Dependencies.OfType<NugetDependency>().Select(d => d.Package));
                    // Packages already listed as document dependencies are excluded. They are
                    // shown on the first step, or later only while a search text is typed.
                    if (!nodeRef.Choices.Any() || substring.Length > 0)
                    {
                        yield return new Decision(
                            relevantPackages
                                .Select(n => new NugetChoice(n))
                                .WhereContainsCaseInsensitiveSubString(substring, n => n.Label));
                    }
                }

                // Next propose region, but only if chain is to be kept
                if (NodeOrRegionDecisionPending(nodeRef, resolver))
                {
                    // Offered only when NodeOrRegionDecisionPending says the reference could still
                    // become either a node or a region.
                    var padChoices = new List<Choice>();
                    padChoices.Add(new Choice(ElementKind.NodeFlag, "Node"));
                    var node = ResolvingHelpers.Resolve<INodeDefinitionSymbol>(nodeRef, resolver);
                    // A template is looked at only when the node resolves and has exactly one
                    // template; otherwise cr is null and a plain Region choice is offered.
                    var cr = node?.Templates.SingleOrDefaultIfNoneOrMany();
                    if (cr != null && cr.Kind.HasFlag(ElementKind.MasterPatchFlag))
                    {
                        // As master patch regions are always stateful create a separate choice for the regions to allow enforcing a stateless region
                        padChoices.Add(new Choice(ElementKind.StatefulRegion, "Region"));
                        padChoices.Add(new Choice(ElementKind.RegionFlag, "Region (Stateless)"));
                    }
                    else
                    {
                        padChoices.Add(new Choice(ElementKind.RegionFlag, "Region"));
                    }
                    yield return new Decision<Choice>(padChoices);
                }
            }
        }

        /// <summary>
        /// Returns true only if the kind does not yet settle node versus region and at least one
        /// resolved node definition can be a region. Example: if every resolved node lacks
        /// templates, the result is false and no Node/Region step is yielded.
        /// </summary>
        private static bool NodeOrRegionDecisionPending(NodeReference nodeRef, IResolver resolver)
        {
            // Check if its already decided or ambiguous based just on the kind flags
            var isAmbiguousOrDecidedKind = NodeKindHelper.IncludesNodeOrRegionDecision(nodeRef.Kind);
            // Otherwise check if any resolved node can be a region
            if (!isAmbiguousOrDecidedKind && nodeRef.ResolveMany(resolver).OfType<INodeDefinitionSymbol>().None(CanBeRegion))
            {
                isAmbiguousOrDecidedKind = true;
            }
            return !isAmbiguousOrDecidedKind;
        }

        /// <summary>
        /// A node counts as a possible region when it has templates, except the Invoke node of the
        /// Delegate type.
        /// </summary>
        private static bool CanBeRegion(INodeDefinitionSymbol node)
        {
            return node.Templates.Any() && !(node.Name == "Invoke" && node.ContainingType?.Name.NamePart == "Delegate");
        }

        /// <summary>
        /// Maps one symbol to zero or one choice. Hidden symbols and symbols whose categories do
        /// not match the reference yield nothing. Category matching is conservative when the search
        /// is empty. An optional label overrides the node name.
        /// </summary>
        public static IEnumerable<IChoice> YieldChoice(
            this ICategorizableSymbol s,
            NodeReference nodeRef,
            IResolver resolver,
            bool isDataflow,
            string substring,
            string label = null)
        {
            if (s.HiddenForGUI)
                yield break;

            if (!nodeRef.CategoriesMatch(s, conservative: substring == "", allowImplementationCategoryMatch: true))
                yield break;

            if (s is INodeDefinitionSymbol n)
            {
                // With isDataflow false, only definitions pass; the caller in this file always
                // passes true.
                if (isDataflow || NodeKindHelper.IsAnyDefinition(s.Kind))
                {
                    var kind = KindForNode(n);
                    if (nodeRef.CheckNodeOrRegion(n, kind))
                    {
                        var c = new Choice(kind, label ?? n.Name);
                        yield return c;
                    }
                }
            }
            else if (s is Category cat)
            {
                // Category matches are proposed as references that need not be the direct parent.
                yield return cat.GetCategoryReference(resolver, ifCategoryShouldBeDirectParent: false);
            }
        }

        /// <summary>
        /// Matters only once the reference kind includes a node-or-region decision. In that case,
        /// region references accept only region-capable nodes (region kind or any template) and
        /// node references accept only the rest; otherwise everything passes.
        /// </summary>
        public static bool CheckNodeOrRegion(this NodeReference r, INodeDefinitionSymbol n, ElementKind kind)
        {
            if (NodeKindHelper.IncludesNodeOrRegionDecision(r.Kind))
            {
                var regionDef = NodeKindHelper.IsAnyRegion(r.Kind);
                // Show either only regions or nodes
                var n_region = NodeKindHelper.IsAnyRegion(kind) || n.Templates.Any();
                return regionDef == n_region;
            }
            return true;
        }

        /// <summary>
        /// Marks a category as a type when a type definition named like the category resolves
        /// inside its parent category. A category without a parent keeps the plain Category kind.
        /// </summary>
        public static CategoryReference GetCategoryReference(this Category c, IResolver resolver, bool ifCategoryShouldBeDirectParent)
        {
            var kind = ElementKind.Category;
            if (c.ParentCategory is object)
            {
                var t = ResolvingHelpers.Resolve<ITypeSymbol>(new TypeReference(c.Name, new FullNameCategoryReference(c.ParentCategory.FullName), ElementKind.TypeFlag) { ReferenceKind = TypeReferenceKind.Def }, resolver);
                if (t is object)
                    kind = ElementKind.TypeFlag;
            }
            return new CategoryReference(c.Name, ifCategoryShouldBeDirectParent, kind);
        }

        /// <summary>
        /// Example: a node kind without definition bits gains ApplicationFlag. If it is then not a
        /// process application, it also gains AtomicAppFlag.
        /// </summary>
        static ElementKind KindForNode(INodeDefinitionSymbol n)
        {
            // Remove node and region flag as the following logic should alway produce a node definition
            var added = n.Kind & ~(ElementKind.NodeFlag | ElementKind.RegionFlag);
            if (!NodeKindHelper.IsAnyDefinition(added))
                added |= ElementKind.ApplicationFlag;
            if (added.HasFlag(ElementKind.ApplicationFlag) && !NodeKindHelper.IsAnyProcessApp(added))
                added |= ElementKind.AtomicAppFlag;
            return added;
        }

        private static readonly ChoiceComparer cChoiceComparer = new ChoiceComparer();

        /// <summary>
        /// Treats two choices as equal when their kind and label match; the hash is constant, so
        /// equality alone separates them.
        /// </summary>
        private class ChoiceComparer : IEqualityComparer<IChoice>
        {
            public bool Equals(IChoice x, IChoice y)
            {
                return x.Kind == y.Kind && x.Label == y.Label;
            }

            public int GetHashCode(IChoice obj)
            {
                return 0;
            }
        }
    }

    /// <summary>
    /// Reference to a node resolved through its choices. The main choice is the name, and further
    /// choices carry categories and node or region flags added while completing.
    /// </summary>
    public class NodeReference : BundleSymbolReference
    {
        /// <summary>
        /// Shared references to built-in regions and definitions in the Primitive category; the
        /// fragment references carry only the Update name.
        /// </summary>
        public static readonly NodeReference ForEachRegionRef = new NodeReference("ForEach", ElementKind.ForEachLoop, CategoryReference.Primitive);
        public static readonly NodeReference ForLoopRegionRef = new NodeReference("Repeat", ElementKind.ForLoop, CategoryReference.Primitive);
        public static readonly NodeReference ForEachFragmentRef = new NodeReference(NameAndVersion.Update, ElementKind.ForEachLoop);
        public static readonly NodeReference ForLoopFragmentRef = new NodeReference(NameAndVersion.Update, ElementKind.ForLoop);
        public static readonly NodeReference IfRegionRef = new NodeReference("If", ElementKind.If, CategoryReference.Primitive);
        public static readonly NodeReference DelegateRegionRef = new NodeReference("Delegate", ElementKind.Delegate, CategoryReference.Primitive);
        public static readonly NodeReference ClassDefinitionRef = new NodeReference("Class", ElementKind.ClassDefinition, CategoryReference.Primitive);
        public static readonly NodeReference RecordTypeRegionRef = new NodeReference("Record", ElementKind.RecordDefinition, CategoryReference.Primitive);
        public static readonly NodeReference ContainerRegionRef = new NodeReference("Process", ElementKind.ContainerDefinition, CategoryReference.Primitive);
        public static readonly NodeReference OperationDefinitionRef = new NodeReference("Operation", ElementKind.OperationDefinition, CategoryReference.Primitive);
        public static readonly NodeReference SolutionRef = new NodeReference(NameAndVersion.Empty, ElementKind.Solution);
        public static readonly NodeReference DocumentRef = new NodeReference(NameAndVersion.Empty, ElementKind.Document);

        public NodeReference()
        {
        }

        /// <summary>
        /// The name and kind become the first choice, ahead of any additional choices such as
        /// categories.
        /// </summary>
        public NodeReference(NameAndVersion name, ElementKind kind, IEnumerable<IChoice> additionalChoices = null) : base()
        {
            AddChoice(new Choice(kind, name));
            if (additionalChoices != null)
                AddChoices(additionalChoices);
        }

        /// <summary>
        /// Params overload forwarding to the enumerable constructor; the cast selects that overload
        /// and avoids recursion.
        /// </summary>
        public NodeReference(NameAndVersion name, ElementKind kind, params IChoice[] additionalChoices) : this(name, kind, (IEnumerable<IChoice>)additionalChoices)
        {
        }

        public NodeReference(NodeReference other) : base(other)
        {
        }

        /// <summary>
        /// Builds the reference from serialized data through the base reader constructor.
        /// </summary>
        internal NodeReference(ObjectReader reader) : base(reader)
        {
        }

        public override object Clone()
        {
            return new NodeReference(this);
        }

        /// <summary>
        /// True once a choice carrying the node flag, such as the "Node" or "Region" decision
        /// choices, has been added.
        /// </summary>
        public bool HasNodeOrRegionInfo => Choices.Any(c => c.Kind.HasFlag(ElementKind.NodeFlag));

        /// <summary>
        /// Combines the base kind with every node-flagged choice. A reference whose user picked a
        /// region therefore reports the region flags, which the Is properties below and
        /// CheckNodeOrRegion rely on.
        /// </summary>
        public override ElementKind Kind
        {
            get
            {
                var kind = base.Kind;
                foreach (var k in Choices.Where(c => c.Kind.HasFlag(ElementKind.NodeFlag)))
                    kind |= k.Kind;
                return kind;
            }
        }

        /// <summary>
        /// The main choice is the first plain Choice whose kind is an application or definition;
        /// without one, the dummy choice is returned instead of null.
        /// </summary>
        protected override Choice FetchMainChoice()
        {
            return Choices.OfType<Choice>().FirstOrDefault(c => NodeKindHelper.IsAnyApplication(c.Kind) || NodeKindHelper.IsAnyDefinition(c.Kind)) ?? DummyChoice;
        }

        /// <summary>
        /// Only node definitions are kept when resolving this reference.
        /// </summary>
        protected override IEnumerable<ICategorizableSymbol> FilterByType(IEnumerable<INamedSymbol> symbols)
        {
            return symbols.OfType<INodeDefinitionSymbol>();
        }

        /// <summary>
        /// Produces "Name [A|B]" from the category labels. Without categories it falls back to
        /// "seen in" plus the last known category full name, and without that the brackets stay
        /// empty.
        /// </summary>
        public override string ToString()
        {
            var categories = Categories.Select(c => c.Label).ToArray();
            if (categories.None() && LastCategoryFullName != null)
            {
                categories = new[] { $"seen in {LastCategoryFullName}" };
            }
            return $"{Name} [{string.Join("|", categories)}]";
        }

        /// <summary>
        /// Extends ToString with a "last seen in" block whose category, file and package lines are
        /// added only for non-null values; the result is a string typed as object.
        /// </summary>
        internal object GetBigInfoString()
        {
            string info = this.ToString();
            if (LastCategoryFullName != null || LastSymbolSource != null || LastPackageId != null)
                info += $"{Environment.NewLine}" +
                    $"{Environment.NewLine}last seen in";
            if (LastCategoryFullName != null)
                info += $"{Environment.NewLine}category: {LastCategoryFullName}";
            if (LastSymbolSource != null)
                info += $"{Environment.NewLine}file: {LastSymbolSource}";
            if (LastPackageId != null)
                info += $"{Environment.NewLine}packet: {LastPackageId}";
            return info;
        }

        /// <summary>
        /// These predicates evaluate the combined Kind, so they reflect the node or region choices
        /// already made.
        /// </summary>
        public bool IsAnyRegion => NodeKindHelper.IsAnyRegion(Kind);

        public bool IsAnyDefinition => NodeKindHelper.IsAnyDefinition(Kind);

        public bool IsAnyTypeDefinition => NodeKindHelper.IsAnyTypeDefinition(Kind);

        public bool IsRecordOrClassDefinition => NodeKindHelper.IsRecordOrClassDefinition(Kind);

        public bool IsAnyApplication => NodeKindHelper.IsAnyApplication(Kind);

        public bool IsAnyLoop => NodeKindHelper.IsAnyLoop(Kind);

        public bool IsAnyOperationCall => NodeKindHelper.IsAnyOperationCall(Kind);

        public bool IsAnyAtomicApp => NodeKindHelper.IsAnyAtomicApp(Kind);

        public bool IsAnyProcessApp => NodeKindHelper.IsAnyProcessApp(Kind);

        public bool IsAnyMasterPatchRegion => NodeKindHelper.IsAnyMasterPatchRegion(Kind);

        public bool IsImmutableTypeDefinition => NodeKindHelper.IsImmutableTypeDefinition(Kind);

        public bool IsHigherOrderRegion => NodeKindHelper.IsHigherOrderRegion(Kind);
    }
}
