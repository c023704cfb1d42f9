/*
 * Builds the compiler symbol for a patched process node from the enabled fragments, which are
 * operations, of its containing type. Raw operations are picked from the fragments, with a single
 * Create or CreateDefault placed first. Those operations are then specialized and unified so that
 * their state types agree. Input and output pins, type parameters and node parameters are all
 * derived from the resulting instanced operations. Each derived array is cached on first read, and
 * InitFrom clears the caches so that a rebuild recomputes them. The nested ReferenceSymbol
 * resolves a process by id and reports pin-name, state-type and fragment-name errors for public
 * processes.
 */
using System;
using VL.Model;
using System.Collections.Immutable;
using System.Linq;
using System.Collections.Generic;

namespace VL.Lang.Symbols
{
    /// <summary>
    /// Symbol for a process definition; most descriptive data (summary, remarks, tags) is taken
    /// from the containing type rather than from the process element.
    /// </summary>
    sealed class ProcessDefinitionSymbol : PatchedCategorizableSymbol, IPatchedTopLevelDefinitionSymbol, IProcessDefinitionSymbol
    {
        internal ProcessDefinitionSymbol(DocSymbols document, ISymbol parent, IProcessDefinition process)
            : base(parent, process, process.Name, process.Aspects)
        {
            this.DocSymbols = document;
        }

        /// <summary>
        /// Lazy caches: a default array (IsDefault) means "not computed yet", and each matching
        /// property fills it on first read; InitFrom puts all of them back to default.
        /// </summary>
        internal ImmutableArray<ITypeParameterSymbol> FTypeParameters;
        internal ImmutableArray<INodeDefinitionSymbol> FNodeParameters;
        ImmutableArray<ISymbol> FSymbols;
        internal ImmutableArray<IPinDefinitionSymbol> FInputs;
        internal ImmutableArray<IPinDefinitionSymbol> FOutputs;
        internal ImmutableArray<IOperationDefinitionSymbol> FRawOperations;
        internal ImmutableArray<IOperationDefinitionSymbol> FOperations;
        ImmutableArray<ElementKind> FApplicationKinds;

        /// <summary>
        /// The cast throws if the parent element's entry in the definition map is not a
        /// ConcreteTypeSymbol, so the parent type must be registered before this runs.
        /// </summary>
        internal override void InitWithDefaults(BuildItem item)
        {
            ContainingType = (ConcreteTypeSymbol)DocSymbols.DefinitionMap[Element.Parent.Identity].Definition;
        }

        internal override void InitFrom(BuildItem item)
        {
            // Same lookup as InitWithDefaults, but through the build item's document instead of
            // the one given to the constructor.
            ContainingType = (ConcreteTypeSymbol)item.Document.DefinitionMap[Element.Parent.Identity].Definition;

            // Resetting to default forces every lazy property below to recompute against the new
            // containing type on its next read.
            FTypeParameters = default;
            FNodeParameters = default;
            FSymbols = default;
            FInputs = FOutputs = default;
            FOperations = FRawOperations = default;
            FApplicationKinds = default;
            item.Compilation.ClearLiftings(this);
        }

        public override DocSymbols DocSymbols { get; }

        public ConcreteTypeSymbol ContainingType { get; private set; }

        public VL.Model.IProcessDefinition Element => FElement as VL.Model.IProcessDefinition;

        public override ElementKind Kind => ElementKind.ProcessFlag;

        /// <summary>
        /// A process counts as an app only when it is public and its containing type is an app.
        /// </summary>
        public bool IsApp => ContainingType.IsApp && Element.IsPublic;

        public bool IsAdaptiveLeave => PatchAndDataflowHelpers.GetIsAdaptiveLeave(this);

        public bool IsAtomic => false;

        public bool IsBoundToType => false;

        public bool IsGeneric => TypeParameters.Any();

        public bool ShowCategory => false;

        /// <summary>
        /// A flexible container never gets a state output, even if the element asks for one.
        /// </summary>
        public bool HasStateOutput => Element.HasStateOut && !ContainingType.IsFlexibleContainer;

        /// <summary>
        /// Vacuously true when there are no raw operations.
        /// </summary>
        public bool PinsAreReady => RawOperations.All(o => o.PinsAreReady);

        public ImmutableArray<IOperationDefinitionSymbol> RawOperations
            => FRawOperations.IsDefault
            ? InterlockedHelper.Init(ref FRawOperations, GetRawOperations())
            : FRawOperations;

