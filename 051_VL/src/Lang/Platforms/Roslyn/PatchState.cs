/*
 * Keeps track of the fields ("slots") of a patch's generated state class while C# source is
 * emitted, and builds the text that reads, writes, creates, copies and disposes that state. A root
 * state comes from New or NewNested. Heap sub-states and on-stack states made from it share the
 * root's compiler and mutability, and some static slots live in the root's slot table. Writes are
 * buffered in a pending map so that later reads in the same update see the new value.
 * UpdateInstance then emits them as in-place assignments, as a copy-on-write expression, or as a
 * runtime branch between the two. PrepareForEmit switches the instance to the this expression, and
 * the disposable it returns puts the previous instance and local name back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;
using System.Reactive.Disposables;
using VL.AppServices;
using VL.Core;
using VL.Core.Utils;
using VL.Lang.Symbols;
using VL.Model;
using VL.Lang.Symbols.Mutable;

namespace VL.Lang.Platforms.Roslyn
{
    /// <summary>
    /// One state is the root or a child of a root. Children reach shared data (compiler, sub-state
    /// table, static slots) through rootState.
    /// </summary>
    class PatchState
    {
        /// <summary>
        /// Name of the generated state class. It is null for on-stack states, which also leaves
        /// TypeAccessor null.
        /// </summary>
        public readonly string Name;
        /// <summary>
        /// Null on a root. On any other state it points to the root, so RootState, Compiler and
        /// static slot storage all resolve there.
        /// </summary>
        private readonly PatchState rootState;
        /// <summary>
        /// Keyed by slot name. AddSlot uses Dictionary.Add, so adding a second slot with the same
        /// name throws.
        /// </summary>
        private readonly Dictionary<string, Slot> slots = new();
        /// <summary>
        /// Only filled on the root, because NewStateOnHeap forwards there. One entry per patch, so
        /// asking again for a patch returns the same state object.
        /// </summary>
        private readonly Dictionary<IPatchSymbol, PatchState> subStates = new();
        /// <summary>
        /// Writes not yet emitted, mapping each slot to the expression text of its new value.
        /// ReadSlot serves these before it falls back to the field accessor.
        /// </summary>
        private readonly Dictionary<Slot, string> assignments = new();
        /// <summary>
        /// Cache per data hub sink, so a repeated request returns the slot without rebuilding its
        /// name.
        /// </summary>
        private readonly Dictionary<IDataHubSymbol, Slot> monadicValueSlots = new();
        /// <summary>
        /// Makes IsNeeded true even when the state has no slots or lives on the stack.
        /// </summary>
        private readonly bool ForceExistence;
        private readonly ThreadNameSyntaxGenerator NameGenerator;

        public List<PatchInlay> PatchInlays = new();

        /// <summary>
        /// Chooses how UpdateInstance emits writes. Heap sub-states copy the root's value, and
        /// on-stack states are always Mutable.
        /// </summary>
        private readonly Mutability mutability;
        /// <summary>
        /// Only set on heap sub-states. GetTypeSymbol copies it into the synthesized class symbol.
        /// </summary>
        private UniqueId uniqueId;
        /// <summary>
        /// Set up front by New and NewNested. For sub-states it is built lazily by GetTypeSymbol
        /// and then kept.
        /// </summary>
        private IConcreteTypeSymbol typeSymbol;

        /// <summary>
        /// A null instance marks a static state. A null instance together with a null localName
        /// marks an on-stack state (see IsStatic and IsOnStack).
        /// </summary>
        private PatchState(ThreadNameSyntaxGenerator nameGenerator, string name, string instance, string localName = null, PatchState rootState = null, bool forceExistence = false, Mutability mutability = Mutability.Unknown, string vlObjectInstance = null)
        {
            this.NameGenerator = nameGenerator;
            this.PlatformTypes = nameGenerator.Document.PlatformTypes;
            this.Name = name;
            this.Instance = instance;
            this.LocalName = localName;
            this.rootState = rootState;
            this.ForceExistence = forceExistence;
            this.mutability = mutability;
            this.VLObjectInstance = vlObjectInstance;
            // Only named states get a TypeAccessor. GetSlotAccessor uses it to qualify static
            // slots when the root is nested.
            this.TypeAccessor = name != null ? nameGenerator.CachedIdentifierName(name) : null;
        }

        /// <summary>
        /// Root for a top-level type. A static type gets no instance expression, so the state
        /// reports IsStatic; otherwise the instance is the this expression.
        /// </summary>
        public static PatchState New(ThreadNameSyntaxGenerator nameGenerator, IConcreteTypeSymbol rootType)
        {
            return new PatchState(nameGenerator, rootType.MetadataName, rootType.IsStatic ? null : SyntaxFactoryUtils.ThisExpression(), mutability: GetMutability(rootType))
            {
                typeSymbol = rootType,
                IsRoot = true
            };
        }

        /// <summary>
        /// Root for a patch embedded in another object. It builds a disposable class symbol named
        /// "__State" inside rootType, carrying the patch's UniqueId. Setting VLObjectType makes
        /// IsNested true, so copy-on-write wraps the new state in a new VLObjectType.
        /// </summary>
        public static PatchState NewNested(ThreadNameSyntaxGenerator nameGenerator, IConcreteTypeSymbol rootType, IPatchSymbol patch, string vlObjectInstance, string localName)
        {
            var platformTypes = nameGenerator.Document.PlatformTypes;

            var rootTypeSymbol = new ConcreteTypeSymbol(ElementKind.ClassType, rootType, "__State", rootType.DefaultCategoryForNodes)
            {
                IsPatched = true,
                UniqueId = patch.UniqueId,
                ContainingType = rootType,
                DirectSuperTypes = [platformTypes.Disposable]
            };

            return new PatchState(nameGenerator, rootTypeSymbol.Name, nameGenerator.CachedIdentifierName(localName), localName, mutability: GetMutability(rootType), vlObjectInstance: nameGenerator.CachedIdentifierName(vlObjectInstance))
            {
                typeSymbol = rootTypeSymbol,
                IsRoot = true,
                VLObjectType = rootType
            };
        }

        /// <summary>
        /// An immutable definition gives Immutable. A flexible type gives Unknown, which
        /// UpdateInstance settles at runtime with a branch. Anything else gives Mutable.
        /// </summary>
        private static Mutability GetMutability(IConcreteTypeSymbol type)
        {
            if (type.IsImmutableDefinition)
            {
                return Mutability.Immutable;
            }

            if (type.IsFlexible())
            {
                return Mutability.Unknown;
            }

            return Mutability.Mutable;
        }

        public string LocalName { get; private set; }


        public bool IsStatic => Instance == null;

        /// <summary>
        /// Such a state is also IsStatic, since both checks test a null Instance. Its needed slots
        /// become locals through DeclareSlotsAsLocals.
        /// </summary>
        public bool IsOnStack => Instance == null && LocalName == null;

        public bool IsVolatile => IsStatic || IsOnStack;

        /// <summary>
        /// For example, a heap state with zero slots and no forced existence reports false.
        /// </summary>
        public bool IsNeeded => ForceExistence || (!IsOnStack && slots.Count > 0);

        public bool IsRoot { get; private set; }

        public bool IsNested => VLObjectType != null;

        public IConcreteTypeSymbol VLObjectType { get; private set; }


        public bool HasPendingAssignments => assignments.Count > 0;

        public int InstanceSlotCount => slots.Where(s => !s.Value.IsStatic).Count();

        public IReadOnlyDictionary<string, Slot> Slots => slots;

        public IEnumerable<Slot> InstanceSlots => slots.Values.Where(s => !s.IsStatic);

        public IEnumerable<PatchState> SubStates => subStates.Values;

        public IReadOnlyDictionary<Slot, string> Assignments => assignments;

        public string Instance { get; private set; }

        public string VLObjectInstance { get; }

        public string TypeAccessor { get; }

        /// <summary>
        /// Lets code walk to the shared root without null checks; a root returns itself.
        /// </summary>
        public PatchState RootState => rootState ?? this;

        public IPlatformTypes PlatformTypes { get; }

        /// <summary>
        /// Stored only on the root. Getting or setting it from a child goes to the root's field, so
        /// every state of one root shares a single compiler.
        /// </summary>
        internal PatchCompiler Compiler
        {
            get => rootState != null 
                ? rootState.compiler
                : compiler;
            set
            {
                if (rootState != null)
                {
                    rootState.compiler = value;
                    return;
                }

                compiler = value;
            }
        }
        PatchCompiler compiler;



        /// <summary>
        /// The order in which slots are accessed.
        /// </summary>
        int slotAccessOrder;

        /// <summary>
        /// Cache for GetTypeExpression. It is never reset, so slots added after the first call do
        /// not change the cached text.
        /// </summary>
        string abstractBaseType;
        /// <summary>
        /// Cache for GetPrivateTypeExpression, set once like abstractBaseType.
        /// </summary>
        string thisType;

        /// <summary>
        /// When called on a child, the request is forwarded to the root. The child's
        /// VLObjectInstance becomes the fallback object instance, and the name argument is dropped,
        /// so the default "__" name is used.
        /// </summary>
        public PatchState NewStateOnHeap(IPatchSymbol patch, bool forceExistence = false, string vlObjectInstance = null, string name = null)
        {
            // We're incrementally building one single state - it's of a patch that we can know at this point.
            if (rootState != null)
                return rootState.NewStateOnHeap(patch, forceExistence, vlObjectInstance ?? VLObjectInstance, null);

            // A second request for the same patch keeps the existing state and its slots and only
            // drops pending assignments.
            if (subStates.TryGetValue(patch, out var match))
            {
                match.ClearAssignments();
                return match;
            }

            // Falls back to the plain name "state" while no compiler is attached yet.
            var localName = Compiler?.GenerateLocalName("state") ?? "state";

            // With no explicit name the class is named after the patch element, e.g. ElementId
            // "Abc" gives "__Abc".
            name ??= "__" + patch.UniqueId.ElementId;
            // The new state points to RootState and takes its mutability. Its object instance
            // falls back to this state's VLObjectInstance, then to the this expression.
            return subStates[patch] = new PatchState(NameGenerator, name, NameGenerator.CachedIdentifierName(localName), localName, RootState, forceExistence, RootState.mutability, vlObjectInstance: vlObjectInstance ?? VLObjectInstance ?? SyntaxFactoryUtils.ThisExpression())
            {
                uniqueId = patch.UniqueId
            };
        }

        /// <summary>
        /// Not registered in subStates, so every call yields a fresh state. Mutable makes writes
        /// plain assignments to the locals.
        /// </summary>
        public PatchState NewStateOnStack()
        {
            return new PatchState(NameGenerator, null, null, rootState: RootState, mutability: Mutability.Mutable);
        }

        /// <summary>
        /// A static slot added through a child goes into the root's table when the root has an
        /// instance or the slot type is closed. Otherwise, for example an open generic type under a
        /// static root, it stays here, where GetTypeSymbol collects its type variables.
        /// </summary>
        public void AddSlot(Slot slot)
        {
            var storage = slots;
            if (slot.IsStatic && rootState != null)
            {
                if (!rootState.IsStatic || slot.Type.IsClosed())
                {
                    storage = rootState.slots;
                }
            }

            storage.Add(slot.Name, slot);
        }

        public Slot EnsureSlot(string name, Func<string, Slot> factory)
        {
            return EnsureSlot(name, false, factory);
        }

        /// <summary>
        /// For a static request, an existing slot in the root is returned first, and its access
        /// order is left untouched. Otherwise the slot is looked up here or created by the factory
        /// and added through AddSlot.
        /// </summary>
        public Slot EnsureSlot(string name, bool isStatic, Func<string, Slot> factory)
        {
            if (isStatic && rootState != null)
            {
                if (rootState.Slots.TryGetValue(name, out var existing))
                    return existing;
            }

            if (!slots.TryGetValue(name, out var slot))
            {
                slot = factory.Invoke(name);
                AddSlot(slot);
            }
            // Each access stamps a rising counter. If A is used at 0, B at 1 and A again at 2,
            // DisposeManagedSlots handles A before B.
            slot.AccessOrder = slotAccessOrder++;
            return slot;
        }

        /// <summary>
        /// Plain instance slot of the given type; only isManaged varies between callers.
        /// </summary>
        public Slot GetOrCreateSlot(string name, ITypeSymbol type, bool isManaged = true)
        {
            return EnsureSlot(name, false, _ => new Slot(NameGenerator, name, type, false, false, isManaged, true, false, false, null, null, false));
        }

        /// <summary>
        /// The field name comes from the node's unique id. When the process definition is dynamic,
        /// its non-generic form supplies the name and category stored on the slot. Any other node
        /// definition throws.
        /// </summary>
        public Slot GetOrCreateSlotForProcess(INodeSymbol node)
        {
            var nodeDefinition = node.NodeDefinition;
            if (nodeDefinition is IProcessDefinitionSymbol p)
                return EnsureSlot(ProcessUtils.GetNameOfBackingField(node.UniqueId), 
                    isStatic: false,
                    factory: n =>
                    {
                        var nonGeneric = p.UninstantiateAndUnspecialize() as DynamicProcessDefinition;
                        return new Slot(NameGenerator, 
                            n, 
                            p.StateType, 
                            false,
                            false,
                            true,
                            true,
                            false,
                            false,
                            null,
                            null,
                            false,
                            node,
                            nameAndCategory: nonGeneric == null ? default : (nonGeneric.NodeDescription.Name, nonGeneric.NodeDescription.Category),
                            nodePrivateData: p.GetPrivateData());
                    });
            throw new InvalidOperationException($"{node} must be a process!");
        }

        /// <summary>
        /// One instance slot per pin and node. A pin "Input" on element "X1" gives
        /// "__pin_group_Input_X1", and its initializer is a default expression of the pin type.
        /// </summary>
        public Slot GetOrCreateSlotForPinGroup(INodeSymbol node, IPinDefinitionSymbol pin)
        {
            return EnsureSlot("__pin_group_" + pin.MetadataName + "_" + node.UniqueId.ElementId, 
                isStatic: false, 
                factory: n => new Slot(
                    NameGenerator,
                    n,
                    pin.Type,
                    false,
                    false,
                    false,
                    true,
                    false,
                    false,
                    null,
                    () => SyntaxFactoryUtils.DefaultExpression(NameGenerator.GetTypeExpression(pin.Type)),
                    false));
        }

        /// <summary>
        /// The name uses the sink's element id, or its hash code when the id is null. Because the
        /// initializer is a lambda, Compiler.GetContextFor runs when the instance is created, not
        /// when the slot is made.
        /// </summary>
        public Slot GetOrCreateSlotForMonadicInput(IDataHubSymbol sink)
        {
            if (!monadicValueSlots.TryGetValue(sink, out var slot))
            {
                return monadicValueSlots[sink] = slot = EnsureSlot("__monadicValue_" + (sink.UniqueId.ElementId ?? sink.GetHashCode().ToString()), name =>
                {
                    var type = (IConcreteTypeSymbol)sink.SinkType;
                    return new Slot(NameGenerator,
                        name,
                        type,
                        false,
                        false,
                        true,
                        true,
                        false,
                        false,
                        null,
                        () =>
                        {
                            var ctx = Compiler.GetContextFor(sink.UniqueId);
                            return NameGenerator.CreateMonadicValue(type, ctx);
                        },
                        true,
                        sink);
                });
            }

            return slot;
        }

        /// <summary>
        /// Passes slotSymbol.IsStatic to EnsureSlot, so a static slot already held by the root is
        /// reused.
        /// </summary>
        internal Slot GetOrCreateSlot(ISlotSymbol slotSymbol, WitnessParameter witnessParameter)
        {
            return EnsureSlot(slotSymbol.MetadataName, slotSymbol.IsStatic, n =>
            {
                Func<string> initializer = null;
                // Only static slots get an initializer here, and only when their type is not
                // recursive in the current compilation.
                if (slotSymbol.IsStatic && !slotSymbol.Type.IsRecursive(NameGenerator.Compilation))
                {
                    initializer = () => NameGenerator.GetInitializerForValueOrType(slotSymbol.InitialValue, slotSymbol.Type, witnessParameter, slotSymbol.UniqueId).Expression;
                }

                return new Slot(NameGenerator,
                    slotSymbol.MetadataName,
                    slotSymbol.Type,
                    slotSymbol.IsStatic,
                    false,
                    false,
                    slotSymbol.Element is not VL.Model.ISlot,
                    slotSymbol.IsStatic && NameGenerator.IsUserCode && IsAllowedToBeWrappedInInputValue(slotSymbol.Type, false),
                    slotSymbol.InitialValue != null,
                    null,
                    initializer,
                    false,
                    slotSymbol);
            });
        }

        /// <summary>
        /// Returns null when the type cannot be wrapped or no key exists. The key is also the slot
        /// name, so symbols that map to the same key share one static slot.
        /// </summary>
        internal Slot GetOrCreateStaticSlotForInputValue(INamedSymbol symbol, ITypeSymbol type, CompileTimeValue value, WitnessParameter witnessParameter, bool isUserModified)
        {
            // Check whether the input value instance can be compiled as static class field
            if (!IsAllowedToBeWrappedInInputValue(type))
                return null;

            // Check whether we can generate a non-generic static type for it
            var key = NameGenerator.GetKeyForInputValue(symbol);
            if (key == null)
                return null;

            return EnsureSlot(key, true, s =>
            {
                // Only pins get the first initializer, built from the pin's default value. The
                // second is built from the current value.
                var pin = symbol as IPinSymbol;
                return new Slot(NameGenerator,
                    key,
                    type,
                    true,
                    false,
                    false,
                    true,
                    NameGenerator.IsUserCode,
                    isUserModified,
                    pin != null ? () => NameGenerator.GetInitializerForValueOrType(pin.DefaultValue, type, witnessParameter, symbol.UniqueId).Expression : null,
                    () => NameGenerator.GetInitializerForValueOrType(value, type, witnessParameter, symbol.UniqueId).Expression,
                    false,
                    symbol);
            });
        }

        /// <summary>
        /// Non-concrete and open types are rejected. A monadic wrapper is judged by its value type,
        /// recursively. With immutableTypesOnly false any closed concrete type passes; otherwise
        /// only immutable definitions do.
        /// </summary>
        private static bool IsAllowedToBeWrappedInInputValue(ITypeSymbol type, bool immutableTypesOnly = true)
        {
            if (type is not IConcreteTypeSymbol c)
                return false;

            if (type.IsOpen())
                return false;

            // Could be IMonad<...>
            if (c.ImplementsMonadicValueInterfaceDirectly)
                return IsAllowedToBeWrappedInInputValue(c.GetMonadicValueType(), immutableTypesOnly);

            if (!immutableTypesOnly)
                return true;

            return c.IsImmutableDefinition;
        }

        /// <summary>
        /// Reached without a cached symbol only on sub-states, which always have a rootState.
        /// </summary>
        public IConcreteTypeSymbol GetTypeSymbol()
        {
            if (typeSymbol != null)
                return typeSymbol;

            var root = rootState.typeSymbol;

            var ts = new ConcreteTypeSymbol(ElementKind.ClassType, root, Name, root.DefaultCategoryForNodes)
            {
                IsPatched = true,
                UniqueId = uniqueId,
                ContainingType = root,
                DirectSuperTypes = [NameGenerator.Document.PlatformTypes.Disposable],
            };

            // Add type vars so that generic states work
            if (rootState.IsStatic)
            {
                // Under a static root, the type variables of all slot types become the state
                // class's generic parameters. An instance root adds none.
                var @params = Pooled.GetHashSet<ITypeParameterSymbol>();
                foreach (var s in slots.Values)
                {
                    s.Type.GetAllTypeVars(true, @params.Value, null);
                }
                ts.Parameters = @params.ToImmutableArrayAndFree();
            }

            // Cached, so later slot changes do not alter the symbol.
            return typeSymbol = ts;
        }

        /// <summary>
        /// The abstract class form is used for locals, casts and Restore type arguments.
        /// </summary>
        public string GetTypeExpression()
        {
            return abstractBaseType ??= NameGenerator.GetQualifiedTypeExpression(GetTypeSymbol(), TargetTypeKind.AbstractClass);
        }

        /// <summary>
        /// The concrete class form is used in object creation expressions.
        /// </summary>
        public string GetPrivateTypeExpression()
        {
            return thisType ??= NameGenerator.GetQualifiedTypeExpression(GetTypeSymbol(), TargetTypeKind.Class);
        }

        /// <summary>
        /// Requires Compiler to be set, since it reads the compiler's NodeContext.
        /// </summary>
        public string Restore(string state)
        {
            return Restore(state, refKind: default, nodeContext: Compiler.NodeContext);
        }
        internal string Restore(string state, Microsoft.CodeAnalysis.RefKind refKind, string nodeContext)
        {
            var compilationHelper = NameGenerator.GetTypeExpression(typeof(CompilationHelper));
            var stateType = GetTypeExpression();
            // Emits a generic call to CompilationHelper.Restore with the state's abstract type as
            // type argument, the state argument built from refKind, and the node context.
            return $"{compilationHelper}.{nameof(CompilationHelper.Restore)}<{stateType}>({SyntaxFactoryUtils.Argument(refKind, state)}, {nodeContext})";
        }

        internal string Restore(string state, string self)
        {
            var stateType = GetTypeExpression();
            // Emits a call to __Restore on self with the state type as type argument.
            return $"{self}.{"__Restore"}<{stateType}>()";
        }
        /// <summary>
        /// Builds "new T()" plus an object initializer holding only the instance slots that need an
        /// explicit start value. On-stack states throw.
        /// </summary>
        public string CreateInstance(IndentingStringBuilder statements)
        {
            if (IsOnStack)
                throw new InvalidOperationException("Can't create instance of state on stack.");

            var expression = SyntaxFactoryUtils.ObjectCreationExpression(GetPrivateTypeExpression());

            using var @params = Pooled.GetList<string>();
            foreach (var slot in slots.Values)
            {
                // Slots initialized by user code won't be initialized here
                if (slot.IsInitializedByUserCode)
                    continue;

                // If a slot is managed and not eagerly initialized, it won't be initialized here
                if (slot.IsManaged == true)
                {
                    // A managed slot is skipped only when InitEarly is false; any other value
                    // falls through to initialization.
                    if (slot.InitEarly == false)
                        continue;
                }

                // Static slots might be defined as global or private statics
                if (slot.IsStatic)
                    continue;

                var initializer = slot.Initializer?.Invoke();
                if (initializer == null)
                {
                    // The compiler's default may append helper statements to statements before
                    // returning the expression.
                    initializer = Compiler.Default(slot.Type, statements);
                }

                // Also optimize out initializers that were given to us by the compiler above
                if (initializer == "0" || initializer == "null" || initializer == "default" || initializer == "false")
                    continue;

                // For example, X with "1f" and Y with "null" give "new T() { X = 1f }".
                @params.Add(SyntaxFactoryUtils.AssignmentExpression(slot.Identifier, initializer));
            }
            
            if (@params.Value.Count > 0)
                expression += " { " + string.Join(", ", @params.Value) + " }";

            return expression;
        }

        public string UpdateInstance(IndentingStringBuilder statements, bool disableCopyOnWrite = false, string instance = null)
        {
            return UpdateInstance(assignments, statements, disableCopyOnWrite, instance);
        }

        /// <summary>
        /// Flushes slotValues and returns the expression that names the current instance
        /// afterwards. With no values nothing is emitted and the instance comes back unchanged.
        /// </summary>
        public string UpdateInstance(Dictionary<Slot, string> slotValues, IndentingStringBuilder statements, bool disableCopyOnWrite = false, string instance = null)
        {
            string that = instance ?? Instance;
            if (slotValues.Count == 0)
                return that;

            Mutability mutability = this.mutability; // Figure out what the actual mutability is for this root in the context of the call to Update

            // Forces in-place writes whatever the state's own mutability is.
            if (disableCopyOnWrite)
                mutability = Mutability.Mutable;

            // If this state has no local name we'll create one for it
            if (LocalName == null)
            {
                // Without a local name, a fresh local of the abstract type is declared from
                // Instance. That local becomes the returned name and the target of copy-on-write.
                var localName = Compiler.GenerateLocalName("that");
                that = NameGenerator.CachedIdentifierName(localName);
                SyntaxFactoryUtils.AppendLocalDeclarationStatement(statements, GetTypeExpression(), localName, Instance);
            }

            switch (mutability)
            {
                case Mutability.Mutable:
                    AppendAssignments(statements, slotValues);
                    break;
                case Mutability.Immutable:
                    AppendCopyOnWrite(statements, that, slotValues);
                    break;
                default:
                    // We don't really know whether this state instance can be mutated in place or if we need to copy it. 
                    // We need to emit a branch that assigns the local name the initial instance if it's mutable, or create a copy if it's not mutable.

                    var getContextExpression = SyntaxFactoryUtils.InvocationExpression(SyntaxFactoryUtils.MemberAccessExpression(VLObjectInstance ?? Instance, NameGenerator.CachedIdentifierName(nameof(PatchedObject.__GetContext__))));
                    // Runtime branch on the IsImmutable flag of the context taken from the VL
                    // object instance, or from the state instance when there is none.
                    using (var _ = SyntaxFactoryUtils.BeginIfStatement(statements, getContextExpression + ".IsImmutable"))
                    {
                        AppendCopyOnWrite(statements, that, slotValues);
                    }
                    using (var _ = SyntaxFactoryUtils.BeginElseStatement(statements))
                    {
                        AppendAssignments(statements, slotValues);
                    }
                    break;
            }
            
            // Clears the dictionary that was passed in. For the short overload this empties the
            // pending assignments, so later reads use field accessors again.
            slotValues.Clear();

            return that;
        }

        /// <summary>
        /// One statement per slot, e.g. "state.X = v;".
        /// </summary>
        private void AppendAssignments(IndentingStringBuilder builder, Dictionary<Slot, string> slotValues)
        {
            foreach (var assignment in slotValues)
            {
                AppendSlotAccessor(builder, assignment.Key);
                builder.AppendLine($" = {assignment.Value};");
            }
        }

        /// <summary>
        /// Emits a single statement: that = (any slot differs) ? new state : that. With slots A and
        /// B this is like "that = a != state.A || !Equals(b, state.B) ? new T(state) { A = a, B = b
        /// } : that;", so unchanged values allocate nothing.
        /// </summary>
        private void AppendCopyOnWrite(IndentingStringBuilder builder, string that, Dictionary<Slot, string> slotValues)
        {
            var index = 0;
            builder.AppendContent($"{that} = ");
            foreach (var assignment in slotValues)
            {
                if (index++ > 0)
                    builder.AppendContent(" || ");

                AppendNotEqualsExpression(builder, assignment.Key, assignment.Value);
            }
            builder.AppendContent(" ? ");

            // Are we at the root or is this a nested state?
            if (IsNested)
            {
                // A nested state is replaced by a new VLObjectType built from the VL object
                // instance and the new state.
                builder.AppendContent($"new {NameGenerator.GetQualifiedTypeExpression(VLObjectType, TargetTypeKind.Class, false)}({VLObjectInstance}, ");
                AppendStateConstructor(builder, slotValues);
                builder.AppendContent(")");
            }
            else
            {
                AppendStateConstructor(builder, slotValues);
            }

            builder.AppendContent($" : {that};");
            builder.AppendNewLine();
        }

        private void AppendStateConstructor(IndentingStringBuilder builder, Dictionary<Slot, string> slotValues)
        {
            // Passes the current instance to the constructor, then overrides the written slots in
            // an object initializer.
            builder.AppendContent($"new {GetPrivateTypeExpression()}({Instance})");

            if (slotValues.Count > 0)
            {
                builder.AppendContent(" { ");
                var index = 0;
                foreach (var assignment in slotValues)
                {
                    if (index++ > 0)
                        builder.AppendContent(", ");

                    builder.AppendContent($"{assignment.Key.Identifier} = {assignment.Value}");
                }
                builder.AppendContent(" }");
            }

        }

        /// <summary>
        /// Picks the comparison: != for primitives, vectors, colors and the lifetime manager;
        /// static Equals for concrete reference types; EqualityComparer&lt;T&gt;.Default for value
        /// types and non-concrete types.
        /// </summary>
        private IndentingStringBuilder AppendNotEqualsExpression(IndentingStringBuilder builder, Slot slot, string value)
        {
            bool HasEqualsOperator(ITypeSymbol type)
                => type.IsPrimitive() || type.IsVector() || type.IsColor() || IsLifetimeManager(type);

            // Matched by metadata name and category, not by type identity.
            bool IsLifetimeManager(ITypeSymbol type)
                => type.MetadataName == "LifetimeManager" && type.MetadataCategory.FullName == "VL.AppServices.CompilerServices.Intrinsics";

            if (HasEqualsOperator(slot.Type))
            {
                return AppendSlotAccessor(builder.AppendContent($"{value} != "), slot);
            }

            if (slot.Type is IConcreteTypeSymbol { IsValueType: false }) // Value types go the EqualityComparer path as they may contain nested classes
            {
                builder.AppendContent($"!Equals({value}, ");
                AppendSlotAccessor(builder, slot);
                return builder.AppendContent(")");
            }

            var typeExpression = NameGenerator.GetTypeExpression(PlatformTypes.EqualityComparer.CreateInstance(slot.Type));
            builder.AppendContent($"!{typeExpression}.Default.Equals({value}, ");
            AppendSlotAccessor(builder, slot);
            return builder.AppendContent(")");
        }

        [Obsolete("Use Compiler.WriteSlot as it takes care of the case when fields need to be written immediately")]
        internal void WriteSlot(Slot slot, string value)
        {
            // Only buffers the value; a later write to the same slot replaces it. Nothing is
            // emitted until UpdateInstance.
            assignments[slot] = value;
        }


        /// <summary>
        /// A pending value wins. On the stack, reading before any write flags the slot, since its
        /// local then needs a value.
        /// </summary>
        public string ReadSlot(Slot slot)
        {
            if (assignments.TryGetValue(slot, out var result))
                return result;

            if (IsOnStack)
                slot.IsReadBeforeBeingWritten = true;

            return GetSlotAccessor(slot, true);
        }

        /// <summary>
        /// Static slots are qualified by the nested root's type accessor, or left bare, and get
        /// ".Value" when wrapped and unwrapValue is true. On-stack slots are bare locals, and heap
        /// slots are "Instance.Name". On the stack this also marks the slot as needed.
        /// </summary>
        public string GetSlotAccessor(Slot slot, bool unwrapValue = true)
        {
            if (IsOnStack)
                slot.IsNeeded = true;

            if (slot.IsStatic)
            {
                string expr;
                if (RootState.IsNested)
                {
                    expr = SyntaxFactoryUtils.MemberAccessExpression(RootState.TypeAccessor, slot.Identifier);
                }
                else
                {
                    expr = slot.Identifier;
                }
                
                if (slot.WrapInInputValue && unwrapValue)
                    return SyntaxFactoryUtils.MemberAccessExpression(expr, "Value");
                return expr;
            }
            else if (IsOnStack)
            {
                return slot.Identifier;
            }
            else
            {
                return SyntaxFactoryUtils.MemberAccessExpression(Instance, slot.Identifier);
            }
        }

        /// <summary>
        /// Same rules as GetSlotAccessor but writes into builder; the two must be changed together.
        /// </summary>
        public IndentingStringBuilder AppendSlotAccessor(IndentingStringBuilder builder, Slot slot, bool unwrapValue = true)
        {
            if (IsOnStack)
                slot.IsNeeded = true;

            if (slot.IsStatic)
            {
                if (RootState.IsNested)
                {
                    builder.AppendContent($"{RootState.TypeAccessor}.{slot.Identifier}");
                }
                else
                {
                    builder.AppendContent(slot.Identifier);
                }

                if (slot.WrapInInputValue && unwrapValue)
                    builder.AppendContent(".Value");

                return builder;
            }
            else if (IsOnStack)
            {
                return builder.AppendContent(slot.Identifier);
            }
            else
            {
                return builder.AppendContent($"{Instance}.{slot.Identifier}");
            }            
        }

        public void ClearAssignments()
        {
            assignments.Clear();
        }

        /// <summary>
        /// Lets code be emitted from inside the state class: the instance becomes the this
        /// expression and the local name is cleared. Disposing restores both, but cleared
        /// assignments are not brought back.
        /// </summary>
        public IDisposable PrepareForEmit()
        {
            var savedInstance = Instance;
            var savedName = LocalName;
            ClearAssignments();
            // Static states keep a null instance, so an on-stack state still counts as static and
            // on the stack.
            Instance = !IsStatic ? SyntaxFactoryUtils.ThisExpression() : null;
            LocalName = null;
            return Disposable.Create(() =>
            {
                Instance = savedInstance;
                LocalName = savedName;
            });
        }

        /// <summary>
        /// Only allowed for on-stack states or states without slots. Only slots flagged as needed
        /// by the accessors get a local declaration.
        /// </summary>
        public void DeclareSlotsAsLocals(IndentingStringBuilder stmts)
        {
            if (!IsOnStack && slots.Count > 0)
                throw new InvalidOperationException("State is marked to be allocated on the heap.");

            foreach (var slot in slots.Values)
            {
                if (slot.IsNeeded)
                    slot.AppendAsLocalDeclaration(Compiler, stmts);
            }
        }

        public void DisposeManagedSlots(IndentingStringBuilder stmts)
        {
            var compilationHelper = NameGenerator.GetTypeExpression(typeof(CompilationHelper));
            // Reverse access order, so the most recently used managed field is disposed first.
            foreach (var slot in slots.Values.OrderByDescending(s => s.AccessOrder))
            {
                // Managed slots are always instance fields                
                if (slot.IsStatic)
                    continue;

                if (!slot.IsManaged)
                    continue;

                // Goes through ReadSlot, so a pending written value, when there is one, is the
                // expression passed to the dispose helper.
                stmts.AppendLine($"{compilationHelper}.{nameof(CompilationHelper.ShieldedDisposeForManagedFields)}({ReadSlot(slot)});");
            }
        }
    }
}
