/*
 * Builds and types the symbol tree of one patch. The constructor walks the patch's model elements
 * and creates symbols for its pins, pads, control points, links, slots, nodes, canvases and, in
 * master patches, subpatches. Init must then run once with a build context: it registers symbols
 * by element identity, wires links and auto links, fixes the patch interface and initializes the
 * nodes inside it, distributes symbols onto subpatches, and unifies free type parameters before
 * substituting the result into all types. Later passes reuse that state (ResolveAdaptives,
 * InsertCreateDefaultNodes, CollectNodeParameters), and GetUpdatedElement writes pins, subpatches
 * and removals back into an updated model patch.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using VL.Core;
using VL.Core.Logging;
using VL.Core.Utils;
using VL.Lang.Helper;
using VL.Lang.Properties;
using VL.Model;

namespace VL.Lang.Symbols
{
    /// <summary>
    /// Base of all patch symbols. It holds the patch's interface (ordered input and output pins,
    /// subpatches, delegate type), the symbols flooded onto it and the result of its type
    /// unification. Subclasses decide whether it is a root, default, getter or splitter patch, and
    /// they supply the execution graph and the flooding rule.
    /// </summary>
    abstract class PatchSymbol : PatchedBodyCompoundSymbol, IPatchSymbol
    {
        /// <summary>
        /// Name and version taken from the patch element, or default when there is none.
        /// SetupPatches in InitNode overwrites it when a node's only patch is matched to the only
        /// patch description of its region or liftings.
        /// </summary>
        internal VL.Model.NameAndVersion FName;

        private readonly SymbolSmell FSmell;
        /// <summary>
        /// Cache of Inputs followed by Outputs. A default array means it has not been computed yet,
        /// and Pins fills it on first read.
        /// </summary>
        private ImmutableArray<PatchedPatchPinSymbol> FPins;
        /// <summary>
        /// Execution graph, built by GetGraph on the first read of Graph and then kept.
        /// </summary>
        private ExecutionGraph FGraph;
        /// <summary>
        /// Result of the last type unification run by GatherConstraints. ResolveAdaptives passes it
        /// through its recursive walk.
        /// </summary>
        private TypeUnification FUnification;
        /// <summary>
        /// Cached answer of ContainsStatefulNodes; null until the property is first read.
        /// </summary>
        private bool? FContainsStatefulNodes;
        internal Dictionary<INodeDefinitionSymbol, INodeDefinitionSymbol> AdaptivePairs;

        /// <summary>
        /// A patch of the given document, named like its patch element (anonymous patches set their
        /// name later); the root patch is the one the patch belongs to (a root patch passes null).
        /// The symbols of the patch's elements are created here.
        /// </summary>
        protected PatchSymbol(DocSymbols document, PatchedCompoundSymbol parent, IPatch? patch, PatchSymbol? rootPatch)
            : base(parent, patch!)
        {
            DocSymbols = document;
            FName = patch?.Name ?? default;
            if (patch != null)
                UpdateStructure(rootPatch ?? this, patch.Children, document, GetBuilder());
        }

        public abstract bool IsDefault { get; }

        /// <summary>
        /// When true, GetUpdatedElement writes Name back into the model patch; when false it writes
        /// an empty name. Only used for patches that have a ParentNode.
        /// </summary>
        public abstract bool IsNameRequired { get; }

        /// <summary>
        /// The node that owns this patch. When it is null, GetUpdatedElement neither renames the
        /// patch nor takes the early exit for Dummy descriptions.
        /// </summary>
        public abstract PatchedNodeSymbol ParentNode { get; }

        /// <summary>
        /// Collects the symbols that belong to this patch. In FloodSubPatches, alreadyFlooded
        /// carries what sibling patches took in earlier calls, and the two flags widen each round
        /// to fragments and then to symbols not assigned to any patch.
        /// </summary>
        protected abstract HashSet<ISymbol> GetFloodedSymbols(BuildContext context, HashSet<ISymbol> alreadyFlooded, bool includeFragments, bool includeUnassigned);

        protected abstract ExecutionGraph GetGraph();

        /// <summary>
        /// Runs the full analysis once the symbol tree exists, and the steps depend on each other.
        /// Links need the symbol map. The interface needs the links, because pin order reads link
        /// partners. Flooding needs the interface, and unification needs node pins that InitNode
        /// has already typed.
        /// </summary>
        internal void Init(BuildContext context)
        {
            // Scan the full patch structure and register the symbols by the identity of their elements
            void RegisterSymbols(Dictionary<uint, ISymbol> symbolMap, ReadOnlySpan<ISymbol> symbols)
            {
                // Depth-first walk. The first symbol met for an identity keeps it, and later
                // symbols with the same identity are skipped instead of making Add throw.
                foreach (var c in symbols)
                {
                    if (c.Element is VL.Model.IElement el && !symbolMap.ContainsKey(el.Identity))
                        symbolMap.Add(el.Identity, c);

                    if (c is PatchedBodyCompoundSymbol cpb)
                        RegisterSymbols(symbolMap, cpb.GetSymbols());
                }
            }

            if (context == null)
                throw new ArgumentNullException(nameof(context));

            // Copied from the context before unification, because step 4 below reads it to decide
            // whether type parameters stay visible.
            AreTypeParametersAllowed = context.AreTypeParametersAllowed;

            // Throws InsufficientExecutionStackException when too little stack is left for the
            // recursive walks that follow, instead of letting them overflow the stack.
            RuntimeHelpers.EnsureSufficientExecutionStack();

            var symbolMap = context.SymbolMap;
            var document = context.RootPatch.DocSymbols.DefaultScope;

            var symbolsBuilder = GetBuilder();

            // Nested symbols are registered before the patch itself. No nested element may carry
            // the patch's own identity, because Add throws on a duplicate key.
            RegisterSymbols(symbolMap, GetSymbols());
            symbolMap.Add(Element.Identity, this);

            // The order matters. Pads must find their slots and links their endpoints before auto
            // links are added, because ResolveRelatedSymbols only auto links node pins that are
            // still unconnected.
            ResolveInternalsToSelf(context, symbolMap);
            ResolveInternalsToOtherPatches(symbolMap);
            ResolveRelatedSymbols(symbolMap, symbolsBuilder);

            // Fixes pins and subpatches and initializes every node, recursing into region patches.
            // It must run after link resolution, since pin ordering in SetupPins reads the links
            // of each pin.
            SetupPatchInterface(this, GetPatchDescription(), false, context, symbolsBuilder);

            // Distribute the symbols onto the patches
            FloodSymbols(this, context);

            // Main logic for the unification algorithm
            if (!context.FDontUni)
            {
                // 1. Find out which type parameters appear in the signature
                if (context.ExplicitTypeParameters.None())
                    UpdateTypeParameterUsage(visible: true, context: context);

                // 2. Gather constraints for type unification
                var unification = GatherConstraints(context, symbolsBuilder);

                // 3. Apply the unification results and update all types
                ApplyTypeMap(symbolsBuilder.AsSpan(), unification.TypeMap);

                // 4. Fix the inconsistent usage of type parameters in the patch interface
                if (context.ExplicitTypeParameters.None())
                {
                    // If the patch is not generic, we need to make the type parameters invisible again
                    if (!AreTypeParametersAllowed)
                        UpdateTypeParameterUsage(visible: false, context: context);
                    else
                        MakeSureTypeParametersAreInterfaceConsistent(context);
                }
            }
        }

        /// <summary>
        /// Only a root patch has elements linked to removed elements pruned in CleanUp.
        /// </summary>
        public virtual bool IsRoot => false;

        public virtual bool IsGetter => false;

        public virtual bool IsSplitter => false;

        public override DocSymbols DocSymbols { get; }

        /// <summary>
        /// Substitutes the type map into every symbol of this patch, recursing into nested nodes
        /// and patches.
        /// </summary>
        internal void ApplyTypeMap(Dictionary<ITypeSymbol, ITypeSymbol> typeMap)
        {
            ApplyTypeMap(GetSymbols(), typeMap);
        }

        /// <summary>
        /// Rewrites every type that may mention a substituted type variable. This covers pin,
        /// control point, pad and slot types, node definitions together with their pins and
        /// fragments, border control point inner and outer types, and the delegate types of nested
        /// patches. Example: with T1 mapped to Int32, a pad typed List&lt;T1&gt; becomes
        /// List&lt;Int32&gt;. An empty map returns before anything is touched.
        /// </summary>
        internal void ApplyTypeMap(ReadOnlySpan<ISymbol> symbols, Dictionary<ITypeSymbol, ITypeSymbol> typeMap)
        {
            // Ignore empty maps
            if (typeMap.Count == 0)
                return;
            
            // A single pooled map is reused for every node. For one node it maps each pin
            // definition of the old node definition to the definition at the same position in the
            // substituted one, and it is cleared before each use.
            using (var pinMap = Pooled.GetDictionary<IPinDefinitionSymbol, IPinDefinitionSymbol>())
            {
                // Make sure the local symbols are correct
                if (this is TypeMasterPatchSymbol tp)
                {
                    // Supertype annotations of a type patch are substituted once here, outside the
                    // recursive symbol walk.
                    foreach (var annotation in tp.SuperTypeAnnotations)
                    {
                        // Replace all the substitutable type variables
                        annotation.ResolvedType = annotation.ResolvedType.CreateCloneBySubstitution(typeMap);
                    }
                }

                void ApplySubstitution(ReadOnlySpan<ISymbol> localSymbols)
                {
                    foreach (var c in localSymbols)
                    {
                        if (c is PatchedPatchPinSymbol pin)
                        {
                            // Replace all the substitutable type variables
                            pin.Type = TypeExtensions.CreateCloneBySubstitution(pin.Type, typeMap);
                        }
                        else if (c is PatchedPatchControlPointSymbol cp)
                        {
                            // Replace all the substitutable type variables
                            cp.Type = TypeExtensions.CreateCloneBySubstitution(cp.Type, typeMap);
                        }
                        else if (c is PatchedPadSymbol pad)
                        {
                            // Replace all the substitutable type variables
                            pad.Type = TypeExtensions.CreateCloneBySubstitution(pad.Type, typeMap);
                        }
                        else if (c is PatchedSlotSymbol slot)
                        {
                            // Replace all the substitutable type variables
                            slot.Type = TypeExtensions.CreateCloneBySubstitution(slot.Type, typeMap);
                        }
                        else if (c is VL.Lang.Symbols.Mutable.SlotSymbol mSlot)
                        {
                            mSlot.Type = TypeExtensions.CreateCloneBySubstitution(mSlot.Type, typeMap);
                        }
                        else if (c is PatchedNodeSymbol node)
                        {
                            // Substitution hands back the same definition when nothing changed, so
                            // pins only need rebinding when a different definition comes back.
                            var nodeDefinition = node.NodeDefinition;
                            var newDefinition = NodeDefinitionExtensions.CreateCloneBySubstitution(nodeDefinition, typeMap);
                            if (nodeDefinition != newDefinition)
                            {
                                node.NodeDefinition = newDefinition;

                                // Fix pins in fragments
                                pinMap.Value.Clear();
                                // Pairs pin definitions by position. Inputs are paired with inputs
                                // and outputs with outputs, at the same index in both definitions.
                                CollectPins(nodeDefinition.Inputs, newDefinition.Inputs);
                                CollectPins(nodeDefinition.Outputs, newDefinition.Outputs);

                                // Update node pins
                                bool ignoreTypeFromDefinition = newDefinition.Region != null;
                                // For region nodes each pin keeps its own type with the map
                                // substituted in. For other nodes a rebound pin takes the new
                                // definition's type, except pin group pins.
                                UpdatePinsRefersToDefinition(node.Inputs, ignoreTypeFromDefinition);
                                UpdatePinsRefersToDefinition(node.Outputs, ignoreTypeFromDefinition);

                                // Update fragment pins
                                if (newDefinition is IProcessDefinitionSymbol)
                                {
                                    // Fragments of a process node carry their own operation
                                    // definitions, which need the same substitution.
                                    foreach (var fragment in node.Fragments)
                                    {
                                        fragment.Operation = (IOperationDefinitionSymbol)NodeDefinitionExtensions.CreateCloneBySubstitution(fragment.Operation, typeMap);
                                    }
                                }
                            }
                            else if (newDefinition.Region != null)
                            {
                                // Even when the definition is unchanged, the pins of a region node
                                // have their own types, and these may still contain substituted
                                // variables.
                                UpdatePinsRefersToDefinition(node.Inputs, ignoreTypeFromDefinition: true);
                                UpdatePinsRefersToDefinition(node.Outputs, ignoreTypeFromDefinition: true);
                            }

                            foreach (var controlPoint in node.ControlPoints)
                            {
                                // Border control points carry separate inner and outer types, and
                                // both are substituted.
                                controlPoint.InnerType = TypeExtensions.CreateCloneBySubstitution(controlPoint.InnerType, typeMap);
                                controlPoint.OuterType = TypeExtensions.CreateCloneBySubstitution(controlPoint.OuterType, typeMap);
                            }

                            // Recurses into the node's own symbols, such as its region patches and
                            // border control points.
                            ApplySubstitution(node.GetSymbols());

                            void CollectPins(ImmutableArray<IPinDefinitionSymbol> instancedPins, ImmutableArray<IPinDefinitionSymbol> unifiedPins)
                            {
                                for (int i = 0; i < instancedPins.Length; i++)
                                    pinMap.Value.Add(instancedPins[i], unifiedPins[i]);
                            }

                            void UpdatePinsRefersToDefinition(ImmutableArray<PatchedNodePinSymbol> pins, bool ignoreTypeFromDefinition)
                            {
                                foreach (var pin in pins)
                                {
                                    // Pins whose definition is not in the map keep that definition
                                    // and only get their type substituted.
                                    if (pinMap.Value.TryGetValue(pin.Definition, out var def))
                                    {
                                        pin.Definition = def;

                                        if (ignoreTypeFromDefinition)
                                        {
                                            pin.Type = TypeExtensions.CreateCloneBySubstitution(pin.Type, typeMap);
                                        }
                                        else
                                        {
                                            // Pin group pins keep their own type
                                            pin.Type = def.PinGroupKind == VL.Model.PinGroupKind.None
                                                ? def.Type
                                                : TypeExtensions.CreateCloneBySubstitution(pin.Type, typeMap);
                                        }
                                    }
                                    else
                                    {
                                        pin.Type = TypeExtensions.CreateCloneBySubstitution(pin.Type, typeMap);
                                    }
                                }
                            }
                        }
                        else if (c is VL.Lang.Symbols.Mutable.NodeSymbol msn)
                        {
                            // Mutable node symbols, such as the default-value nodes added by
                            // InsertCreateDefaultNodes, get their definitions rebound the same
                            // way. Their pin types are not touched; only the definitions are
                            // remapped.
                            var nodeDefinition = msn.NodeDefinition;
                            var newDefinition = NodeDefinitionExtensions.CreateCloneBySubstitution(nodeDefinition, typeMap);
                            if (nodeDefinition != newDefinition)
                            {
                                msn.NodeDefinition = newDefinition;

                                // Fix pins in fragments
                                pinMap.Value.Clear();
                                CollectPins(nodeDefinition.Inputs, newDefinition.Inputs);
                                CollectPins(nodeDefinition.Outputs, newDefinition.Outputs);

                                // Update node pins
                                UpdatePinsRefersToDefinition(msn.Inputs);
                                UpdatePinsRefersToDefinition(msn.Outputs);
                            }

                            void CollectPins(ImmutableArray<IPinDefinitionSymbol> instancedPins, ImmutableArray<IPinDefinitionSymbol> unifiedPins)
                            {
                                for (int i = 0; i < instancedPins.Length; i++)
                                    pinMap.Value.Add(instancedPins[i], unifiedPins[i]);
                            }

                            void UpdatePinsRefersToDefinition(ImmutableArray<IPinSymbol> pins)
                            {
                                foreach (var pin in pins)
                                {
                                    // The lookup uses the indexer, so each mutable pin is expected
                                    // to point at a pin definition of the old node definition.
                                    if (pin is VL.Lang.Symbols.Mutable.PinSymbol nodeSymbol)
                                        nodeSymbol.Definition = pinMap.Value[nodeSymbol.Definition];
                                }
                            }
                        }
                        else if (c is PatchSymbol s)
                        {
                            // Is needed to make the created delegate generic
                            s.DelegateType = s.DelegateType?.CreateCloneBySubstitution(typeMap) as IConcreteTypeSymbol;

                            // Substituting the delegate type does not reach its supertypes, so the
                            // direct supertypes of a mutable concrete delegate type are
                            // substituted as well.
                            if (s.DelegateType is VL.Lang.Symbols.Mutable.ConcreteTypeSymbol cts)
                            {
                                cts.DirectSuperTypes = cts.DirectSuperTypes
                                    .Select(s => (IConcreteTypeSymbol)s.CreateCloneBySubstitution(typeMap))
                                    .ToImmutableArray();
                            }

                            // Continues with the nested patch's own symbols.
                            ApplySubstitution(s.GetSymbols());
                        }
                    }
                }

                ApplySubstitution(symbols);
            }
        }

        /// <summary>
        /// Null when the element is not a patch.
        /// </summary>
        public VL.Model.IPatch Element => FElement as VL.Model.IPatch;

        public VL.Model.IPatch Patch => Element;

        /// <summary>
        /// Constraints the last unification could not satisfy; empty until GatherConstraints runs.
        /// </summary>
        public ImmutableArray<TypeConstraint> InvalidConstraints { get; private set; } = ImmutableArray<TypeConstraint>.Empty;

        public ExecutionGraph Graph => FGraph ?? (FGraph = GetGraph());

        /// <summary>
        /// A type parameter can be visible if the type is quantified over.
        /// For instance this is the case the patch takes another patch as an
        /// input or the patch is itself placed within a subpatch. Otherwise the patch
        /// type parameter is not generic and all it's occurrences are beta sets (equal) then.
        /// </summary>
        public bool AreTypeParametersAllowed { get; private set; }

        /// <summary>
        /// The description the interface was matched against. SetupPatchInterface puts Dummy.Patch
        /// here when no description exists.
        /// </summary>
        public VL.Model.IPatch PatchDescription { get; internal set; }

        public override string Name => (string)FName;

        /// <summary>
        /// When false, GetUpdatedElement removes slots that no pad accesses from the model patch.
        /// </summary>
        public bool IsStateful { get; internal set; }

        /// <summary>
        /// Reads PatchDescription, so it is only meaningful after SetupPatchInterface has run for
        /// this patch.
        /// </summary>
        public bool IsRequired => !PatchDescription.IsOptional;

        /// <summary>
        /// Looks only at the symbols in Symbols and stops at the first stateful node. The answer is
        /// cached and is not recomputed when symbols are added later.
        /// </summary>
        public bool ContainsStatefulNodes
        {
            get
            {
                if (FContainsStatefulNodes.HasValue)
                    return FContainsStatefulNodes.Value;
                
                var result = false;
                foreach (var s in Symbols)
                {
                    if (s is PatchedNodeSymbol node && node.IsStateful)
                    {
                        result = true;
                        break;
                    }
                }
                
                FContainsStatefulNodes = result;
                return result;
            }
        }

        /// <summary>
        /// Subpatches in interface order, set by SetupPatchInterface. For master patches,
        /// subpatches still at Order 0 are removed from it.
        /// </summary>
        public ImmutableArray<SubPatchSymbol> Patches { get; internal set; }
        
        /// <summary>
        /// Replace all open generics in the patch body with concrete functions.
        /// </summary>
        internal void ResolveAdaptives(AdaptiveResolver resolver, BuildItem self)
        {
            // Type might be unknown until the item is compiled, let's update the pin
            void ApplyUnificationOnPins(
                Dictionary<string, PatchedNodePinSymbol> nodePins, 
                ImmutableArray<IPinDefinitionSymbol> pinDefs)
            {
                // 1) When there is exactly one pin, then match regardless of the names - this is important for fragments
                // 2) When there are multipe pins try to do the unification by matching the names
                if (nodePins.Count == 1 && pinDefs.Length == 1)
                {
                    var pinDef = pinDefs[0];
                    var nodePin = nodePins.Values.First();
                    nodePin.Definition = pinDef;
                    nodePin.Type = pinDef.Type;
                }
                else
                {
                    foreach (var pinDef in pinDefs)
                    {
                        // Definitions with no node pin of the same name are skipped. Node pins
                        // that no definition names keep their old definition and type.
                        var nodePin = nodePins.ValueOrDefault(pinDef.Name);
                        if (nodePin != null)
                        {
                            nodePin.Definition = pinDef;
                            nodePin.Type = pinDef.Type;
                        }
                    }
                }
            }
            
            var document = DocSymbols.Compilation;
            // When the item being built is itself an operation, it is passed as the ignore list to
            // every ResolveImplementation call.
            var toBeIgnored = self.Definition is IOperationDefinitionSymbol op 
                ? new [] { op } 
                : null;

            void Resolve(ReadOnlySpan<ISymbol> symbols, TypeUnification unification)
            {
                foreach (var c in symbols)
                {
                    if (c is PatchedNodeSymbol node)
                    {
                        var definition = node.NodeDefinition;

                        // When the type arguments for a generic node could be inferred then create that one too
                        if (definition.IsClosed())
                        {
                            // A closed adaptive leaf node is replaced by its implementation. Other
                            // closed nodes keep their definition, but each of their node
                            // parameters is resolved so that the build item depends on the
                            // implementation.
                            if (definition.IsAdaptiveLeave)
                            {
                                // Resolve adaptive functions
                                var result = resolver.ResolveImplementation(definition, toBeIgnored);
                                if (result.Success)
                                {
                                    var operation = result.ResolvedSymbol;
                                    node.NodeDefinition = operation;
                                    // Records the implementation as a dependency of the item being
                                    // built.
                                    self.AddDependency(operation);

                                    // Type parameters have been replaced, but the pin type and annotated hasn't - let's do it now
                                    var pins = operation.Inputs;
                                    var pinsOut = operation.Outputs;
                                    
                                    // Starts from the node's pin maps keyed by name. Each applied
                                    // lifting, in reverse order of AppliedLiftings as in InitNode,
                                    // narrows the pin lists and maps. The remaining node pins are
                                    // then rebound to the resolved operation's pins.
                                    var (retMap, retMapOut) = node.GetPinMaps();
                                    var pinMap = retMap.Value;
                                    var pinMapOut = retMapOut.Value;
                                    foreach (var l in node.AppliedLiftings.Reverse())
                                    {
                                        l.FilterPins(DocSymbols.PlatformTypes, operation, pinMap, pinMapOut, ref pins, ref pinsOut);
                                    }

                                    ApplyUnificationOnPins(pinMap, pins);
                                    ApplyUnificationOnPins(pinMapOut, pinsOut);
                                    
                                    // Both pooled maps go back to the pool here and must not be
                                    // read afterwards.
                                    retMap.Free();
                                    retMapOut.Free();
                                }
                                else
                                {
                                    node.AdaptiveError = result.ErrorMessage;
                                    node.ResetIsUnused(); // Might be a dependent node
                                }
                            }
                            else
                            {
                                // Each node parameter is resolved on its own. Every failure
                                // overwrites AdaptiveError, so only the message of the last
                                // failing parameter remains.
                                foreach (var m in definition.NodeParameters)
                                {
                                    var result = resolver.ResolveImplementation(m, toBeIgnored);
                                    if (result.Success)
                                    {
                                        self.AddDependency(result.ResolvedSymbol);
                                    }
                                    else
                                    {
                                        node.AdaptiveError = result.ErrorMessage;
                                        node.ResetIsUnused(); // Might be a dependent node
                                    }
                                }
                            }
                        }
                        
                        // Only region nodes are descended into, so nested symbols of other nodes
                        // are not visited.
                        if (node.IsRegion)
                        {
                            Resolve(node.GetSymbols(), unification);
                        }
                    }
                    else if (c is VL.Lang.Symbols.Mutable.NodeSymbol msn)
                    {
                        // Mutable nodes are handled the same way, with two differences. A failed
                        // resolution marks them unused instead of recording an error, and their
                        // pins are not rebound.
                        var definition = msn.NodeDefinition;
                        if (definition.IsClosed())
                        {
                            if (definition.IsAdaptiveLeave)
                            {
                                // Resolve adaptive functions
                                var result = resolver.ResolveImplementation(definition, toBeIgnored);
                                if (result.Success)
                                {
                                    msn.NodeDefinition = result.ResolvedSymbol;
                                    self.AddDependency(result.ResolvedSymbol);
                                }
                                else
                                {
                                    msn.IsUnused = true; // Might be a dependent node
                                }
                            }
                            else
                            {
                                foreach (var m in definition.NodeParameters)
                                {
                                    var result = resolver.ResolveImplementation(m, toBeIgnored);
                                    if (result.Success)
                                    {
                                        self.AddDependency(result.ResolvedSymbol);
                                    }
                                    else
                                    {
                                        msn.IsUnused = true; // Might be a dependent node
                                    }
                                }
                            }
                        }
                    }
                    else if (c is PatchSymbol s)
                    {
                        // Nested patches are walked with the same unification.
                        Resolve(s.GetSymbols(), unification);
                    }
                }
            }

            Resolve(GetSymbols(), FUnification);
        }

        /// <summary>
        /// Adds default-value nodes for slots, unconnected patch outputs, node inputs and control
        /// points, and for process state. The work is done by the private overload, which also
        /// recurses into region patches.
        /// </summary>
        internal void InsertCreateDefaultNodes(BuildItem self, Resolver resolver)
        {
            // Document patches get no default nodes.
            if (this is DocumentPatchSymbol)
                return;

            // If either create-default definition could not be resolved, nothing is inserted.
            if (resolver.AdaptiveCreateDefault == null || resolver.GenericCreateDefault == null)
                return;

            // Operation patches whose parent is one of the two create-default definitions are left
            // alone, so their bodies get no calls to those definitions.
            if (this is OperationIndyPatchSymbol op)
            {
                if (op.Parent.TracingId == resolver.AdaptiveCreateDefault.TracingId 
                    || op.Parent.TracingId == resolver.GenericCreateDefault.TracingId)
                    return;
            }

            InsertCreateDefaultNodes(self, resolver, this);
        }

        /// <summary>
        /// Walks the patch's direct symbols and collects the new nodes and links in newSymbols. It
        /// adds them to the patch's builder in one batch after the walk, then recurses into every
        /// patch of each region node.
        /// </summary>
        private void InsertCreateDefaultNodes(BuildItem self, Resolver resolver, PatchSymbol patch)
        {
            // Default values of slots get created within the `Create` and `CreateDefault` patches
            var createPatches = Pooled.ToArrayBuilder(patch.Patches.Where(p => p.Name == "Create" || p.Name == "CreateDefault"));
            
            // New symbols are gathered here and only added to the patch after the walk over its
            // current symbols.
            var newSymbols = Pooled.GetArrayBuilder<ISymbol>();
            var symbols = patch.GetSymbols();
            
            foreach (var s in symbols)
            {
                // A slot that needs a value gets a skipped default node, flooded into the Create
                // and CreateDefault subpatches. No link is made to the slot.
                if (s is ISlotSymbol slot)
                {
                    var type = slot.Type;
                    if (Requires(type))
                    {
                        InsertCreateDefaultNode(type, createPatches.Value);
                    }
                }
                else if (s is PatchedPatchPinSymbol pin)
                {
                    // Only patch outputs with no used incoming link get a linked default value.
                    if (pin.IsOutput)
                    {
                        if (
                            pin.IncomingLinks.None(l => !l.IsUnused) &&
                            Requires(pin.Type))
                        {
                            InsertInitNode(pin);
                        }
                    }
                }
                else if (s is PatchedControlPointSymbol controlPoint)
                {
                    // If control point isn't connected then it needs an initisiaization node
                    if (controlPoint.IncomingLinks.None(l => !l.IsUnused) &&
                        Requires(controlPoint.SinkType))
                    {
                        InsertInitNode(controlPoint);
                    }
                }
                else if (s is PatchedNodeSymbol n)
                {
                    // The state of a process node needs a default value
                    if (n.NodeDefinition is IProcessDefinitionSymbol pd &&
                        Requires(pd.StateType))
                    {
                        InsertCreateDefaultNode(pd.StateType, createPatches.Value);
                    }

                    // Make sure unconnected node needs get a value
                    foreach (var input in n.Inputs)
                    {
                        if (input.IncomingLinks.None(l => !l.IsUnused) &&
                            Requires(input.Type))
                        {
                            InsertInitNode(input);
                        }
                    }

                    // Loop control points on regions need a default value
                    foreach (var cp in n.ControlPoints)
                    {
                        // A control point that is not synchronous gets a default node for its
                        // source type, flooded into every subpatch of the containing patch. A
                        // synchronous one gets a linked init node only when nothing but feedback
                        // or unused links reaches it.
                        if (!cp.IsSynchronous && Requires(cp.OuterType))
                        {
                            InsertCreateDefaultNode(cp.SourceType, patch.Patches);
                        }
                        else if(cp.IncomingLinks.None(l => !l.IsFeedback && !l.IsUnused) && Requires(cp.OuterType))
                        {
                            InsertInitNode(cp);
                        }
                    }
                }
            }
            
            // The builder is only touched when something was created. Indy patches are also handed
            // the new symbols through ReloadFloodedSymbols.
            if (newSymbols.Value.Count > 0)
            {
                var builder = patch.GetBuilder();
                builder.AddRange(newSymbols.Value);

                if (patch is IndyPatchSymbol indy)
                    indy.ReloadFloodedSymbols(newSymbols.Value);
            }

            // Both pooled builders are released here, so the local functions below are only called
            // before this point, from the walk above.
            newSymbols.Free();
            createPatches.Free();

            // Recurse into regions
            foreach (var s in symbols)
            {
                if (s is PatchedNodeSymbol n && n.IsRegion)
                {
                    // Insert default values into regions - needs to be done for each patch, because
                    // _each_ patch is seen as an individual function
                    foreach (var p in n.Patches)
                    {
                        InsertCreateDefaultNodes(self, resolver, p);
                    }
                }
            }

            // Creates a default node for the hub's sink type and links its output to the hub as if
            // the user had wired it. The node, its output and the link are added to every subpatch
            // that already had the hub flooded in.
            void InsertInitNode(PatchedDataHubSymbol hub)
            {
                var (node, outputSymbol) = CreateDefaultNode(hub.SinkType, false);
                if (node == null)
                    return;

                // Fake a link to make processing easier
                var link = new Mutable.LinkSymbol(patch, outputSymbol, hub);
                outputSymbol.Connections.Add(link);
                // The link is added to the hub's incoming links and to the output's connections,
                // and is stored in newSymbols together with the node.
                hub.FIncomingLinks = hub.FIncomingLinks.Add(link);
                newSymbols.Value.Add(link);

                foreach (var p in patch.Patches)
                {
                    if (p.FloodedSymbols.Contains(hub))
                    {
                        p.FloodedSymbols.Add(node);
                        p.FloodedSymbols.Add(outputSymbol);
                        p.FloodedSymbols.Add(link);
                    }
                }
            }

            // Default nodes without a link are created with Skip set and are only flooded into the
            // given patches.
            void InsertCreateDefaultNode(ITypeSymbol type, IEnumerable<PatchSymbol> patches)
            {
                var (node, _) = CreateDefaultNode(type, true);
                if (node == null)
                    return;

                foreach (var p in patches)
                {
                    p.FloodedSymbols.Add(node);
                }
            }

            (Mutable.NodeSymbol node, Mutable.PinSymbol pin) CreateDefaultNode(ITypeSymbol type, bool skip)
            {
                // Returns default, with both values null, when the resolver has no create-default
                // for the type; callers check the node for null.
                var createDefault = resolver.GetCreateDefault(type);
                if (createDefault == null)
                    return default;

                // Add a dependency from the parent patch to the top-level `Create`
                self.AddDependency(createDefault);

                // Unused nodes are ignored during code gen - doesn't matter if it's created by the user or not
                var node = new Mutable.NodeSymbol(patch, createDefault) { Skip = skip };
                // The node's first output carries the default value.
                var outputSymbol = new Mutable.PinSymbol(node, createDefault.Outputs[0]);
                node.Symbols.Add(outputSymbol);

                // Goes into newSymbols, so it reaches the patch builder once the walk finishes.
                newSymbols.Value.Add(node);
                return (node, outputSymbol);
            }
        }

        /// <summary>
        /// Master patches pass the call on to each of their subpatches and leave their own
        /// NodeParameters unset.
        /// </summary>
        internal void CollectNodeParameters()
        {
            if (this is MasterPatchSymbol master)
            {
                foreach (var subpatch in master.Patches)
                    subpatch.CollectNodeParameters();

                return;
            }

            // The set drops duplicate definitions before they become NodeParameters.
            using var node = Pooled.GetHashSet<INodeDefinitionSymbol>();
            CompileHelpers.CollectNodeParameters(this, node.Value);

            NodeParameters = ImmutableArray.ToImmutableArray(node.Value);
        }

        /// <summary>
        /// Creates a mapping from the Element.Identity hash to the symbol.
        /// </summary>
        public Pooled<Dictionary<uint, ISymbol>> GetSymbolMap(bool includeIncremental = true)
        {
            // The caller owns the pooled dictionary and must free it.
            var result = Pooled.GetDictionary<uint, ISymbol>();
            FillSymbolMap(result.Value, includeIncremental);
            return result;
        }

        /// <summary>
        /// Maps element identities to symbols for this patch and everything below it. Entries are
        /// assigned with the indexer, so a nested symbol replaces this patch or an earlier symbol
        /// with the same identity. With includeIncremental false, only symbols from this patch's
        /// own compilation are taken, and the subtrees of skipped ones are skipped with them.
        /// </summary>
        public void FillSymbolMap(Dictionary<uint, ISymbol> symbolMap, bool includeIncremental = true)
        {
            void Collect(PatchedCompoundSymbol compound, Dictionary<uint, ISymbol> map)
            {
                var document = DocSymbols.Compilation;
                foreach (var child in compound.Symbols.OfType<PatchedSymbol>())
                {
                    if (includeIncremental || child.DocSymbols.Compilation == document)
                    {
                        // Anonymous slots are left out, together with anything nested in them.
                        if (child is PatchedAnonymousSlotSymbol)
                            continue;

                        if (child.Element is VL.Model.Internal.Element element)
                            map[element.Identity] = child;

                        if (child is PatchedCompoundSymbol pcs)
                            Collect(pcs, map);
                    }
                }
            }
            
            if (Element is VL.Model.Internal.Element element)
                symbolMap[element.Identity] = this;
            
            Collect(this, symbolMap);
        }

        /// <summary>
        /// Current symbols of the pipeline. Can be changed until all code symbols are ready.
        /// </summary>
        public HashSet<ISymbol> FloodedSymbols { get; internal set; }

        /// <summary>
        /// Built once from Inputs and Outputs on first read.
        /// </summary>
        public ImmutableArray<PatchedPatchPinSymbol> Pins => FPins.IsDefault
            ? (FPins = Inputs.Concat(Outputs).ToImmutableArray())
            : FPins;

        public ImmutableArray<PatchedPatchPinSymbol> Inputs { get; internal set; }

        public ImmutableArray<PatchedPatchPinSymbol> Outputs { get; internal set; }

        public IConcreteTypeSymbol DelegateType { get; internal set; }

        ImmutableArray<IPinSymbol> IPatchSymbol.Inputs => ImmutableArray<IPinSymbol>.CastUp(Inputs);

        ImmutableArray<IPinSymbol> IPatchSymbol.Outputs => ImmutableArray<IPinSymbol>.CastUp(Outputs);

        public bool IsDebug => Element.IsDebug;

        /// <summary>
        /// Set by CollectNodeParameters; it stays default for master patches.
        /// </summary>
        public ImmutableArray<INodeDefinitionSymbol> NodeParameters { get; private set; }

        /// <summary>
        /// Reports graph messages and unification messages, then warns once for each slot whose
        /// name repeats an earlier slot name, and finally lets the base class add its own. Example:
        /// slots A, B, A give one warning, on the second A.
        /// </summary>
        internal override void CollectMessages(MessageCollectionContext context)
        {
            // Report graph messages
            foreach (var graphWithMessages in Graph.GetMessages())
                context.ReportRange(graphWithMessages.Messages);

            // Report unification messages
            foreach (var constraint in InvalidConstraints)
                context.ReportRange(constraint.Messages.All);

            // Warn when the names of slots with the same name are ambiguous
            using var set = Pooled.GetHashSet<string>();
            var patchSymbols = Symbols.OfType<ISlotSymbol>();
            foreach (var patch in patchSymbols)
            {
                if (!set.Value.Add(patch.Name))
                    context.Report(patch.CreateMessage(MessageSeverity.Warning, string.Format(M.SlotWithSameNameWhat, patch.Name), M.SlotWithSameNameWhy, M.SlotWithSameNameHow));
            }
            
            base.CollectMessages(context);
        }

        public override T Dispatch<T>(ISymbolVisitor<T> visitor) => visitor.Visit((IPatchSymbol)this);

        /// <summary>
        /// Subclasses return the description their interface must match. The base has none, so Init
        /// falls back to Dummy.Patch.
        /// </summary>
        protected virtual VL.Model.IPatch GetPatchDescription() => null;

        protected override ImmutableArray<IPatchSymbol> GetPatchesExplicit() => ImmutableArray<IPatchSymbol>.CastUp(Patches);

        /// <summary>
        /// Produces the model patch to write back. It sets the name, pins and pin exposition, drops
        /// slots and extra process definitions, updates the subpatches, and finally prunes elements
        /// linked to removed ones.
        /// </summary>
        internal override VL.Model.Internal.Element GetUpdatedElement(BuildContext context)
        {
            var patch = base.GetUpdatedElement(context) as VL.Model.Internal.Patch;
            // A new empty patch is created only when the base produced none and the description is
            // not a Dummy.
            if (patch == null && !(PatchDescription is Dummy))
            {
                patch = VL.Model.Internal.Patch.Create();
            }

            if (patch != null)
            {
                if (ParentNode != null)
                {
                    // A patch under a node with a Dummy description skips every update here except
                    // the final cleanup.
                    if (PatchDescription is Dummy)
                        return CleanUp(patch);

                    // Set patch name
                    if (IsNameRequired)
                        patch = patch.WithName((VL.Model.NameAndVersion)Name);
                    else
                        patch = patch.WithName(VL.Model.NameAndVersion.Empty);
                }

                // Update pins
                using (var pins = Pooled.GetList<VL.Model.Internal.Pin>())
                using (var hash = Pooled.GetHashSet<uint>())
                {
                    // Pins are deduplicated by TracingId. Pins whose updated element is not an
                    // internal pin are dropped.
                    foreach (var pin in this.Pins)
                    {
                        if (hash.Value.Add(pin.TracingId))
                        {
                            if ((pin.GetUpdatedElement(context) is VL.Model.Internal.Pin p))
                                pins.Value.Add(p);
                        }
                    }

                    // Add extra pins from the schema
                    foreach (var symbol in GetSymbols())
                    {
                        // Extra schema pins, which have no interface order but hold a value, are
                        // kept with their element unchanged even though they are not part of Pins.
                        if (symbol is PatchedPatchPinSymbol extraPin 
                            && !extraPin.Order.HasValue
                            && extraPin.Element is VL.Model.Internal.Pin ep
                            && extraPin.Value != null
                            && hash.Value.Add(extraPin.TracingId))
                        {
                            pins.Value.Add(ep);
                        }
                    }
                    
                    patch = VL.Model.Internal.ModelExtensions.WithPins(patch, pins.Value);
                }

                // Sorting could have changed, let's update it accordingly
                if (patch.SortPinsByX && PatchDescription.SupportsPins && !(this is MasterPatchSymbol))
                {
                    // Gathers pins of atomic nodes and of fragments flooded onto this patch. Their
                    // exposition is mirrored onto the patch's pins.
                    var allPins = FloodedSymbols.OfType<PatchedNodeSymbol>().Where(n => n.IsAtomic).SelectMany(n => n.Pins).Concat(FloodedSymbols.OfType<FragmentSymbol>().SelectMany(f => f.Pins));

                    // Exposed node parameters within a patch
                    if (this is SubPatchSymbol subPatch && this.IsDefault)
                    {
                        // For the default subpatch, pins of the master's fragments that are not in
                        // use are exposed as well.
                        var masterPatch = subPatch.Parent;
                        allPins = allPins.Concat(masterPatch.GetSymbolsAsEnumerable().OfType<PatchedNodeSymbol>().SelectMany(n => n.Fragments.Where(f => !f.IsInUse)).SelectMany(f => f.Pins));
                    }

                    // Keeps only visible, exposed pins with a positive tracing id that the user
                    // has not wired.
                    allPins = allPins.Where(p => p.IsVisible && p.Exposition != PinExpositionMode.None && p.TracingId > 0 && !p.IsUserConnected);

                    using var pins = patch.Pins.ToPooledList();
                    foreach (var pinSymbol in allPins)
                    {
                        // Pins exposed and sorted keep ExposedAndSorted; pins that are only
                        // exposed get null exposition.
                        PinExpositionMode? pinExpositionMode = pinSymbol.Exposition == PinExpositionMode.ExposedAndSorted ? PinExpositionMode.ExposedAndSorted : null;
                        // Matches the patch's existing pins by direction and name. A pin with no
                        // match gets a new model pin of the same name and direction.
                        var index = pins.Value.FindIndex(p => p.IsInput == pinSymbol.IsInput && p.Name == pinSymbol.Name);
                        if (index >= 0)
                        {
                            var p = pins.Value[index];
                            pins.Value[index] = p.WithExposition(pinExpositionMode);
                        }
                        else
                        {
                            var kind = pinSymbol.IsInput ? ElementKind.InputPinFlag : ElementKind.OutputPinFlag;
                            pins.Value.Add(VL.Model.Internal.Pin.Create(name: pinSymbol.Name, pinKind: kind, exposition: pinExpositionMode));
                        }
                    }
                    
                    patch = VL.Model.Internal.ModelExtensions.WithPins(patch, pins.Value);
                }

                // Detect unused extra stuff from schema and remove it
                if (!(this is SubPatchSymbol))
                {
                    // Always remove the slot for stateless patches
                    if (!IsStateful)
                    {
                        // Ids of slots that no pad accesses; these are removed from the children
                        // of a stateless patch.
                        using var invalidSlotIds = GetSymbolsAsEnumerable().OfType<PatchedSlotSymbol>().Where(s => s.AccessorPads.None()).Select(s => s.TracingId).ToPooledHashSet();
                        patch = patch.WithChildren(patch.Children.RemoveAll(e => invalidSlotIds.Value.Contains(e.Identity)));
                    }
                    
                    // Process definitions in patch describe later state-types and shouldn't be emitted in code
                    using (var invalidProcessIds = Element.Children.OfType<VL.Model.IProcessDefinition>().Skip(1).Select(e => e.Identity).ToPooledHashSet())
                    {
                        // All process definitions after the first are removed. Example: with three
                        // in the element, the second and third are dropped.
                        if (invalidProcessIds.Value.Count > 0)
                            patch = patch.WithChildren(patch.Children.RemoveAll(e => invalidProcessIds.Value.Contains(e.Identity)));
                    }

                    // Update subpatches but at first remove the missing ones
                    using (var subPatchBuilder = Pooled.GetList<VL.Model.Internal.Patch>())
                    using (var hash = Pooled.GetHashSet<uint>())
                    {
                        // Subpatches are updated in interface order and deduplicated by TracingId.
                        foreach (var subPatch in Patches)
                        {
                            var element = subPatch.GetUpdatedElement(context);
                            if (hash.Value.Add(subPatch.TracingId))
                            {
                                if (element is VL.Model.Internal.Patch p)
                                    subPatchBuilder.Value.Add(p);
                            }
                        }
                        
                        foreach (var s in GetSymbols())
                        {
                            // Subpatches missing from Patches, such as those dropped for having
                            // Order 0, are kept only when the user placed elements in them or
                            // wired any of their pins.
                            if (s is SubPatchSymbol sub && !hash.Value.Contains(s.TracingId))
                            {
                                // Keep user-created subpatches
                                if (sub.Element?.ParticipatingElements.Count > 0 || sub.Pins.Any(p => p.IsConnected))
                                {
                                    if (sub.GetUpdatedElement(context) is VL.Model.Internal.Patch p)
                                        subPatchBuilder.Value.Add(p);
                                }
                            }
                        }

                        patch = VL.Model.Internal.ModelExtensions.WithPatches(patch, subPatchBuilder.Value);
                    }
                }
            }

            return CleanUp(patch);
        }

        /// <summary>
        /// Only for root patches. It diffs the original element against the updated patch, and for
        /// every link touching a removed element it removes the link and the link's other endpoint.
        /// Example: if element 7 was removed and link 12 runs from 5 to 7, elements 5 and 12 are
        /// removed.
        /// </summary>
        private VL.Model.Internal.Patch CleanUp(VL.Model.Internal.Patch patch)
        {
            // Remove the elements linked to removed elements
            if (patch != null && IsRoot)
            {
                var diff = VL.Model.Internal.DiffExtensions.Diff(FElement as VL.Model.Internal.Patch, patch);
                // An empty diff means there is nothing to prune.
                if (diff.Length == 0)
                    return patch;

                var removedIds = diff
                    .Where(d => d.Kind == VL.Model.Internal.DiffKind.Removed)
                    .Select(d => d.Before.Identity)
                    .ToHashSet();

                if (removedIds.Count == 0)
                    return patch;

                var idsToDelete = Pooled.GetHashSet<uint>();
                foreach (var link in patch.Children.OfType<VL.Model.Internal.Link>())
                {
                    if (removedIds.Contains((uint)link.SourceId))
                    {
                        idsToDelete.Value.Add((uint)link.SinkId);
                        idsToDelete.Value.Add(link.Identity);
                    }
                    if (removedIds.Contains((uint)link.SinkId))
                    {
                        idsToDelete.Value.Add((uint)link.SourceId);
                        idsToDelete.Value.Add(link.Identity);
                    }
                }

                if (idsToDelete.Value.Any())
                {
                    // Descendants are looked up in the patch as it was when the loop started. Each
                    // removal produces a new patch value.
                    foreach (var d in patch.GetDescendents().Where(d => idsToDelete.Value.Contains(d.Identity)))
                        patch = (VL.Model.Internal.Patch)patch.RemoveDescendent(d as VL.Model.Internal.Element);
                }

                idsToDelete.Free();
            }

            return patch;
        }

        /// <summary>
        /// Decides whether a fragment of a process node gets instantiated. It does when it is a
        /// default fragment, is wired, or is named by the FragmentId of one of the node's user
        /// patches. Fragments with inputs are also assigned, and when any of those inputs is not an
        /// apply pin the fragment is flagged to execute only on modified inputs. Any other fragment
        /// is not assigned.
        /// </summary>
        protected static bool ShouldBeAssigned(PatchedNodeSymbol process, FragmentSymbol f)
        {
            // For a start we want default fragments
            if (f.IsDefault)
                return true;

            // If explicitly wired or used by user patch then it should be instantiated
            if (f.Pins.Any(p => p.IsConnected) ||
                process.Patches.Any(p => p.PatchDescription is VL.MutableModel.Patch mp && mp.FragmentId == f.Name))
            {
                return true;
            }
            
            // When inputs are available - assume execute code required
            if (f.Inputs.Any())
            {
                // .. but as long as it only referes to apply pins
                if (f.Inputs.All(p => PatchAndDataflowHelpers.IsApplyPin((IDataHubSymbol)p)))
                    return true;

                // Still assigned, but flagged so that it only executes when its inputs have
                // changed.
                f.ExecuteOnlyIfInputsHaveBeenModified = true;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Creates symbols for the model elements in order and adds them to localSymbols. Canvases
        /// recurse, so their children land in the same list as if they had been placed directly in
        /// the patch.
        /// </summary>
        private void UpdateStructure(PatchSymbol rootPatch, ImmutableArray<VL.Model.IElement> elements, DocSymbols document, ImmutableArray<ISymbol>.Builder localSymbols)
        {
            var patchIndex = 0;

            foreach (var element in elements)
            {
                // Instantiate ourself
                if (element is VL.Model.IPin pin)
                {
                    // State pins get their own symbol type; all other pins start as unconstrained
                    // patch pins.
                    if (pin.IsStatePin)
                        localSymbols.Add(new PatchedStatePatchPinSymbol(this, pin, rootPatch));
                    else
                        localSymbols.Add(new PatchedUnconstraintedPatchPinSymbol(this, pin, false, rootPatch));
                }
                else if (element is VL.Model.IPad pad)
                {
                    // A pad with a nonzero SlotId refers to a slot element, which
                    // ResolveInternalsToSelf looks up later. A pad without one creates its own
                    // slot, added right after the pad.
                    if ((uint)pad.SlotId > 0)
                    {
                        localSymbols.Add(new PatchedSlotPadSymbol(rootPatch, this, pad));
                    }
                    else
                    {
                        // Accessors are beta equal behind the scenes
                        var accessor = new PatchedSinglePadSymbol(rootPatch, this, pad);
                        localSymbols.Add(accessor);
                        localSymbols.Add(accessor.Slot);
                    }
                }
                else if (element is VL.Model.IControlPoint cp)
                {
                    localSymbols.Add(new PatchedPatchControlPointSymbol(this, cp));
                }
                else if (element is VL.Model.ILink link)
                {
                    localSymbols.Add(new PatchedLinkSymbol(this, link));
                }
                else if (element is VL.Model.ISlot slot)
                {
                    // Each slot has a unique id
                    var name = GetSlotName(slot);

                    localSymbols.Add(new PatchedSlotSymbol(this, slot, name));
                }
                else if (element is VL.Model.INode node)
                {
                    // Definition nodes inside the patch become references to the definition, not
                    // executable nodes.
                    if (node.Kind.IsAnyDefinition())
                    {
                        // Found a reference to a named element defined in this patch
                        if (node is VL.Model.IProcessDefinition processDef)
                            localSymbols.Add(new PatchedProcessDefinitionSymbol.ReferenceSymbol(this, processDef));
                        else
                            localSymbols.Add(new DefinitionReferenceSymbol(this, node as VL.Model.INodeDefinition));
                    }
                    else
                    {
                        // Normal node or region
                        localSymbols.Add(new PatchedNodeSymbol(rootPatch, this, node));
                    }
                }
                else if (element is VL.Model.IPatch patch)
                {
                    // Only master patches turn child patches into subpatch symbols; other patch
                    // kinds create no symbol for them here. Default operation subpatches receive
                    // 1, 2, ... from patchIndex in element order, and the others receive 0.
                    if (this is AnonymousMasterPatchSymbol namp)
                        localSymbols.Add(new AnonymousSubPatchSymbol(namp, patch, rootPatch));
                    else if (this is MasterPatchSymbol mp)
                        localSymbols.Add(new OperationSubPatchSymbol(mp, patch, patch.IsDefault ? ++patchIndex : 0));
                }
                else if (element is VL.Model.ICanvas canvas)
                {
                    // Folder canvases get a full canvas symbol and other canvases a reference. In
                    // both cases their children are added to this patch.
                    if (canvas.CanvasType == CanvasType.Folder)
                        localSymbols.Add(new CanvasSymbol(document, this, canvas));
                    else
                        localSymbols.Add(new CanvasReferenceSymbol(this, canvas));

                    UpdateStructure(rootPatch, canvas.Children, document, localSymbols);
                }
            }
        }

        /// <summary>
        /// Unnamed slots, whether null or empty, get a name built from "__slot_" and
        /// CompileHelpers.GetStableNameBasedOnId. A named slot keeps its name.
        /// </summary>
        internal static string GetSlotName(VL.Model.ISlot slot)
        {
            var name = slot.Name;
            if (String.IsNullOrEmpty(name))
                name = "__slot_" + CompileHelpers.GetStableNameBasedOnId(slot);

            return name;
        }

        /// <summary>
        /// Free type parameters are created for unannotated pins, control points, pads and slots,
        /// and they start out marked unused.
        /// </summary>
        internal static TypeParameterSymbol CreateFreeTypeParameter(ISymbol p, string name) => new TypeParameterSymbol(p, name, false)
        {
            IsUnused = true
        };

        /// <summary>
        /// Step 1: Resolve the slots of pads and the immutability of slots
        /// </summary>
        private void ResolveInternalsToSelf(BuildContext context, Dictionary<uint, ISymbol> symbolMap)
        {
            foreach (var s in symbolMap.Values)
            {
                if (s is PatchedSlotPadSymbol slotThis)
                {
                    // A SlotId that maps to no slot symbol passes null to Init.
                    slotThis.Init(symbolMap.ValueOrDefault((uint)slotThis.Element.SlotId) as PatchedSlotSymbol);
                }
                else if (s is PatchedSlotSymbol slot)
                {
                    // A slot counts as inside an immutable type only when a containing type exists
                    // and is an immutable definition.
                    slot.ContainingTypeIsImmutable = context.ContainingType != null && context.ContainingType.IsImmutableDefinition;
                }
            }
        }

        /// <summary>
        /// Step 2: Resolve the sources and sinks of all links
        /// </summary>
        private void ResolveInternalsToOtherPatches(Dictionary<uint, ISymbol> symbolMap)
        {
            foreach (var s in symbolMap.Values)
            {
                if (s is PatchedLinkSymbol link)
                {
                    var sourceId = link.Element.SourceId;
                    var sinkId = link.Element.SinkId;

                    // Both ends must resolve to data hubs. Otherwise both ends are set to
                    // Dummy.PinSymbol and no connection is recorded.
                    if ((symbolMap.TryGetValue((uint)sourceId, out var source) && source is PatchedDataHubSymbol sourcePin)
                        && (symbolMap.TryGetValue((uint)sinkId, out var sink) && sink is PatchedDataHubSymbol sinkPin))
                    {
                        link.DataSource = sourcePin;
                        link.DataSink = sinkPin;
                        ConnectSymbols(link, sourcePin, sinkPin);
                    }
                    else
                    {
                        link.DataSource = Dummy.PinSymbol;
                        link.DataSink = Dummy.PinSymbol;
                    }
                }
            }
        }


        /// <summary>
        /// Step 3: Insert auto links between exposed node pins and patch pins using the same name
        /// </summary>
        private void ResolveRelatedSymbols(Dictionary<uint, ISymbol> symbolMap, ImmutableArray<ISymbol>.Builder symbolsBuilder)
        {
            // For master patches the candidate pins are all patch pins of its subpatches; for
            // other patches they are the patch's own pins.
            using (var builder = (this is MasterPatchSymbol ? symbolsBuilder.OfType<SubPatchSymbol>().SelectMany(p => p.GetBuilder().OfType<PatchedPatchPinSymbol>()) : GetBuilder().OfType<PatchedPatchPinSymbol>()).ToPooledList())
            {
                // No pins, no need to check for unconnected pins
                if (builder.Value.Count == 0)
                    return;

                foreach (var s in symbolMap.Values)
                {
                    if (s is PatchedNodeSymbol n)
                    {
                        foreach (var pin in n.GetSymbols())
                        {
                            // Only node pins that are exposed, unconnected, have an element, and
                            // are not hidden take part.
                            if (pin is PatchedNodePinSymbol np 
                                && np.Exposition != PinExpositionMode.None
                                && !np.IsConnected
                                && np.Element != null 
                                && !np.Element.IsHidden)
                            {
                                // The partner is the first patch pin with the same direction and
                                // name. Example: a node input named Value gets a link from the
                                // patch input Value, and a node output named Result links into the
                                // patch output Result.
                                var targetPin = builder.Value.FirstOrDefault(p => p.IsInput == np.IsInput && p.Name == np.Name);
                                // Inputs always auto link when a partner exists. Outputs auto link
                                // only when the node sits directly in the root patch. In all other
                                // cases the node pin is flagged AutoConnectFailed.
                                if (targetPin != null && (targetPin.IsInput || n.Parent == n.RootPatch))
                                {
                                    PatchedDataHubSymbol source = !targetPin.IsInput ? np : targetPin;
                                    PatchedDataHubSymbol sink = !targetPin.IsOutput ? np : targetPin;

                                    // The auto link gets a new mutable model link element marked
                                    // as a reference. If the patch pin later ends up outside the
                                    // interface, SetupPins flags the node pin.
                                    var linkElement = new VL.MutableModel.Link(Element, source.Element, sink.Element);
                                    linkElement.IsReference = true;
                                    var link = new PatchedLinkSymbol(this, linkElement)
                                    {
                                        IsAutoLink = true,
                                        DataSource = source,
                                        DataSink = sink,
                                    };
                                    ConnectSymbols(link, source, sink);
                                    symbolsBuilder.Add(link);
                                }
                                else
                                {
                                    np.AutoConnectFailed = true;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Records the link on both ends. The link lists are immutable arrays, so each Add produces
        /// a new array that is assigned back.
        /// </summary>
        internal static void ConnectSymbols(PatchedLinkSymbol link, PatchedDataHubSymbol source, PatchedDataHubSymbol sink)
        {
            source.FOutgoingLinks = source.FOutgoingLinks.Add(link);
            sink.FIncomingLinks = sink.FIncomingLinks.Add(link);
        }

        /// <summary>
        /// Fixes a patch's interface against its description and recurses. Master patches have
        /// their subpatches set up and ordered, with Create and CreateDefault added for
        /// non-abstract types. Other patches have their pins aligned, ordered and filtered. After
        /// that the patch's symbols and nodes are initialized, which in turn sets up region
        /// patches.
        /// </summary>
        private void SetupPatchInterface(PatchSymbol patch, VL.Model.IPatch description, bool mustAlign, BuildContext context, ImmutableArray<ISymbol>.Builder symbolsBuilder)
        {
            patch.PatchDescription = description ?? Dummy.Patch;

            var builder = patch.GetBuilder();
            var inputs = Pooled.ToArrayBuilder(builder.OfType<PatchedPatchPinSymbol>().Where(p => p.IsInput));
            var outputs = Pooled.ToArrayBuilder(builder.OfType<PatchedPatchPinSymbol>().Where(p => p.IsOutput));
            var patches = PooledUtils.OfTypeBuilder<SubPatchSymbol>(builder);

            if (patch is MasterPatchSymbol)
            {
                // Master patches have no pins on their own
                inputs.Value.Clear();
                outputs.Value.Clear();

                // Non-abstract types always have a `Create` and a `CreateDefault` operation
                if (patch is TypeMasterPatchSymbol typePatch && !context.ContainingType.IsAbstract)
                {
                    var hasCreate = false;
                    var hasCreateDefault = false;
                    foreach (var p in patches.Value)
                    {
                        if (!hasCreate && p.Name == "Create")
                            hasCreate = true;
                        if (!hasCreateDefault && p.Name == "CreateDefault")
                            hasCreateDefault = true;
                    }

                    // Added subpatches get a new mutable description and Order 0, so their order
                    // is assigned in SetupSubPatches.
                    if (!hasCreate)
                        AddSubPatch(typePatch, "Create");
                    if (!hasCreateDefault)
                        AddSubPatch(typePatch, "CreateDefault");
                }

                SetupSubPatches();
            }
            else
            {
                SetupPins();
            }

            // The pooled builders are converted and freed here, so inputs, outputs and patches
            // must not be used after this point.
            patch.Inputs = Pooled.ToImmutableAndFree(inputs);
            patch.Outputs = Pooled.ToImmutableAndFree(outputs);
            patch.Patches = Pooled.ToImmutableAndFree(patches);

            // Pins, pads, slots and nodes are initialized only after the interface is fixed. Node
            // setup recurses into region patches through SetupPatchInterface.
            InitSymbols(builder, context, symbolsBuilder);

            void AddSubPatch(TypeMasterPatchSymbol typeMasterPatch, string name)
            {
                var subPatchDescription = new VL.MutableModel.Patch(VL.Model.ElementKind.SubPatchFlag, typeMasterPatch.Element, name);
                var subPatch = new OperationSubPatchSymbol(typeMasterPatch, subPatchDescription, 0);
                patches.Value.Add(subPatch);
                builder.Add(subPatch);
            }

            // Orders the subpatches either by the description (when aligning) or by their existing
            // order. It then drops those still at Order 0 and sorts the rest by order.
            void SetupSubPatches()
            {
                var subPatches = patches.Value;
                var order = 1;

                // When aligning, each description subpatch is matched by name. A required one
                // missing from an anonymous master patch takes over the only existing subpatch
                // when both sides have exactly one; otherwise a new anonymous subpatch is created.
                // Matched subpatches are numbered 1, 2, ... in description order.
                if (mustAlign && description != null)
                {
                    foreach (var subDescription in description.SubPatches)
                    {
                        var subPatch = subPatches.FirstOrDefault(p => p.Name == (string)subDescription.Name);
                        if (subPatch == null && !subDescription.IsOptional)
                        {
                            if (patch is AnonymousMasterPatchSymbol anonymousPatch)
                            {
                                if (subPatches.Count == 1 && description.SubPatches.Count() == 1)
                                {
                                    subPatch = subPatches[0];
                                }
                                else
                                {
                                    subPatch = new AnonymousSubPatchSymbol(anonymousPatch, subDescription, context.RootPatch);
                                    subPatches.Add(subPatch);
                                    builder.Add(subPatch);
                                }
                            }
                        }

                        if (subPatch != null)
                        {
                            SetupPatchInterface(subPatch, subDescription, mustAlign, context, symbolsBuilder);
                            subPatch.Order = order++;
                        }
                    }

                    // Subpatches that no description matched are still set up, without a
                    // description.
                    foreach (var subPatch in subPatches)
                    {
                        if (subPatch.PatchDescription == null)
                            SetupPatchInterface(subPatch, null, false, context, symbolsBuilder);
                    }
                }
                else
                {
                    foreach (var subPatch in subPatches)
                    {
                        // Subpatches without an order are numbered from a counter starting at 1.
                        // Example: orders 0, 0 become 1 and 2.
                        if (subPatch.Order == 0)
                            subPatch.Order = order++;

                        var subDescription = description?.SubPatches.FirstOrDefault(d => (string)d.Name == subPatch.Name);
                        SetupPatchInterface(subPatch, subDescription, false, context, symbolsBuilder);
                    }
                }

                subPatches.RemoveAll(p => p.Order == 0);
                subPatches.Sort((p1, p2) => p1.Order.CompareTo(p2.Order));
            }

            // With a description, pins are first aligned to its template pins, whose orders start
            // at int.MinValue and so sort before all others. Remaining user-connected pins are
            // ordered by the X position of their link partners when SortPinsByX is set, and by
            // their index otherwise. Pins still without an order drop out of the interface.
            void SetupPins()
            {
                if (description != null)
                {
                    AlignPins(description.AlignPinsByIndex, description.Inputs, inputs.Value);
                    AlignPins(description.AlignPinsByIndex, description.Outputs, outputs.Value);
                }

                if (description == null || description.SupportsPins)
                {
                    var sortPinsByX = patch.Element.SortPinsByX;

                    var inputIndex = 0;
                    foreach (var pin in inputs.Value)
                    {
                        pin.OriginalIndex = inputIndex++;
                        if (!pin.Order.HasValue && pin.IsUserConnected)
                        {
                            // Example: an input linked to node pins at X 120 and 40 gets Order 40.
                            // With no outgoing links, Min over nullable ints returns null and the
                            // original index is used instead.
                            if (sortPinsByX)
                                pin.Order = pin.OutgoingLinks.Min(l => GetPinPosition(l.DataSink)) ?? pin.OriginalIndex;
                            else
                                pin.Order = pin.OriginalIndex;
                        }
                    }

                    var outputIndex = 0;
                    foreach (var pin in outputs.Value)
                    {
                        pin.OriginalIndex = outputIndex++;
                        if (!pin.Order.HasValue && pin.IsUserConnected)
                        {
                            if (sortPinsByX)
                                pin.Order = pin.IncomingLinks.Min(l => GetPinPosition(l.DataSource)) ?? pin.OriginalIndex;
                            else
                                pin.Order = pin.OriginalIndex;
                        }
                    }
                }

                // Auto links to pins which didn't make it into the interface failed
                foreach (var link in builder.OfType<PatchedLinkSymbol>())
                {
                    if (!link.IsAutoLink)
                        continue;

                    // A patch pin left without an order means the auto link leads outside the
                    // interface, so the node pin at the other end is flagged.
                    if (link.DataSource is PatchedPatchPinSymbol source && !source.Order.HasValue)
                    {
                        if (link.DataSink is PatchedNodePinSymbol nodeSink)
                            nodeSink.AutoConnectFailed = true;
                        continue;
                    }

                    if (link.DataSink is PatchedPatchPinSymbol sink && !sink.Order.HasValue)
                    {
                        if (link.DataSource is PatchedNodePinSymbol nodeSource)
                            nodeSource.AutoConnectFailed = true;
                    }
                }

                // Only pins with an order stay in the interface. Equal orders are separated by the
                // original index.
                inputs.Value.RemoveAll(p => !p.Order.HasValue);
                outputs.Value.RemoveAll(p => !p.Order.HasValue);

                inputs.Value.Sort(ComparePins);
                outputs.Value.Sort(ComparePins);
            }

            // Matches each template pin to a user pin, by index among visible templates or by
            // name, and creates a pin when none matches. In index mode, a template that is not
            // visible always gets a new pin. Matched pins get the template as description and
            // consecutive orders from int.MinValue. Example: three templates get int.MinValue,
            // int.MinValue+1 and int.MinValue+2.
            void AlignPins(bool alignByIndex, ImmutableArray<VL.Model.IPin> templatePins, ImmutableArray<PatchedPatchPinSymbol>.Builder userPins)
            {
                var order = int.MinValue;
                var index = 0;
                foreach (var pinTemplate in templatePins)
                {
                    PatchedPatchPinSymbol pin = null;
                    if (alignByIndex)
                    {
                        if (pinTemplate.Visibility == VL.Model.PinVisibility.Visible)
                            pin = userPins.ElementAtOrDefault(index++);
                    }
                    else
                    {
                        pin = userPins.FirstOrDefault(p => p.Name == pinTemplate.Name);
                    }

                    if (pin == null)
                    {
                        pin = new PatchedUnconstraintedPatchPinSymbol(patch, pinTemplate, pinTemplate.IsStatePin, context.RootPatch);
                        builder.Add(pin);
                        if (pin.IsInput)
                            inputs.Value.Add(pin);
                        else
                            outputs.Value.Add(pin);
                    }

                    pin.FPinDescription = pinTemplate;
                    pin.Order = order++;
                }
            }
        }

        /// <summary>
        /// Sort key for pin order: a control point's X, or the owning node's X plus the pin index,
        /// and 0 for anything else. Example: the pin at index 2 of a node at X 100 gives 102.
        /// </summary>
        internal static int? GetPinPosition(IDataHubSymbol hub)
        {
            if (hub.Element is VL.Model.IControlPoint controlPoint)
                return controlPoint.Position.X;

            if (hub is PatchedNodePinSymbol pin)
                return pin.Parent.Element.Position.X + pin.Index;

            return 0;
        }

        /// <summary>
        /// Compares by Order, then by OriginalIndex. Both pins must have an Order, because Value
        /// throws when it is missing.
        /// </summary>
        internal static int ComparePins(PatchedPatchPinSymbol p1, PatchedPatchPinSymbol p2)
        {
            var result = p1.Order.Value.CompareTo(p2.Order.Value);
            if (result != 0)
                return result;

            return p1.OriginalIndex.CompareTo(p2.OriginalIndex);
        }

        /// <summary>
        /// Gives every patch pin, control point, pad and slot a type, either its specialized
        /// annotation or a fresh free type parameter. It then collects each slot's accessor pads
        /// and initializes the nodes. The accessor pad builders must exist before pads are typed,
        /// and they are frozen before the nodes are initialized.
        /// </summary>
        private void InitSymbols(ImmutableArray<ISymbol>.Builder localSymbols, BuildContext context, ImmutableArray<ISymbol>.Builder symbolsBuilder)
        {
            var symbols = localSymbols.AsSpan();

            foreach (var s in symbols)
            {
                if (s is PatchedSlotSymbol slot)
                    slot.FAccessorPadsBuilder = Pooled.GetArrayBuilder<IPadSymbol>();
            }

            // Annotated types or free type parameters
            foreach (var s in symbols)
            {
                if (s is PatchedPatchPinSymbol pin)
                {
                    // Example: an unannotated pin named Input gets the free parameter TInput.
                    // GatherConstraints later renames free parameters to T0, T1, ...
                    pin.Type = pin.AnnotatedType?.SpecializeAndInstantiateIfNeccessary(pin, null, true)
                        ?? CreateFreeTypeParameter(pin, "T" + pin.Name);
                }
                else if (s is PatchedPatchControlPointSymbol cp)
                {
                    cp.Type = CreateFreeTypeParameter(cp, "T" + cp.Name);
                }
                else if (s is PatchedPadSymbol pad)
                {
                    pad.Type = pad.AnnotatedType?.SpecializeAndInstantiateIfNeccessary(pad, null, true)
                        ?? CreateFreeTypeParameter(pad, "T" + pad.Name);

                    // Only pads whose slot is a patched slot symbol are recorded as accessors.
                    if (pad.Slot is PatchedSlotSymbol padSlot)
                        padSlot.FAccessorPadsBuilder.Value.Add(pad);
                }
                else if (s is PatchedSlotSymbol slot)
                {
                    slot.Type = slot.AnnotatedType?.SpecializeAndInstantiateIfNeccessary(slot, null, true)
                        ?? CreateFreeTypeParameter(slot, "T" + slot.Name);
                }
            }

            foreach (var s in symbols)
            {
                if (s is PatchedSlotSymbol slot)
                {
                    // Freezes the builder into AccessorPads and clears the field.
                    // GetUpdatedElement relies on AccessorPads to drop unused slots.
                    slot.AccessorPads = Pooled.ToImmutableAndFree(slot.FAccessorPadsBuilder);
                    slot.FAccessorPadsBuilder = default;
                }
            }

            foreach (var s in symbols)
            {
                if (s is PatchedNodeSymbol node)
                    InitNode(node, context, symbolsBuilder);
            }
        }

        /// <summary>
        /// Specializes the node's definition and picks the applied liftings. It sets up region
        /// patches and control points, then builds the input and output pin lists from the
        /// definition as filtered by the liftings and the region. Finally it finds the links
        /// entering the node and creates fragments for process definitions.
        /// </summary>
        private void InitNode(PatchedNodeSymbol node, BuildContext context, ImmutableArray<ISymbol>.Builder symbolsBuilder)
        {
            node.ContainingDefinition = context.Definition;

            var nodeDefinition = node.RawNodeDefinition;
            // Parameterized definitions are specialized for this node; other definitions are used
            // unchanged. Liftings and the region below still read the raw definition.
            var definition = node.NodeDefinition = NodeDefinitionExtensions.IsParameterized(nodeDefinition)
                ? NodeDefinitionExtensions.SpecializeAndInstantiateIfNecessary(nodeDefinition, node, null, true)
                : nodeDefinition;

            var region = nodeDefinition.Region;
            // Only liftings that report themselves applied to this node element are kept.
            var liftings = node.AppliedLiftings = Liftings.GetAvailableLiftings(nodeDefinition)
                .Where(l => l.IsApplied(nodeDefinition, node.Element))
                .ToImmutableArray();

            // Border control point support comes from the region, or else from the first applied
            // lifting that reports a nonzero kind.
            if (region != null)
            {
                node.SupportedBorderControlPoints = region.SupportedBorderControlPoints;
            }
            else
            {
                foreach (var lifting in liftings)
                {
                    var kind = lifting.GetSupportedBorderControlPoints(nodeDefinition, context.PlatformTypes);
                    if (kind != 0)
                    {
                        node.SupportedBorderControlPoints = kind;
                        break;
                    }
                }
            }

            SetupPatches();
            // Control points must exist before the lifting loop below, which moves them into the
            // Update fragment for custom regions.
            SetupControlPoints();

            var inputs = definition.Inputs;
            var outputs = definition.Outputs;
            var (inputMap, outputMap) = node.GetPinMaps();
            // Liftings run in reverse order, and each one narrows the pin lists and name maps left
            // by the previous one.
            foreach (var lifting in liftings.Reverse())
            {
                lifting.FilterPins(context.PlatformTypes, nodeDefinition, inputMap.Value, outputMap.Value, ref inputs, ref outputs);

                // Control points of custom regions belong to the update fragment
                if (lifting is CustomRegionLifting || lifting is CustomRegionLifting2)
                {
                    foreach (var controlPoint in node.ControlPoints)
                        controlPoint.FragmentId = "Update";
                }
            }

            // The region's own filter runs last, after all liftings.
            region?.FilterPins(node, ref inputs, ref outputs);

            var builder = node.GetBuilder();
            ApplyPins(inputMap.Value, inputs, true);
            ApplyPins(outputMap.Value, outputs, false);

            inputMap.Free();
            outputMap.Free();

            CollectIngoingLinks();
            CreateFragments();

            // Turns pin definitions into node pins. A pin group definition claims every user pin
            // of that group, with consecutive group indices and the group's element type. Any
            // other definition takes the user pin of the same name or creates one, except optional
            // apply pins the user has not placed, which are left out.
            void ApplyPins(Dictionary<string, PatchedNodePinSymbol> userPins, ImmutableArray<IPinDefinitionSymbol> pinDefs, bool isInputs)
            {
                var pins = Pooled.GetArrayBuilder<PatchedNodePinSymbol>();
                var inputIndex = 0;
                var outputIndex = 0;
                foreach (var pinDef in pinDefs)
                {
                    // Indices are counted separately for inputs and outputs and are only used for
                    // newly created pins.
                    var index = pinDef.IsInput ? inputIndex++ : outputIndex++;
                    var fragmentId = pinDef.FragmentId;
                    var pinType = pinDef.Type as IConcreteTypeSymbol;

                    if (pinDef.PinGroupKind == VL.Model.PinGroupKind.Dictionary)
                    {
                        var groupIndex = 0;
                        // Dictionary groups take their element type from the second type argument
                        // and collection groups from the first. A missing argument yields
                        // Dummy.TypeSymbol. Example: a group typed Dictionary<String, Int32> gives
                        // Int32.
                        var elementType = (pinType != null ? pinType.Arguments.ElementAtOrDefault(1) : null) ?? Dummy.TypeSymbol;
                        foreach (var pin in userPins.Values.Where(p => p.Element.PinGroupName == pinDef.Name))
                        {
                            pin.PinGroupIndex = groupIndex++;
                            pin.Definition = pinDef;
                            // An annotated pin keeps its annotation instead of the group's element
                            // type.
                            pin.Type = pin.AnnotatedType?.SpecializeAndInstantiateIfNeccessary(pin, null, true) ?? elementType;
                            pin.FragmentId = fragmentId;
                            pins.Value.Add(pin);
                        }
                    }
                    else if (pinDef.PinGroupKind == VL.Model.PinGroupKind.Collection)
                    {
                        var groupIndex = 0;
                        var elementType = (pinType != null ? pinType.Arguments.ElementAtOrDefault(0) : null) ?? Dummy.TypeSymbol;
                        foreach (var pin in userPins.Values.Where(p => PatchAndDataflowHelpers.GetPinGroupName(p.Element) == pinDef.Name))
                        {
                            pin.PinGroupIndex = groupIndex++;
                            pin.Definition = pinDef;
                            pin.Type = pin.AnnotatedType?.SpecializeAndInstantiateIfNeccessary(pin, null, true) ?? elementType;
                            pin.FragmentId = fragmentId;
                            pins.Value.Add(pin);
                        }
                    }
                    else if (!PatchAndDataflowHelpers.IsApplyPin(pinDef) || pinDef.Visibility != VL.Model.PinVisibility.Optional || userPins.ContainsKey(pinDef.Name))
                    {
                        if (!userPins.TryGetValue(pinDef.Name, out var pin))
                        {
                            var kind = isInputs ? ElementKind.InputPinFlag : ElementKind.OutputPinFlag;
                            // Created pins are optional unless the definition is visible.
                            var pinElement = VL.Model.Internal.Pin.Create(name: pinDef.Name, pinKind: kind, visibility: pinDef.Visibility != VL.Model.PinVisibility.Visible ? VL.Model.PinVisibility.Optional : VL.Model.PinVisibility.Visible);
                            pin = new PatchedNodePinSymbol(node.Parent, node, pinElement, index);
                            builder.Add(pin);
                        }

                        // Existing and created pins both take the definition's type, which
                        // replaces any earlier type.
                        pin.Definition = pinDef;
                        pin.Type = pinDef.Type;
                        pin.FragmentId = fragmentId;
                        pins.Value.Add(pin);
                    }
                }

                if (isInputs)
                    node.Inputs = Pooled.ToImmutableAndFree(pins);
                else
                    node.Outputs = Pooled.ToImmutableAndFree(pins);
            }

            // Types each border control point, with the inner type from its annotation or TInner
            // and the outer type always a fresh TOuter. It decides synchronicity by region caching
            // or by custom region rules, and orders the control points left to right by X.
            void SetupControlPoints()
            {
                using var controlPoints = Pooled.GetArrayBuilder<PatchedBorderControlPointSymbol>();
                var isCustomRegion = liftings.Any(l => l is CustomRegionLifting);
                var isCustomRegion2 = liftings.Any(l => l is CustomRegionLifting2);

                foreach (var s in node.GetSymbols())
                {
                    if (s is PatchedBorderControlPointSymbol cp)
                    {
                        cp.InnerType = cp.AnnotatedType?.SpecializeAndInstantiateIfNeccessary(cp, null, true)
                            ?? CreateFreeTypeParameter(cp, "TInner");
                        cp.OuterType = CreateFreeTypeParameter(cp, "TOuter");

                        // With a region, a control point is synchronous unless the region caches
                        // it. For the first custom region kind, top-aligned control points are
                        // synchronous; the second kind also counts splicers and accumulators.
                        // Otherwise the flag is left unchanged.
                        if (region != null)
                            cp.SetIsSynchronous(!region.IsCached(cp));
                        else if (isCustomRegion)
                            cp.SetIsSynchronous(cp.Alignment == VL.Model.Alignment.Top);
                        else if (isCustomRegion2)
                            cp.SetIsSynchronous(cp.Alignment == VL.Model.Alignment.Top || cp.IsSplicer || cp.IsAccumulator);

                        controlPoints.Value.Add(cp);
                    }
                }

                node.ControlPoints = controlPoints.Value
                    .OrderBy(c => (c.Element as VL.Model.Internal.ControlPoint).Bounds.Position.X)
                    .ToImmutableArray();
            }

            // Matches the node's patch symbols to descriptions from the region or the liftings by
            // name. A required description without a match either takes over the only existing
            // patch, renaming it, or causes a new anonymous master or indy patch to be created.
            // Patches no description matched are set up without one and are left out of
            // node.Patches. A node with no patch symbols skips all of this and gets an empty list.
            void SetupPatches()
            {
                var nodeBuilder = node.GetBuilder();
                var existingPatches = PooledUtils.OfTypeBuilder<PatchSymbol>(nodeBuilder);
                var patches = existingPatches.Value;
                if (patches.Any())
                {
                    IEnumerable<VL.Model.IPatch> descriptions;
                    if (region != null)
                        descriptions = region.GetPatchDescriptions(node.Element);
                    else
                        descriptions = liftings.SelectMany(l => l.GetPatchDescriptions(nodeDefinition, node.Element));

                    var patchesBuilder = Pooled.GetArrayBuilder<PatchSymbol>();
                    foreach (var description in descriptions)
                    {
                        var patch = patches.FirstOrDefault(p => p.Name == (string)description.Name);
                        if (patch == null && !description.IsOptional)
                        {
                            if (patches.Count == 1 && descriptions.Count() == 1)
                            {
                                // Example: one description named Update and one unnamed user
                                // patch; the user patch is renamed to Update and used.
                                patch = patches[0];
                                patch.FName = description.Name;
                            }
                            else if (description.Kind.HasFlagFast(VL.Model.ElementKind.MasterPatchFlag))
                            {
                                patch = new AnonymousMasterPatchSymbol(node, description, context.RootPatch);
                                nodeBuilder.Add(patch);
                            }
                            else
                            {
                                patch = new AnonymousIndyPatchymbol(node, description, context.RootPatch);
                                nodeBuilder.Add(patch);
                            }
                        }

                        // Optional descriptions with no matching patch are skipped.
                        if (patch == null)
                            continue;

                        patchesBuilder.Value.Add(patch);
                        SetupPatchInterface(patch, description, true, context, symbolsBuilder);
                    }

                    node.Patches = Pooled.ToImmutableAndFree(patchesBuilder);

                    foreach (var patch in patches)
                    {
                        if (patch.PatchDescription == null)
                            SetupPatchInterface(patch, null, false, context, symbolsBuilder);
                    }
                }
                else
                {
                    node.Patches = Pooled.ToImmutableAndFree(existingPatches);
                }
            }

            // Among all symbols of the build, a link whose sink lies inside the node and whose
            // source lies outside it becomes one of the node's ingoing links.
            void CollectIngoingLinks()
            {
                var containingDefinition = context.Definition;
                var links = Pooled.GetArrayBuilder<ILinkSymbol>();
                foreach (var s in symbolsBuilder.AsSpan())
                {
                    if (s is PatchedLinkSymbol link
                        && PatchAndDataflowHelpers.IsAncestorOf(node, link.DataSink, containingDefinition)
                        && !PatchAndDataflowHelpers.IsAncestorOf(node, link.DataSource, containingDefinition))
                    {
                        links.Value.Add(link);
                    }
                }

                node.IngoingLinks = Pooled.ToImmutableAndFree(links);
            }

            // Creates one fragment per operation of a process definition, marked as default when
            // the operation is the default fragment. Non-process nodes get empty lists.
            void CreateFragments()
            {
                var fragments = Pooled.GetArrayBuilder<FragmentSymbol>();
                var outputFragments = Pooled.GetArrayBuilder<FragmentSymbol>();
                if (node.NodeDefinition is IProcessDefinitionSymbol process)
                {
                    foreach (var operation in process.Operations)
                    {
                        var fragment = new FragmentSymbol(node, (string)((ICategorizableSymbol)operation).Name, operation.IsDefaultFragment)
                        {
                            Operation = operation
                        };
                        fragments.Value.Add(fragment);

                        // Fragments whose operation has at least one non-state output are also
                        // listed in OutputFragments.
                        if (operation.Outputs.Count(p => !p.IsState) > 0)
                            outputFragments.Value.Add(fragment);
                    }
                }

                node.Fragments = Pooled.ToImmutableAndFree(fragments);
                node.OutputFragments = Pooled.ToImmutableAndFree(outputFragments);
            }
        }

        /// <summary>
        /// Subpatches of nested structures are flooded first, then this patch takes its full set,
        /// including fragments and unassigned symbols.
        /// </summary>
        private void FloodSymbols(PatchSymbol patch, BuildContext context)
        {
            FloodSubPatches(patch.GetSymbols(), context);

            using (var alreadyFlooded = Pooled.GetHashSet<ISymbol>())
            {
                patch.FloodedSymbols = patch.GetFloodedSymbols(context, alreadyFlooded.Value, true, true);
            }
        }

        /// <summary>
        /// Recurses depth-first, then distributes one level's symbols onto its patches in three
        /// rounds of widening scope. After every call the result is added to alreadyFlooded, which
        /// is passed to all later calls. Create is visited first and CreateDefault second, so they
        /// claim shared symbols before the other patches.
        /// </summary>
        private void FloodSubPatches(ReadOnlySpan<ISymbol> localSymbols, BuildContext context)
        {
            // Nested structures first
            foreach (var s in localSymbols)
            {
                if (s is PatchedBodyCompoundSymbol compound)
                    FloodSubPatches(compound.GetSymbols(), context);
            }

            using var patches = Pooled.GetList<PatchSymbol>();
            foreach (var s in localSymbols)
            {
                if (s is PatchSymbol p)
                    patches.Value.Add(p);
            }

            // Nodes the user placed into a patch
            foreach (var s in localSymbols)
            {
                if (s is PatchedNodeSymbol node)
                {
                    // A node listed in several patches' participating elements ends up assigned to
                    // the last of them.
                    foreach (var p in patches.Value)
                    {
                        var participatingElements = p.Element?.ParticipatingElements;
                        if (participatingElements != null && participatingElements.Contains(node.Identity))
                            node.UserAssignedTo = p;
                    }
                }
            }

            using var alreadyFlooded = Pooled.GetHashSet<ISymbol>();
            // OrderBy is stable. Example: Update, CreateDefault, Create are visited as Create,
            // CreateDefault, Update.
            using var orderedPatches = patches.Value.OrderBy(p => p.Name == "Create" ? 0 : p.Name == "CreateDefault" ? 1 : 2).ToPooledList();

            // Without fragments and unassigned symbols
            foreach (var p in orderedPatches.Value)
            {
                p.FloodedSymbols = p.GetFloodedSymbols(context, alreadyFlooded.Value, false, false);
                alreadyFlooded.Value.UnionWith(p.FloodedSymbols);
            }

            // With fragments
            foreach (var p in orderedPatches.Value)
            {
                p.FloodedSymbols.UnionWith(p.GetFloodedSymbols(context, alreadyFlooded.Value, true, false));
                alreadyFlooded.Value.UnionWith(p.FloodedSymbols);
            }

            // With fragments and unassigned symbols
            foreach (var p in orderedPatches.Value)
            {
                p.FloodedSymbols.UnionWith(p.GetFloodedSymbols(context, alreadyFlooded.Value, true, true));
                alreadyFlooded.Value.UnionWith(p.FloodedSymbols);
            }
        }

        /// <summary>
        /// Collects type constraints from annotations, pin groups, pads and their slots, links,
        /// liftings, node definitions, implemented interface pins and the RegisterServices factory
        /// input, along with every type parameter involved. It then renames and resets those
        /// parameters and runs unification. When constraints fail, parameters whose result breaks
        /// their own original constraints are traced through the constraint graph. The constraints
        /// reaching them are dropped, and unification runs again with those constraints only
        /// injected.
        /// </summary>
        private TypeUnification GatherConstraints(BuildContext context, ImmutableArray<ISymbol>.Builder symbolsBuilder)
        {
            var constraints = new List<TypeConstraint>();
            var typeParameters = new HashSet<ITypeParameterSymbol>();

            void AddTypeVars(ITypeSymbol type)
            {
                type.GetAllTypeVars(true, typeParameters, null);
            }

            void AddAnnotationConstraint(ITypeSymbol otherType, ITypeSymbol annotatedType, ISymbol symbol)
            {
                // Dummy annotations add no constraint.
                if (DummyExtensions.IsNotDummy(annotatedType))
                {
                    UnificationHelpers.AddDistinctConstraint(constraints, otherType, annotatedType, TypeConstraintRelation.Equal, symbol, ConstraintReason.UserAnnotation);
                    AddTypeVars(annotatedType);
                }
            }

            void CollectConstraints(ReadOnlySpan<ISymbol> localSymbols)
            {
                foreach (var s in localSymbols)
                {
                    if (s is PatchSymbol patch)
                    {
                        CollectConstraints(patch.GetSymbols());
                    }
                    else if (s is PatchedNodeSymbol node)
                    {
                        CollectNodeConstraints(node);
                    }
                    else if (s is PatchedNodePinSymbol pin)
                    {
                        var annotatedType = pin.AnnotatedType;
                        if (DummyExtensions.IsNotDummy(annotatedType))
                        {
                            // Pin group pins, and pins holding a value, are tied to their
                            // annotation by an equality constraint.
                            if (pin.IsPinGroupPin)
                            {
                                UnificationHelpers.AddDistinctConstraint(constraints, annotatedType, pin.Type, TypeConstraintRelation.Equal, pin, ConstraintReason.UserAnnotation);
                                AddTypeVars(annotatedType);
                            }

                            if (pin.Element.Value != null)
                            {
                                UnificationHelpers.AddDistinctConstraint(constraints, annotatedType, pin.Type, TypeConstraintRelation.Equal, pin, ConstraintReason.UserAnnotation);
                                AddTypeVars(annotatedType);
                            }
                        }

                        // A pin group pin is constrained against the group's element type when the
                        // two differ. The pin type comes first when the element type is closed or
                        // the pin is an input; otherwise the element type comes first.
                        if (pin.IsPinGroupPin)
                        {
                            var elementType = SymbolExtensions.GetElementTypeFromPinGroup(pin.Definition);
                            if (elementType != null && !object.Equals(elementType, pin.Type))
                            {
                                if (elementType.IsClosed() || pin.IsInput)
                                    UnificationHelpers.AddDistinctConstraint(constraints, pin.Type, elementType, TypeConstraintRelation.Subtype, pin, ConstraintReason.PinGroup);
                                else
                                    UnificationHelpers.AddDistinctConstraint(constraints, elementType, pin.Type, TypeConstraintRelation.Subtype, pin, ConstraintReason.PinGroup);
                            }
                        }
                    }
                    else if (s is PatchedBorderControlPointSymbol cp)
                    {
                        AddTypeVars(cp.InnerType);
                        AddTypeVars(cp.OuterType);
                        AddAnnotationConstraint(cp.InnerType, cp.AnnotatedType, cp);
                    }
                    else if (s is PatchedDataHubSymbol hub)
                    {
                        var sourceType = hub.SourceType;
                        AddTypeVars(sourceType);
                        AddAnnotationConstraint(sourceType, hub.AnnotatedType, hub);

                        if (hub is PatchedPadSymbol pad && pad.Slot != null)
                            UnificationHelpers.AddDistinctConstraint(constraints, pad.Slot.Type, pad.Type, TypeConstraintRelation.Equal, pad, ConstraintReason.PadRefersToSlot);
                    }
                    else if (s is PatchedSlotSymbol slot)
                    {
                        var slotType = slot.Type;
                        AddTypeVars(slotType);
                        AddAnnotationConstraint(slotType, slot.AnnotatedType, slot);
                    }
                    else if (s is PatchedLinkSymbol link)
                    {
                        var linkConstraint = link.GetTypeConstraint();
                        if (linkConstraint != null)
                            UnificationHelpers.AddDistinctConstraint(constraints, linkConstraint);
                    }
                }
            }

            void CollectNodeConstraints(PatchedNodeSymbol node)
            {
                var symbols = node.GetSymbols();
                var definition = node.NodeDefinition;

                // Invisible pins follow their only constraint
                foreach (var pin in node.Pins.Where(p => !p.IsVisible))
                {
                    // An equality is only added when exactly one constraint exists on the pin's
                    // type parameter.
                    if (pin.Type is ITypeParameterSymbol tp && tp.TypeConstraints.One())
                        UnificationHelpers.AddDistinctConstraint(constraints, tp, tp.TypeConstraints[0].SinkType, TypeConstraintRelation.Equal, tp, ConstraintReason.InvisiblePin);
                }

                if (definition.IsBoundToType)
                    AddTypeVars(definition.ContainingType);

                foreach (var typeArgument in definition.TypeArguments)
                    AddTypeVars(typeArgument);

                foreach (var lifting in node.AppliedLiftings)
                {
                    foreach (var constraint in lifting.GetConstraints(context, node))
                        UnificationHelpers.AddDistinctConstraint(constraints, constraint);
                }

                if (node.RawNodeDefinition is IHasConstraints hasConstraints)
                {
                    foreach (var constraint in hasConstraints.GetConstraints(context, node))
                        UnificationHelpers.AddDistinctConstraint(constraints, constraint);
                }

                CollectConstraints(symbols);
            }

            // Type variables of a type patch's supertype annotations join the set, with the
            // containing type passed as the type to avoid.
            if (this is TypeMasterPatchSymbol typePatch)
            {
                foreach (var annotation in typePatch.SuperTypeAnnotations)
                    annotation.ResolvedType.GetAllTypeVars(true, typeParameters, context.ContainingType);
            }

            // Operations have to match the types of the implemented interface
            foreach (var subPatch in symbolsBuilder.OfType<SubPatchSymbol>())
            {
                foreach (var pin in subPatch.Pins)
                {
                    var fixedType = (pin.PinDescription.TypeAnnotation as VL.Model.TypeReference)?.FixedDefinition;
                    if (fixedType != null)
                    {
                        fixedType.GetAllTypeVars(true, typeParameters, null);
                        UnificationHelpers.AddDistinctConstraint(constraints, pin.Type, fixedType, TypeConstraintRelation.Equal, pin, ConstraintReason.InterfaceImplementation);
                    }
                }
            }

            // The first input of a RegisterServices region operation is constrained to the
            // platform's IVLFactory type.
            if (context.Definition is RegionOperationDefinitionSymbol regionOperation && regionOperation.Name == "RegisterServices")
            {
                var factoryPin = Inputs.ElementAtOrDefault(0);
                if (factoryPin != null)
                    UnificationHelpers.AddDistinctConstraint(constraints, factoryPin.Type, context.PlatformTypes.IVLFactory, TypeConstraintRelation.Equal, factoryPin, ConstraintReason.RegisterServicesInput);
            }

            CollectConstraints(symbolsBuilder.AsSpan());

            // Clones of each type parameter's constraints from before the reset; they are used
            // later to check whether the unified result still fits.
            var uttermostImportantConstraints = new Dictionary<ITypeParameterSymbol, ImmutableArray<TypeConstraint>>();
            var typeParameterIndex = 0;
            foreach (var tp in typeParameters)
            {
                // Explicit type parameters keep their constraints and names.
                if (context.ExplicitTypeParameters.Contains(tp))
                    continue;

                foreach (var constraint in tp.TypeConstraints)
                    UnificationHelpers.AddDistinctConstraint(constraints, constraint);

                if (tp.TypeConstraints.Any())
                    uttermostImportantConstraints[tp] = tp.TypeConstraints.Select(c => c.Clone()).ToImmutableArray();

                if (tp is TypeParameterSymbol tps)
                {
                    tps.TypeConstraints = tps.TypeConstraints.Clear();
                    // Free parameters are renamed T0, T1, ... in set order, except TState.
                    // SaveSetup records their state so that RestoreSetup can reset them before the
                    // second unification.
                    if (tps.Name != "TState" && !context.ExplicitTypeParameters.Contains(tps))
                        tps.Name = $"T{typeParameterIndex++}";
                    tps.SaveSetup();
                }
            }

            FUnification = new TypeUnification(constraints, false, Element.IsGeneric, typeParameters, false, false, context.ExplicitTypeParameters, context.Resolver.Scope);
            if (FUnification.InvalidConstraints.Any())
            {
                // Find the type parameters whose unified type breaks their own constraints and drop the constraints leading there
                var validConstraints = Pooled.GetList<TypeConstraint>();
                var invalidConstraints = Pooled.GetHashSet<TypeConstraint>();
                var toBeCheckedOrigTPs = Pooled.GetHashSet<ITypeParameterSymbol>();
                var goodTPs = Pooled.GetHashSet<ITypeParameterSymbol>();
                var faultyTPs = Pooled.GetHashSet<ITypeParameterSymbol>();
                var mappings = Pooled.GetDictionary<ITypeSymbol, ITypeSymbol>();
                var assumptionsStill = Pooled.GetList<TypeConstraint>();
                var pooledGraph = PooledUtils.GetGraph<ITypeSymbol, ITypeSymbol>();
                var graph = pooledGraph.Value;

                // Walks edges from a faulty vertex, upstream or downstream. It marks each edge's
                // constraint invalid and each reached type parameter faulty, and goes on past
                // every constraint that is not fixable. It stops at fixable constraints and when
                // it returns to the start vertex.
                void CollectInvalidConstraints(Vertex<ITypeSymbol> start, Vertex<ITypeSymbol> vertex, bool upstream)
                {
                    if (vertex.Value is ITypeParameterSymbol vertexTP)
                        faultyTPs.Value.Add(vertexTP);

                    foreach (var edge in upstream ? vertex.Incoming : vertex.Outgoing)
                    {
                        var constraint = edge.Tag as TypeConstraint;
                        invalidConstraints.Value.Add(constraint);

                        if (!constraint.Reason.HasFlag(ConstraintReason.Fixable))
                        {
                            var next = upstream ? edge.From : edge.To;
                            if (next != start)
                                CollectInvalidConstraints(start, next, upstream);
                        }
                    }
                }

                // A parameter fails only when it resolves to a concrete type that cannot match the
                // concrete sink type of one of its original constraints. Unresolved parameters and
                // those without recorded constraints pass.
                bool IsConsistent(ITypeParameterSymbol typeParameter)
                {
                    if (uttermostImportantConstraints.TryGetValue(typeParameter, out var typeParameterConstraints))
                    {
                        if (!(TypeExtensions.CreateCloneBySubstitution(typeParameter, mappings.Value) is IConcreteTypeSymbol resolvedType))
                            return true;

                        foreach (var constraint in typeParameterConstraints)
                        {
                            if (TypeExtensions.CreateCloneBySubstitution(constraint.SinkType, mappings.Value) is IConcreteTypeSymbol sinkType
                                && !UnificationHelpers.CouldMatchSuperType(resolvedType, sinkType, assumptionsStill.Value, EnumerableExtensions.YieldReturn(constraint)))
                            {
                                return false;
                            }
                        }
                    }

                    return true;
                }

                // Each call removes the parameter from the pending set. Parameters without a
                // mapping count as good.
                void CheckTypeParameter(ITypeParameterSymbol typeParameter)
                {
                    toBeCheckedOrigTPs.Value.Remove(typeParameter);
                    if (mappings.Value.ContainsKey(typeParameter))
                    {
                        if (IsConsistent(typeParameter))
                            goodTPs.Value.Add(typeParameter);
                        else
                            faultyTPs.Value.Add(typeParameter);
                    }
                    else
                    {
                        goodTPs.Value.Add(typeParameter);
                    }
                }

                try
                {
                    // TryAdd keeps the first mapping when several target the same type.
                    foreach (var mapping in FUnification.Mappings)
                        mappings.Value.TryAdd(mapping.SubstFrom, mapping.SubstTo);

                    toBeCheckedOrigTPs.Value.UnionWith(uttermostImportantConstraints.Keys);
                    // Every check removes one pending parameter, so the loop runs once per
                    // parameter.
                    while (toBeCheckedOrigTPs.Value.Count > 0)
                        CheckTypeParameter(toBeCheckedOrigTPs.Value.First());

                    if (faultyTPs.Value.Any())
                    {
                        TypeUnification.RebuildCompressedConstraintGraph(constraints, graph);
                        foreach (var faultyTP in faultyTPs.Value.ToArray())
                        {
                            var faultyVertex = graph.VertexMap[faultyTP];
                            CollectInvalidConstraints(faultyVertex, faultyVertex, true);
                            CollectInvalidConstraints(faultyVertex, faultyVertex, false);
                        }

                        // Valid constraints are all the collected constraints that were not marked
                        // invalid.
                        validConstraints.Value.AddRange(constraints.Except(invalidConstraints.Value));

                        // Type parameters in the graph are reset to the setup saved before the
                        // first run.
                        foreach (var vertex in graph.Vertices)
                        {
                            if (vertex.Value is TypeParameterSymbol vertexTP)
                                vertexTP.RestoreSetup();
                        }

                        // Unify again without the invalid constraints
                        FUnification = new TypeUnification(validConstraints.Value, false, Element.IsGeneric, typeParameters, false, false, context.ExplicitTypeParameters, context.Resolver.Scope);
                        FUnification.SafeTypeMap();
                        FUnification.SkipFinalStep = false;
                        FUnification.GetRidOfSimpleConstraints = false;
                        FUnification.InjectConstraints(invalidConstraints.Value);
                        FUnification.DoUnify();
                    }
                }
                finally
                {
                    // All pooled helpers are returned even when a step throws.
                    validConstraints.Free();
                    invalidConstraints.Free();
                    toBeCheckedOrigTPs.Free();
                    goodTPs.Free();
                    faultyTPs.Free();
                    mappings.Free();
                    assumptionsStill.Free();
                    pooledGraph.Free();
                }
            }

            FUnification.NormalizeTypeParameters();
            FUnification.AddMessagesOnToBeRemovedSymbols();

            InvalidConstraints = FUnification.InvalidConstraints.ToImmutableArray();
            // Each failing constraint is attached to the symbols it marks for removal, so that
            // those symbols carry it in InvalidTypeConstraints.
            foreach (var constraint in InvalidConstraints)
            {
                foreach (var symbol in constraint.ToBeRemovedSymbols.OfType<PatchedSymbol>())
                    symbol.InvalidTypeConstraints = symbol.InvalidTypeConstraints.Add(constraint);
            }

            FUnification.UseSafeTypeMap();
            return FUnification;
        }

        /// <summary>
        /// Marks the type parameters found in the pin types of this patch and all nested subpatches
        /// as used or unused by the compiler. The containing type is passed as the type to avoid.
        /// </summary>
        private void UpdateTypeParameterUsage(bool visible, BuildContext context)
        {
            using var typeParams = Pooled.GetHashSet<ITypeParameterSymbol>();
            GetAllTypeParameters(this, typeParams.Value, context.ContainingType);
            
            foreach (var tp in typeParams.Value.OfType<TypeParameterSymbol>())
                tp.SetIsUnusedByCompiler(!visible);
        }

        /// <summary>
        /// Marks every type parameter found on the interface as used by the compiler. For type
        /// patches this also includes parameters in pad types and in supertype annotations.
        /// </summary>
        private void MakeSureTypeParametersAreInterfaceConsistent(BuildContext context)
        {
            // Find all type parameters
            using var typeParams1 = Pooled.GetHashSet<ITypeParameterSymbol>();
            GetAllTypeParameters(this, typeParams1.Value, context.ContainingType);

            // If we're inside a TypeMasterPatch, then we need ot use the type parameters from the TypeMasterPatch
            if (this is TypeMasterPatchSymbol thisTyMP)
            {
                GetTypeParametersItems(thisTyMP, typeParams1.Value, context.ContainingType);
                GetTypeParametersMetadata(thisTyMP, typeParams1.Value);
            }
                
            foreach (var tp in typeParams1.Value.OfType<TypeParameterSymbol>())
                tp.SetIsUnusedByCompiler(false);
        }
        
        /// <summary>
        /// Recursively gathers the type variables of the pins of the patch and of all its
        /// subpatches.
        /// </summary>
        internal static void GetAllTypeParameters(PatchSymbol patch, HashSet<ITypeParameterSymbol> parameters, IConcreteTypeSymbol typeToAvoid)
        {
            // all visible pins on patch interface
            foreach (var pin in patch.Pins)
                pin.Type.GetAllTypeVars(true, parameters, typeToAvoid);

            // and all type parameters which are visible within the patch
            foreach (var s in patch.Patches)
                GetAllTypeParameters(s, parameters, typeToAvoid);
        }

        /// <summary>
        /// Only the patch's direct pad symbols are scanned.
        /// </summary>
        internal static void GetTypeParametersItems(PatchSymbol patch, HashSet<ITypeParameterSymbol> parameters, IConcreteTypeSymbol typeToAvoid)
        {
            var symbols = patch.GetSymbols();
            foreach (var s in symbols)
            {
                if (s is IPadSymbol pad)
                {
                    pad.Type.GetAllTypeVars(true, parameters, typeToAvoid);
                }
            }
        }

        /// <summary>
        /// Adds the type variables of every supertype annotation of the type patch.
        /// </summary>
        internal static void GetTypeParametersMetadata(TypeMasterPatchSymbol patch, HashSet<ITypeParameterSymbol> parameters)
        {
            foreach (TypeAnnotation annotation in patch.SuperTypeAnnotations)
            {
                annotation.ResolvedType.GetAllTypeVars(true, parameters, null);
            }
        }

        /// <summary>
        /// Decides whether a type needs a default-value node. Types marked unused never do, and a
        /// used type parameter does. A used concrete type does only when one of its type arguments
        /// requires one, so a non-generic concrete type does not. Example: List&lt;T&gt; with T
        /// used gives true, List&lt;Int32&gt; gives false.
        /// </summary>
        internal static bool Requires(ITypeSymbol type)
        {
            if (type is IConcreteTypeSymbol cts
                && !cts.IsUnused)
            {
                return cts.Arguments.Any(t => Requires(t));
            }
            else if (type is ITypeParameterSymbol tps
                && !tps.IsUnused)
            {
                return true;
            }

            return false;
        }
    }
}