        /// <summary>
        /// Depends on RawOperations, so reading Operations also fills that cache first.
        /// </summary>
        public ImmutableArray<IOperationDefinitionSymbol> Operations
            => FOperations.IsDefault
            ? InterlockedHelper.Init(ref FOperations, GetInstancedOperations())
            : FOperations;

        public override string Summary => ContainingType.Summary;
        public override string Remarks => ContainingType.Remarks;
        public override ImmutableArray<string> Tags => ContainingType.Tags;

        public override SymbolSmell Smell
        {
            // Hidden both for app types and for non-public processes; otherwise the base rule
            // applies.
            get { return ContainingType.IsApp || !Element.IsPublic ? SymbolSmell.Hidden : base.Smell; }
        }

        public override MemberType MemberType => MemberType.None;

        public IRegionDefinitionSymbol Region => null;

        public ImmutableArray<ITypeParameterSymbol> TypeParameters
            => FTypeParameters.IsDefault
            ? InterlockedHelper.Init(ref FTypeParameters, GetTypeParameters())
            : FTypeParameters;

        public ImmutableArray<INodeDefinitionSymbol> NodeParameters
            => FNodeParameters.IsDefault
            ? InterlockedHelper.Init(ref FNodeParameters, GetNodeParameters())
            : FNodeParameters;

        /// <summary>
        /// Collects type variables from every pin of every instanced operation; the hash set
        /// removes duplicates, so a variable shared by several pins appears once.
        /// </summary>
        ImmutableArray<ITypeParameterSymbol> GetTypeParameters()
        {
            var l = Pooled.GetHashSet<ITypeParameterSymbol>();
            foreach (var operation in Operations)
                foreach (var pin in PatchAndDataflowHelpers.GetPins(operation))
                    pin.Type.GetAllTypeVars(true, l.Value);
            return l.ToImmutableArrayAndFree();
        }

        /// <summary>
        /// Union of the node parameters of all instanced operations, with duplicates removed by the
        /// set.
        /// </summary>
        ImmutableArray<INodeDefinitionSymbol> GetNodeParameters()
        {
            var c = Pooled.GetHashSet<INodeDefinitionSymbol>();
            foreach (var operation in Operations)
                c.Value.AddRange(operation.NodeParameters);
            return c.ToImmutableArrayAndFree();
        }

        public ImmutableArray<IPinDefinitionSymbol> Inputs
            => FInputs.IsDefault ? InterlockedHelper.Init(ref FInputs, GetInputs()) : FInputs;

        public ImmutableArray<IPinDefinitionSymbol> Outputs
            => FOutputs.IsDefault ? InterlockedHelper.Init(ref FOutputs, GetOutputs()) : FOutputs;

        /// <summary>
        /// Yields non-state inputs in operation order; when two operations have an input with the
        /// same name, only the first one's pin is kept. The names set is shared with the bypass
        /// pins, so an operation name that matches an earlier pin name gets no bypass pin.
        /// </summary>
        IEnumerable<IPinDefinitionSymbol> GetInputs()
        {
            // Being an iterator, the pooled set is only released when enumeration finishes or is
            // disposed.
            using var processPins = Pooled.GetHashSet<string>();

            foreach (var operation in Operations)
            {
                foreach (var pin in operation.Inputs)
                {
                    if (pin.IsState)
                        continue;

                    var name = pin.Name;
                    if (!processPins.Value.Add(name))
                        continue;

                    yield return new ProcessPinDefinitionSymbol(this, pin, operation.Name);
                }

                // Liftings need a Byass pin
                if (Liftings.SupportsByPass(operation) && processPins.Value.Add(operation.Name))
                {
                    // Example: an operation "Update" with a non-state input "Input" yields the pin
                    // "Input" and then a Boolean pin "Update" defaulting to true, which is hidden
                    // because a non-state input exists; with no such inputs it would be public.
                    yield return new Mutable.PinDefinitionSymbol(this, ElementKind.ApplyPin, operation.Name, PlatformTypes.Boolean)
                    {
                        Value = CompileTimeValue.From(true),
                        FragmentId = operation.Name,
                        Visibility = operation.Inputs.Count(p => !p.IsState) > 0 ? PinVisibility.Hidden : PinVisibility.Public
                    };
                }
            }
        }

