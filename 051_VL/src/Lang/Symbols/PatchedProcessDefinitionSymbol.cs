/*
 * Builds the compiler symbol for a patched process definition and serves its operations, pins,
 * type parameters and documentation to the rest of the symbol layer. The containing type is looked
 * up through the document's definition map, and most derived arrays are computed lazily on first
 * access and cached in fields. InitFrom resets those caches to default so they are rebuilt against
 * the new build item on the next read. The nested ReferenceSymbol resolves a reference back to
 * this symbol by id and reports duplicate pin and fragment names, broken fragments and a faulty
 * state type.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using VL.Core;
using VL.Core.Utils;
using VL.Model;
using VL.MutableModel;

namespace VL.Lang.Symbols
{
    internal sealed class PatchedProcessDefinitionSymbol : PatchedCategorizableSymbol, IPatchedTopLevelDefinitionSymbol, IProcessDefinitionSymbol
    {
        global::System.Func<bool>? global::VL.Lang.Symbols.INodeDefinitionSymbol.OpenEditorAction => global::VL.Lang.Symbols.INodeDefinitionSymbolDefaults.OpenEditorAction(this);

        /// <summary>
        /// A default (IsDefault) array means "not computed yet"; the matching property fills it
        /// once through InterlockedHelper.Init, and InitFrom sets it back to default.
        /// </summary>
        internal ImmutableArray<ITypeParameterSymbol> FTypeParameters;
        internal ImmutableArray<INodeDefinitionSymbol> FNodeParameters;
        internal ImmutableArray<IPinDefinitionSymbol> FInputs;
        internal ImmutableArray<IPinDefinitionSymbol> FOutputs;
        private ImmutableArray<ISymbol> FSymbols;

        /// <summary>
        /// FRawOperations holds the operations resolved from the process's own fragments, while
        /// FOperations holds the instanced form that ProcessUtils derives from them.
        /// </summary>
        internal ImmutableArray<IOperationDefinitionSymbol> FRawOperations;
        internal ImmutableArray<IOperationDefinitionSymbol> FOperations;
        private ImmutableArray<ElementKind> FApplicationKinds;

        internal PatchedProcessDefinitionSymbol(DocSymbols document, PatchedSymbol parent, VL.MutableModel.ProcessDefinition process, bool isApp)
            : base(parent, process, process.Name, process.Aspects)
        {
            DocSymbols = document;
            IsApp = isApp;
        }

        /// <summary>
        /// Unlike InitFrom, this refreshes only the containing type and liftings and leaves any
        /// cached arrays untouched.
        /// </summary>
        internal override void InitWithDefaults(BuildItem item)
        {
            ContainingType = FetchContainingType(item.Document);
            Liftings.ClearLiftings(this);
        }

        /// <summary>
        /// ContainingType is refreshed before the caches are cleared because almost every lazy
        /// getter reads it when it recomputes.
        /// </summary>
        internal override void InitFrom(BuildItem item)
        {
            ContainingType = FetchContainingType(item.Document);
            FTypeParameters = default;
            FNodeParameters = default;
            FInputs = FOutputs = default;
            FRawOperations = FOperations = default;
            FSymbols = default;
            FApplicationKinds = default;

            Liftings.ClearLiftings(this);

            base.InitFrom(item);
        }

        /// <summary>
        /// Resolves the symbol of the parent element: a concrete type is used as is, a type forward
        /// yields its original type, and anything else yields Dummy.TypeSymbol.
        /// </summary>
        private IConcreteTypeSymbol FetchContainingType(DocSymbols document)
        {
            var item = document.DefinitionMap[this.Element.Parent.Identity];
            switch (item.Definition)
            {
                case IConcreteTypeSymbol type:
                    return type;
                case PatchedTypeForwardSymbol forward:
                    return forward.OriginalType;
                default:
                    return Dummy.TypeSymbol;
            }
        }

        public override DocSymbols DocSymbols { get; }

        public IConcreteTypeSymbol ContainingType { get; private set; }

        /// <summary>
        /// For new style these two will be the same.
        /// </summary>
        public IConcreteTypeSymbol TargetType => ContainingType;

        public new VL.MutableModel.ProcessDefinition? Element => this.FElement as VL.MutableModel.ProcessDefinition;

        public override ElementKind Kind => ElementKind.ProcessFlag;

        public bool IsApp { get; }

        public bool IsAdaptiveLeave
        {
            get => PatchAndDataflowHelpers.GetIsAdaptiveLeave(this);
        }

        public bool IsAtomic => false;

        public bool IsBoundToType => false;

        public bool IsGeneric => this.TypeParameters.Any();

        public bool ShowCategory => false;

        /// <summary>
        /// The state output is dropped only when the containing type is a patched concrete type
        /// marked as a flexible container.
        /// </summary>
        public bool HasStateOutput => !(ContainingType is PatchedConcreteTypeSymbol { IsFlexibleContainer: true });

        /// <summary>
        /// All over an empty sequence is true, so a process without raw operations counts as ready.
        /// </summary>
        public bool PinsAreReady => this.RawOperations.All(o => o.PinsAreReady);

        /// <summary>
        /// Also true when there are no raw operations, since All holds for an empty sequence.
        /// </summary>
        public override bool HasIndirectionInTargetCode => this.RawOperations.All(o => o is LayerOperationDefinitionSymbol);

        public ImmutableArray<IOperationDefinitionSymbol> RawOperations => FRawOperations.IsDefault ? InterlockedHelper.Init(ref FRawOperations, GetRawOperations()) : FRawOperations;

        /// <summary>
        /// Orders the result with the create operation first, followed by each other enabled
        /// fragment operation once, in fragment order.
        /// </summary>
        private ImmutableArray<IOperationDefinitionSymbol> GetRawOperations()
        {
            using var addedFragmentNames = Pooled.GetHashSet<string>();
            using var operations = Pooled.GetDictionary<uint, OperationDefinitionSymbol>();
            var builder = Pooled.GetArrayBuilder<IOperationDefinitionSymbol>();

            // Operations of a patched containing type are indexed by TracingId so a fragment's
            // PatchId can be matched against them directly.
            if (ContainingType is PatchedConcreteTypeSymbol patchedType)
            {
                foreach (var operation in patchedType.OperationDefinitions)
                    operations.Value[operation.TracingId] = operation;
            }

            // Each enabled fragment is resolved first against the containing type's operations,
            // then against the document's definition map; fragments matching neither are dropped.
            var symbols = this.Element.Fragments
                .Where(f => f.IsEnabled)
                .Select<VL.Model.IFragment, (VL.Model.IFragment fragment, IOperationDefinitionSymbol op)>(fragment =>
                {
                    var elementId = fragment.PatchId;

                    if (operations.Value.TryGetValue((uint)elementId, out var operation))
                        return (fragment, operation);

                    if (DocSymbols.DefinitionMap.TryGetValue((uint)elementId, out var item) && item.Definition is IOperationDefinitionSymbol definition)
                        return (fragment, definition);

                    return default;
                })
                .Where(x => x.op != null)
                .ToList();

            // The create operation is picked in this priority: fragment "Create", fragment
            // "CreateDefault", type "Create", type "CreateDefault". For example, if the fragments
            // are Update and CreateDefault and the type defines Create, the fragment CreateDefault
            // is chosen.
            IOperationDefinitionSymbol? createOperation = symbols.FirstOrDefault(x => x.op.Name.NamePart == "Create").op ??
                        symbols.FirstOrDefault(x => x.op.Name.NamePart == "CreateDefault").op ??
                        ContainingType.OperationDefinitions.FirstOrDefault(o => o.Name.NamePart == "Create") ??
                        ContainingType.OperationDefinitions.FirstOrDefault(o => o.Name.NamePart == "CreateDefault");

            var op = createOperation;
            if (op is not null)
                builder.Add(op);

            // Create and CreateDefault are skipped here because at most one of them was already
            // placed at the front.
            foreach (var item in symbols)
            {
                var s = item.op;
                if (s.Name.NamePart == "Create")
                    continue;
                if (s.Name.NamePart == "CreateDefault")
                    continue;

                // The default flag is copied from the fragment onto the patched symbol every time
                // the raw operations are rebuilt.
                if (s is OperationDefinitionSymbol patched)
                    patched.IsDefaultFragment = item.fragment.IsDefault;

                // Names are de-duplicated on the full name, so the first fragment wins; a Dispose
                // name is recorded but its operation is never added.
                if (addedFragmentNames.Value.Add((string)s.Name))
                {
                    if (s.Name.NamePart != "Dispose")
                        builder.Add(s);
                }
            }

            return builder.ToImmutableAndFree();
        }

        /// <summary>
        /// Instanced operations are derived from RawOperations, so reading Operations also fills
        /// the raw cache.
        /// </summary>
        public ImmutableArray<IOperationDefinitionSymbol> Operations => FOperations.IsDefault ? InterlockedHelper.Init(ref FOperations, ProcessUtils.GetInstancedOperations(this, RawOperations)) : FOperations;

        public IEnumerable<IPinDefinitionSymbol> Pins => this.Inputs.Concat(this.Outputs);

        public ImmutableArray<ITypeParameterSymbol> TypeParameters => FTypeParameters.IsDefault ? InterlockedHelper.Init(ref FTypeParameters, ProcessUtils.GetTypeParameters(this)) : FTypeParameters;

        public ImmutableArray<INodeDefinitionSymbol> NodeParameters => FNodeParameters.IsDefault ? InterlockedHelper.Init(ref FNodeParameters, ProcessUtils.GetNodeParameters(this)) : FNodeParameters;

        public ImmutableArray<IPinDefinitionSymbol> Inputs => FInputs.IsDefault ? InterlockedHelper.Init(ref FInputs, ProcessUtils.GetInputs(this, DocSymbols.PlatformTypes)) : FInputs;

        /// <summary>
        /// Outputs depend on both HasStateOutput and the element's own HasStateOut setting.
        /// </summary>
        public ImmutableArray<IPinDefinitionSymbol> Outputs => FOutputs.IsDefault ? InterlockedHelper.Init(ref FOutputs, ProcessUtils.GetOutputs(this, HasStateOutput, Element.HasStateOut)) : FOutputs;

        /// <summary>
        /// The child symbols are the pins, inputs before outputs.
        /// </summary>
        public override ImmutableArray<ISymbol> Symbols => FSymbols.IsDefault ? InterlockedHelper.Init<ISymbol>(ref FSymbols, this.Pins) : FSymbols;

        /// <summary>
        /// Summary, Remarks and Tags are read from whichever symbol GetMostRecent picks between
        /// this one and ContainingType.
        /// </summary>
        public override string Summary => this.GetMostRecent(ContainingType).Summary;

        public override string? Remarks => this.GetMostRecent(ContainingType).Remarks;

        public override ImmutableArray<string> Tags => this.GetMostRecent(ContainingType).Tags;

        public ImmutableArray<ElementKind> ApplicationKinds => FApplicationKinds.IsDefault ? InterlockedHelper.Init(ref FApplicationKinds, ProcessUtils.GetApplicationKinds(this)) : FApplicationKinds;

        /// <summary>
        /// The process counts as unused when it has no state type or when that state type is itself
        /// unused.
        /// </summary>
        protected override bool GetIsUnusedSafe() => StateType is null || StateType.IsUnused;

        /// <summary>
        /// Messages of every raw operation are reported before the base symbol's own messages.
        /// </summary>
        internal override void CollectMessages(MessageCollectionContext context)
        {
            foreach (var overload in this.RawOperations)
                context.ReportRange(context.GetMessages(overload));

            base.CollectMessages(context);
        }

        public override SymbolSmell Smell
        {
            get
            {
                // App processes and non-public processes are classed as automatically generated;
                // others keep the base smell.
                if (IsApp || !Element.IsPublic)
                    return SymbolSmell.AutomaticallyGenerated;
                return base.Smell;
            }
        }

        public IConcreteTypeSymbol? StateType => ProcessUtils.GetStateType(this);

        /// <summary> ISymbol override. </summary>
        public MemberType MemberType { get; } = MemberType.None;

        /// <summary> ISymbol override. </summary>
        public IRegionDefinitionSymbol? Region => null;

        public override VL.Model.INodeDefinition? Node => Element;

        #region TypeInformationSource Members

        IConcreteTypeSymbol INodeDefinitionSymbol.ContainingType => ContainingType;

        ImmutableArray<ITypeSymbol> INodeDefinitionSymbol.TypeArguments => ImmutableArray<ITypeSymbol>.Empty;

        #endregion

        #region ISignatureTypeSymbolVisitor Members
        public override T Dispatch<T>(ISymbolVisitor<T> visitor) => visitor.Visit(this);
        #endregion

        protected override bool GetIsAlreadyDefined(BuildItem item)
        {
            // Candidates share this name and parent category under the ProcessAppFlag kind.
            var choice = new ChoiceBasedNodeReference(Name, ElementKind.ProcessAppFlag, new FullNameCategoryReference(ParentCategory.Category.FullName));
            foreach (var candidate in item.Document.ResolverToFindDuplicates.GetCandidates(choice, false))
            {
                var other = candidate.Item1;
                // Another candidate is a duplicate only if its inputs and outputs match this one's
                // pin by pin, by type and in the same order.
                if (other != this && other.Inputs.SequenceEqual(Inputs, SignatureComparer.PinByType) && other.Outputs.SequenceEqual(Outputs, SignatureComparer.PinByType))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Reference to a process definition that is dereferenced through the document's definition
        /// map by the referenced id.
        /// </summary>
        public class ReferenceSymbol : RefSymbol<VL.Model.IProcessDefinition, PatchedProcessDefinitionSymbol>
        {
            public ReferenceSymbol(PatchSymbol parentSymbol, VL.Model.IProcessDefinition element) : base(parentSymbol, element)
            {
            }

            protected override PatchedProcessDefinitionSymbol? DereferenceCore(DocSymbols document)
            {
                // Yields null when the id is missing or maps to a definition of a different kind.
                return document.DefinitionMap.TryGetValue(ReferencedSymbolId, out var item) ? item.Definition as PatchedProcessDefinitionSymbol : null;
            }

            protected override void CollectMessages(MessageCollectionContext context, PatchedProcessDefinitionSymbol process) 
            {
                // All checks below run only for public process elements.
                if (!Element.IsPublic)
                    return;

                // Collect duplicated pin names
                using var inputNames = GetSet(input: true);
                using var outputNames = GetSet(input: false);

                // For each raw operation, the fragment whose PatchId equals the operation's
                // TracingId is located and its patch pins are checked against the duplicate name
                // sets.
                foreach (var operation in process.RawOperations)
                {
                    var fragment = this.Element.Fragments.FirstOrDefault(f => f.PatchId == (VL.Model.ElementId)operation.TracingId);
                    var hasError = false;
                    if (fragment is not null)
                    {
                        if (operation is ISymbolWithPatch { PatchReference: var patchReference })
                        {
                            if (patchReference.Dereference(context.Compilation) is PatchSymbol patch)
                            {
                                foreach (var pin in PatchAndDataflowHelpers.GetPins(operation).Select(p => patch.GetPinInPatch(p)))
                                {
                                    // Pins that have no counterpart in the patch are skipped.
                                    if (pin is null)
                                        continue;

                                    // Inputs are checked against duplicate input names and outputs
                                    // against duplicate output names, so an input and an output
                                    // may share a name.
                                    if ((pin.IsInput ? inputNames : outputNames).Contains(pin.Name))
                                    {
                                        foreach (var m in pin.GeneratePinMessages(MessageSeverity.Error, $"A pin with the name {pin.Name} already exists in this process."))
                                        {
                                            context.Report(m);
                                            hasError = true;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // hasError becomes true only if at least one pin message was actually
                    // reported; the summary error then targets the fragment, or the element when
                    // no fragment matched.
                    if (hasError)
                    {
                        context.Report(NewMessage(fragment ?? (VL.Model.IElement)this.Element, MessageSeverity.Error, $"The fragment {operation.Name} has errors."));
                    }
                }

                // When a state output exists, any error on an abstract operation of the state type
                // is reported once on the element.
                if (process.HasStateOutput)
                {
                    // Check that the state type doesn't contain errors
                    if (process.StateType.OperationDefinitions.Where(o => o.IsAbstract).Any(o => context.HasError(o)))
                        context.Report(NewMessage(this.Element, MessageSeverity.Error, "The type used by the state output has errors."));
                }


                var containingType = this.GetAncestor<IConcreteTypeSymbol>();
                if (containingType == null)
                    return;

                // Second pass: enabled fragments are resolved against the ancestor type's
                // operations, and a name seen before triggers a duplicate-fragment error on the
                // later fragment.
                using var fragmentNames = Pooled.GetHashSet<string>();
                using var operations = Pooled.GetDictionary<uint, IOperationDefinitionSymbol>();
                foreach (var operation in containingType.OperationDefinitions)
                    operations.Value[operation.TracingId] = operation;

                foreach (var f in this.Element.Fragments)
                {
                    if (f.IsEnabled == false)
                        continue;

                    if (operations.Value.TryGetValue((uint)f.PatchId, out var operation) && !fragmentNames.Value.Add((string)operation.Name))
                    {
                        context.Report(NewMessage(f, MessageSeverity.Error, $"A fragment with the name {operation.Name} already exists in this process."));
                    }
                }

                // Collects names that occur more than once among non-state pins across all raw
                // operations. For example, an input "A" on Create and another "A" on Update makes
                // the second Add fail, so "A" is returned; a third occurrence still yields it only
                // once.
                Pooled<HashSet<string>> GetSet(bool input)
                {
                    var set = Pooled.GetHashSet<string>();
                    return process.RawOperations
                        .SelectMany(f => input ? f.Inputs : f.Outputs)
                        .Where(p => !p.IsState)
                        .Select(p => p.Name.ToString())
                        .Where(n => !set.Add(n))
                        .ToPooledHashSet();
                }
            }
        }
    }
}