        /// <summary>
        /// The state output, if any, comes first; the ordinary outputs follow and are de-duplicated
        /// by name in the same way as inputs.
        /// </summary>
        IEnumerable<IPinDefinitionSymbol> GetOutputs()
        {
            using var processPins = Pooled.GetHashSet<string>();

            if (HasStateOutput)
            {
                // The state pin is named "Output" unless some operation already has a non-state
                // output called "Output", in which case it becomes "State Output" to avoid the
                // clash.
                var hasState = Operations.Any(o => o.Outputs.Any(p => p.Name == "Output" && !p.IsState));
                var stateName = hasState ? "State Output" : "Output";
                if (processPins.Value.Add(stateName))
                    yield return new Mutable.PinDefinitionSymbol(this, ElementKind.ApplyPin, stateName, StateType)
                    {
                        TracingId = Element.Identity,
                        IsSynchronous = false
                    };
            }

            // Because the state pin's name is already in the set, an operation output with that
            // same name is skipped.
            foreach (var operation in Operations)
            {
                foreach (var pin in operation.Outputs)
                {
                    if (pin.IsState)
                        continue;

                    var name = pin.Name;
                    if (!processPins.Value.Add(name))
                        continue;

                    yield return new ProcessPinDefinitionSymbol(this, pin, operation.Name);
                }
            }
        }

        /// <summary>
        /// The symbol's children are exactly its pins, inputs before outputs.
        /// </summary>
        public override ImmutableArray<ISymbol> Symbols
            => FSymbols.IsDefault
            ? InterlockedHelper.Init(ref FSymbols, Pins)
            : FSymbols;

        public IEnumerable<IPinDefinitionSymbol> Pins
            => Inputs.Concat(Outputs);

        public ImmutableArray<ElementKind> ApplicationKinds
            => FApplicationKinds.IsDefault
                ? InterlockedHelper.Init(ref FApplicationKinds, this.GetApplicationKinds(ElementKind.ProcessNode))
                : FApplicationKinds;

        /// <summary>
        /// Recomputed on each read: the type of the first output of the first instanced operation,
        /// which is normally the create operation placed first by GetRawOperations. It falls back
        /// to Dummy.TypeSymbol when there is no operation or output, or when the type is not
        /// concrete.
        /// </summary>
        public IConcreteTypeSymbol StateType
        {
            get
            {
                var operation = Operations.ElementAtOrDefault(0);
                var stateType = operation?.Outputs.ElementAtOrDefault(0)?.Type;
                return stateType as IConcreteTypeSymbol ?? Dummy.TypeSymbol;
            }
        }

        #region Error reporting

        /// <summary>
        /// Messages of every raw operation are reported on this symbol before the base messages.
        /// </summary>
        internal override void CollectMessages(MessageCollectionContext context)
        {
            foreach (var operation in RawOperations)
                context.ReportRange(context.GetMessages(operation));
            base.CollectMessages(context);
        }

        public class ReferenceSymbol : RefSymbol<IProcessDefinition, ProcessDefinitionSymbol>
        {
            public ReferenceSymbol(PatchSymbol parentSymbol, IProcessDefinition element) : base(parentSymbol, element)
            { }

            /// <summary>
            /// Returns null when the id is missing from the map or maps to something other than a
            /// process.
            /// </summary>
            protected override ProcessDefinitionSymbol DereferenceCore(DocSymbols document)
            {
                if (document.DefinitionMap.TryGetValue(ReferencedSymbolId, out var buildItem))
                    return buildItem.Definition as ProcessDefinitionSymbol;
                return null;
            }

            /// <summary>
            /// Nothing is checked for non-public processes.
            /// </summary>
            protected override void CollectMessages(MessageCollectionContext context, ProcessDefinitionSymbol process)
            {
                if (!Element.IsPublic)
                    return;

                // Each set holds only the names that occur more than once among the non-state
                // pins. For example, an input "X" on both Create and Update gives {"X"}. The false
                // call builds the same set for outputs.
                using var input = inputPinNames(true);
                using var output = inputPinNames(false);

                foreach (var operation in process.RawOperations)
                {
                    // A fragment belongs to an operation when its patch id equals the operation's
                    // tracing id.
                    var fragment = Element.Fragments.FirstOrDefault(f => f.PatchId == (ElementId)operation.TracingId);
                    var pinError = false;
                    if (fragment is not null && operation is ISymbolWithPatch p && 
                        p.PatchReference.Dereference(context.Compilation) is PatchSymbol patch)
                    {
                        // Maps each operation pin to its counterpart in the patch; pins without
                        // one come back null and are skipped.
                        var pins = PatchAndDataflowHelpers.GetPins(operation)
                            .Select(p => patch.GetPinInPatch(p));

                        foreach (var pin in pins)
                        {
                            if (pin is not null)
                            {
                                if ((pin.IsInput ? input : output).Value.Contains(pin.Name))
                                {
                                    // pinError is set only when at least one message is actually
                                    // generated, so the fragment-level error appears only
                                    // alongside pin errors.
                                    foreach (var m in pin.GeneratePinMessages(MessageSeverity.Error, $"A pin with the name {pin.Name} already exists in this process."))
                                    {
                                        context.Report(m);
                                        pinError = true;
                                    }
                                }
                            }
                        }

                        if (pinError)
                            context.Report(NewMessage((IElement)fragment ?? Element, MessageSeverity.Error, $"The fragment {operation.Name} has errors.", "", "", ""));
                    }
                }

                // Check if the type of the state has errors
                if (process.HasStateOutput)
                {
                    // Reports an error when any abstract operation of the state type already
                    // carries an error.
                    if (process.StateType.OperationDefinitions.Where(o => o.IsAbstract).Any(o => context.HasError(o)))
                        context.Report(NewMessage(Element, MessageSeverity.Error, $"The type used by the state output has errors.", "", "", ""));
                }

                // Check if the type of the process exists and if there are fragment name collisions
                var type = PatchAndDataflowHelpers.GetAncestor<ConcreteTypeSymbol>(this);
                if (type is null)
                    return;

                using var fragments = Pooled.GetHashSet<string>();
                using var operations = Pooled.GetDictionary<uint, IOperationDefinitionSymbol>();
                // Indexed by tracing id; a later operation with the same id replaces the earlier
                // one.
                foreach (var o in type.OperationDefinitions)
                    operations.Value[o.TracingId] = o;

                foreach (var f in Element.Fragments)
                {
                    // Only enabled fragments are checked; the first fragment with a given
                    // operation name passes, and each later one gets the error.
                    if (f.IsEnabled && operations.Value.TryGetValue((uint)f.PatchId, out var operation))
                    {
                        if (!fragments.Value.Add(operation.Name))
                            context.Report(NewMessage(f, MessageSeverity.Error, $"A fragment with the name {operation.Name} already exists in this process.", "", "", ""));
                    }
                }


                // Returns the names whose Add failed, i.e. the second and later occurrences, and
                // then converts them into a pooled set.
                Pooled<HashSet<string>> inputPinNames(bool input)
                {
                    var names = Pooled.GetHashSet<string>();
                    return process.RawOperations
                        .SelectMany(f => input ? f.Inputs : f.Outputs)
                        .Where(p => !p.IsState)
                        .Select(p => p.Name.ToString())
                        .Where(n => !names.Value.Add(n))
                        .ToPooledHashSet();
                }
            }
        }

        #endregion


        #region IPatchedTopLevelSymbol

        public override INodeDefinition Node => Element;

        public bool IsFlexibleContainer => ContainingType.IsFlexibleContainer;

        public IPatchedTopLevelDefinitionSymbol ParentDefinition => ContainingType;

        ImmutableArray<ITypeSymbol> INodeDefinitionSymbol.TypeArguments => ImmutableArray<ITypeSymbol>.Empty;

        IConcreteTypeSymbol INodeDefinitionSymbol.ContainingType => ContainingType;

        public override T Dispatch<T>(ISymbolVisitor<T> visitor) => visitor.Visit((IProcessDefinitionSymbol)this);

        #endregion

        /// <summary>
        /// Chains equality constraints between consecutive state types. With states A, B and C on
        /// three operations this adds A=B and B=C, and operations without a state neither add a
        /// constraint nor break the chain. Every instanced operation is then rewritten by the
        /// unification result.
        /// </summary>
        ImmutableArray<IOperationDefinitionSymbol> GetInstancedOperations()
        {
            ITypeSymbol treeType = null;
            using var constraints = Pooled.GetList<TypeConstraint>();
            var instancedOperations = Pooled.GetArrayBuilder<IOperationDefinitionSymbol>();

            foreach (var rawOperation in RawOperations)
            {
                var instancedOperation = rawOperation.SpecializeAndInstantiateIfNecessary(this) as IOperationDefinitionSymbol;
                instancedOperations.Value.Add(instancedOperation);

                // The state input's type is preferred; the state output's type is used only when
                // there is no state input.
                var stateType = (instancedOperation.GetStateInput() ?? instancedOperation.GetStateOutput())?.Type;
                if (stateType != null)
                {
                    if (treeType != null)
                        constraints.Value.Add(new TypeConstraint(treeType, stateType, TypeConstraintRelation.Equal, conditionOwner: this, ConstraintReason.ProcessNodeState));
                    treeType = stateType;
                }
            }

            // Unify
            var unification = new TypeUnification(constraints.Value, enforceEqual: true, updateSymbols: true);
            for (var i = 0; i < instancedOperations.Value.Count; i++)
                instancedOperations.Value[i] = unification.Unify(instancedOperations.Value[i]) as IOperationDefinitionSymbol;

            return instancedOperations.ToImmutableAndFree();
        }

        protected override bool GetIsAlreadyDefined()
        {
            // If the type symbol is already there the process will be there too
            if (ContainingType.IsAlreadyDefined)
                return true;

            // Looks for processes with the same name in the parent's category, searching parent
            // scopes too.
            var cref = new VL.Model.ChoiceBasedNodeReference(this.Name, ElementKind.ProcessAppFlag, new IChoice[] { new VL.Model.FullNameCategoryReference(ParentCategory.Category.FullName) });
            var resolveResult = ReferenceSymbolHelpers.CreateSymbol(cref, this.DocSymbols, ResolveOptions.ToFindDuplicates, searchParents: true, this.DocSymbols.DefinedSymbols);

            // This counts as a duplicate only when another candidate has inputs and outputs that
            // match pin by pin by type, in the same order.
            foreach (var c in resolveResult.Candidates)
            {
                var symbol = c.Symbol;
                if (symbol != this && 
                    symbol.Inputs.SequenceEqual(Inputs, SignatureComparer.PinByType) && 
                    symbol.Outputs.SequenceEqual(Outputs, SignatureComparer.PinByType))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Ordering example: enabled fragments Update, Create, Dispose, Update2 give Create,
        /// Update, Update2. A repeated operation name is added only once, and Dispose is never
        /// added.
        /// </summary>
        ImmutableArray<IOperationDefinitionSymbol> GetRawOperations()
        {
            using var names = Pooled.GetHashSet<string>();

            using var operations = Pooled.GetDictionary<uint, IOperationDefinitionSymbol>();

            var operationDefinitions = ContainingType.OperationDefinitions;
            foreach (var od in operationDefinitions)
                operations.Value[od.TracingId] = od;

            var b = Pooled.GetArrayBuilder<IOperationDefinitionSymbol>();

            // Find enabled create operation
            foreach (var fragment in Element.Fragments)
            {
                if (!fragment.IsEnabled)
                    continue;

                var operation = Find((uint)fragment.PatchId);
                if (operation != null)
                {
                    if (operation.Name == "Create" || operation.Name == "CreateDefault")
                    {
                        if (names.Value.Add(operation.Name))
                        {
                            b.Value.Add(operation);
                            // Only the first enabled Create or CreateDefault fragment is taken.
                            break;
                        }
                    }
                }
            }

            // Create if is missing
            if (b.Value.Count == 0)
            {
                // Without such a fragment, the type's own Create is used, or CreateDefault if
                // there is no Create.
                var o = operationDefinitions.FirstOrDefault(o => o.Name == "Create") ?? operationDefinitions.FirstOrDefault(o => o.Name == "CreateDefault");
                if (o != null) 
                    b.Value.Add(o);
            }

            // Add the rest of the fragments
            foreach (var fragment in Element.Fragments)
            {
                if (!fragment.IsEnabled)
                    continue;

                var operation = Find((uint)fragment.PatchId);
                if (operation != null && names.Value.Add(operation.Name) && operation.Name != "Dispose")
                    b.Value.Add(operation);
            }

            return b.ToImmutableAndFree();

            // Looks in the containing type's operations first and falls back to the document's
            // definition map; returns null if the id is in neither.
            IOperationDefinitionSymbol Find(uint id)
            {
                if (operations.Value.TryGetValue(id, out var r))
                    return r;

                if (DocSymbols.DefinitionMap.TryGetValue(id, out var buildItem) && buildItem.Definition is IOperationDefinitionSymbol rd)
                    return rd;

                return null;
            }
        }
    }
}
