/*
 * Holds a session's built-in symbol set and hands out well-known types from it. The constructor
 * first builds a resolver from the given definitions. It then uses that resolver to look up types
 * such as Boolean, Integer32 and the lifetime manager while creating the loop, if, delegate and
 * definition nodes. Those nodes are appended to the same list, and the resolver is rebuilt so they
 * become resolvable too. Named type properties resolve lazily by name and keep their result in a
 * field. Array, spread and delegate types are produced on demand from generic or built-in
 * definitions.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using VL.Model;

namespace VL.Lang.Symbols
{
    public class SymbolHost : ISymbolSource
    {
        /// <summary>
        /// Uses the compilation's global resolver and falls back to the built-in one while that is
        /// null.
        /// </summary>
        public IResolver GlobalResolver => Session.Compilation.GlobalResolver ?? BuiltInSymbolResolver;

        public readonly VLSession Session;

        public ISymbolSource BuiltinSymbolSource { get; private set; }
        public IResolver BuiltInSymbolResolver { get; private set; }

        public IEnumerable<ICategorizableSymbol> GetAllCategorizableSymbols()
        {
            return BuiltinSymbolSource.GetAllCategorizableSymbols();
        }

        public IResolver Resolver => BuiltInSymbolResolver;

        /// <summary>
        /// Generic fixed-size array definitions keyed by their size, filled by
        /// GetStaticGenericArray so each size is created once per host.
        /// </summary>
        Dictionary<int, IArrayTypeSymbol> FStaticGenericArrays = new Dictionary<int, IArrayTypeSymbol>();

        /// <summary>
        /// Resolves the name through the built-in resolver and keeps only symbols of type T. Single
        /// throws when none or more than one remain.
        /// </summary>
        internal T IFeelLucky<T>(string name) where T : class, ICategorizableSymbol
        {
            return BuiltInSymbolResolver.ResolveByName(name, false).OfType<T>().Single();
        }

        /// <summary>
        /// Looks up by the name part only, then picks the one concrete type whose full Name equals
        /// the requested NameAndVersion. Single throws when no candidate or several match.
        /// </summary>
        internal IConcreteTypeSymbol GetType(NameAndVersion name)
        {
            return BuiltInSymbolResolver.ResolveByName(name.NamePart, false).OfType<IConcreteTypeSymbol>().Single(t => t.Name == name);
        }

        private IForeignTypeSymbol FObject;
        /// <summary>
        /// Each type property in this block resolves through GetType on first access and is stored
        /// in its field via CacheNoLock. Its cast throws if the resolved symbol is of a different
        /// kind.
        /// </summary>
        public IForeignTypeSymbol Object => InterlockedHelper.CacheNoLock(ref FObject, () => (IForeignTypeSymbol)GetType("Object"));

        private IInterfaceTypeSymbol FDisposable;
        public IInterfaceTypeSymbol Disposable => InterlockedHelper.CacheNoLock(ref FDisposable, () => (IInterfaceTypeSymbol)GetType("Disposable"));

        private IInterfaceTypeSymbol FNonGenericSequence;
        public IInterfaceTypeSymbol NonGenericSequence => InterlockedHelper.CacheNoLock(ref FNonGenericSequence, () => (IInterfaceTypeSymbol)GetType("Sequence (UnTyped)"));

        private IInterfaceTypeSymbol FSequence;
        public IInterfaceTypeSymbol Sequence => InterlockedHelper.CacheNoLock(ref FSequence, () => (IInterfaceTypeSymbol)GetType("Sequence"));

        private IArrayTypeSymbol FMutableArray;
        public IArrayTypeSymbol MutableArray => InterlockedHelper.CacheNoLock(ref FMutableArray, () => (IArrayTypeSymbol)GetType("Array"));

        private IConcreteTypeSymbol FSpread;
        public IConcreteTypeSymbol Spread => InterlockedHelper.CacheNoLock(ref FSpread, () => GetType("Spread"));

        private IConcreteTypeSymbol FDummyType;
        public IConcreteTypeSymbol DummyType => InterlockedHelper.CacheNoLock(ref FDummyType, () => GetType("DummyType"));

        private ImmutableArray<IConcreteTypeSymbol> FObjectOnly;
        /// <summary>
        /// A one-element type list holding Object; the next property adds Disposable as a second
        /// entry.
        /// </summary>
        public ImmutableArray<IConcreteTypeSymbol> ObjectOnly => InterlockedHelper.CacheNoLock(ref FObjectOnly, () => new IConcreteTypeSymbol[] { Object });

        private ImmutableArray<IConcreteTypeSymbol> FObjectAndDisposable;
        public ImmutableArray<IConcreteTypeSymbol> ObjectAndDisposable => InterlockedHelper.CacheNoLock(ref FObjectAndDisposable, () => new IConcreteTypeSymbol[] { Object, Disposable });

        private INumericTypeSymbol FFloat32;
        public INumericTypeSymbol Float32 => InterlockedHelper.CacheNoLock(ref FFloat32, () => (INumericTypeSymbol)GetType("Float32"));

        private INumericTypeSymbol FFloat64;
        public INumericTypeSymbol Float64 => InterlockedHelper.CacheNoLock(ref FFloat64, () => (INumericTypeSymbol)GetType("Float64"));

        private INumericTypeSymbol FInteger16;
        public INumericTypeSymbol Integer16 => InterlockedHelper.CacheNoLock(ref FInteger16, () => (INumericTypeSymbol)GetType("Integer16"));

        private INumericTypeSymbol FUnsignedInteger16;
        public INumericTypeSymbol UnsignedInteger16 => InterlockedHelper.CacheNoLock(ref FUnsignedInteger16, () => (INumericTypeSymbol)GetType("Integer16 (Unsigned)"));

        private INumericTypeSymbol FInteger32;
        public INumericTypeSymbol Integer32 => InterlockedHelper.CacheNoLock(ref FInteger32, () => (INumericTypeSymbol)GetType("Integer32"));

        private INumericTypeSymbol FUnsignedInteger32;
        public INumericTypeSymbol UnsignedInteger32 => InterlockedHelper.CacheNoLock(ref FUnsignedInteger32, () => (INumericTypeSymbol)GetType("Integer32 (Unsigned)"));

        private INumericTypeSymbol FInteger64;
        public INumericTypeSymbol Integer64 => InterlockedHelper.CacheNoLock(ref FInteger64, () => (INumericTypeSymbol)GetType("Integer64"));

        private INumericTypeSymbol FUnsignedInteger64;
        public INumericTypeSymbol UnsignedInteger64 => InterlockedHelper.CacheNoLock(ref FUnsignedInteger64, () => (INumericTypeSymbol)GetType("Integer64 (Unsigned)"));

        private INumericTypeSymbol FByte;
        public INumericTypeSymbol Byte => InterlockedHelper.CacheNoLock(ref FByte, () => (INumericTypeSymbol)GetType("Byte"));

        private INumericTypeSymbol FSignedByte;
        public INumericTypeSymbol SignedByte => InterlockedHelper.CacheNoLock(ref FSignedByte, () => (INumericTypeSymbol)GetType("Integer8"));

        private INumericTypeSymbol FBoolean;
        public INumericTypeSymbol Boolean => InterlockedHelper.CacheNoLock(ref FBoolean, () => (INumericTypeSymbol)GetType("Boolean"));

        private IPrimitiveTypeSymbol FVoid;
        public IPrimitiveTypeSymbol Void => InterlockedHelper.CacheNoLock(ref FVoid, () => (IPrimitiveTypeSymbol)GetType("Void"));

        private IPrimitiveTypeSymbol FChar;
        public IPrimitiveTypeSymbol Char => InterlockedHelper.CacheNoLock(ref FChar, () => (IPrimitiveTypeSymbol)GetType("Char"));

        private IStringTypeSymbol FString;
        public IStringTypeSymbol String => InterlockedHelper.CacheNoLock(ref FString, () => (IStringTypeSymbol)GetType("String"));

        private IInterfaceTypeSymbol FIReadOnlyListType;
        public IInterfaceTypeSymbol IReadOnlyListType => InterlockedHelper.CacheNoLock(ref FIReadOnlyListType, () => (IInterfaceTypeSymbol)GetType("List"));

        private IForeignTypeSymbol FImmutableLifetimeManagerType;
        public IForeignTypeSymbol ImmutableLifetimeManagerType => InterlockedHelper.CacheNoLock(ref FImmutableLifetimeManagerType, () => (IForeignTypeSymbol)GetType("ImmutableLifetimeManager"));

        public IForeignTypeSymbol FVertexShaderState;
        /// <summary>
        /// The shader types go through IFeelLucky with a null-coalescing assignment, matching the
        /// plain name without a version check.
        /// </summary>
        public IForeignTypeSymbol VertexShaderState => FVertexShaderState ?? (FVertexShaderState = this.IFeelLucky<IForeignTypeSymbol>("VertexShaderProvider"));

        public IForeignTypeSymbol FVertexShaderOutput;
        public IForeignTypeSymbol VertexShaderOutput => FVertexShaderOutput ?? (FVertexShaderOutput = this.IFeelLucky<IForeignTypeSymbol>("VertexShader"));

        private IForeignTypeSymbol FFragmentShaderState;
        public IForeignTypeSymbol FragmentShaderState => FFragmentShaderState ?? (FFragmentShaderState = this.IFeelLucky<IForeignTypeSymbol>("FragmentShaderProvider"));

        private IForeignTypeSymbol FFragmentShaderOutput;
        public IForeignTypeSymbol FragmentShaderOutput => FFragmentShaderOutput ?? (FFragmentShaderOutput = this.IFeelLucky<IForeignTypeSymbol>("FragmentShader"));

        public string ID => "Builtin";

        /// <summary>
        /// Set once in the constructor to the if region definition, which is also added to the
        /// built-in list.
        /// </summary>
        public readonly OperationDefinitionSymbol IfRegionDefinition;

        /// <summary>
        /// Refers to the most recently constructed host, since the constructor assigns it before
        /// doing anything else.
        /// </summary>
        public static SymbolHost GSymbolHost;

        public SymbolHost(VLSession session, List<ICategorizableSymbol> builtInDefinitions)
        {
            GSymbolHost = this;
            Session = session;
            // This first refresh has to come before the node definitions below. Boolean,
            // Integer32, ImmutableLifetimeManagerType and GetFuncType all resolve through
            // BuiltInSymbolResolver.
            RefreshBuiltInSymbols(builtInDefinitions);

            var category = Category.GetCategoryForFullName("Primitive", create: true);
            var forLoop = CreateAtomicLoop(NodeReference.ForLoopRegionRef, category, hasIterationCountPin: true);
            // Every definition created here is added to the caller's list, which therefore grows
            // during construction.
            builtInDefinitions.Add(forLoop);
            // For loop and for each each get two variants: an atomic operation, and a process
            // whose update fragment carries lifetime-manager state pins.
            var forLoopProcess = CreateProcessLoop(NodeReference.ForLoopRegionRef, category, hasIterationCountPin: true);
            builtInDefinitions.Add(forLoopProcess);

            var forEach = CreateAtomicLoop(NodeReference.ForEachRegionRef, category, hasIterationCountPin: false);
            builtInDefinitions.Add(forEach);
            var forEachProcess = CreateProcessLoop(NodeReference.ForEachRegionRef, category, hasIterationCountPin: false);
            builtInDefinitions.Add(forEachProcess);

            var ifRegionDefinition = new OperationDefinitionSymbol(NodeReference.IfRegionRef, category)
            {
                Info = TaggedInfo.Create("Operate when condition is true, otherwise return the default."),
                SymbolSource = this,
                SupportsBorderControlPoints = true
            };
            this.IfRegionDefinition = ifRegionDefinition;

            // The if region takes a Boolean Condition input, and its template holds a single
            // independent patch named Then.
            var pin = new PinDefinitionSymbol(ifRegionDefinition, ElementKind.InputPin, "Condition", Boolean);
            ifRegionDefinition.AddPin(pin);
            ifRegionDefinition.Templates = ImmutableArray.Create(PatchTemplate.CreateIndependent(NameAndVersion.Then));
            builtInDefinitions.Add(ifRegionDefinition);

            var delegateRegionDefinition = new OperationDefinitionSymbol(NodeReference.DelegateRegionRef, category)
            {
                Info = TaggedInfo.Create("Returns an anonymous operation."),
                SymbolSource = this
            };
            // Outputs the function type with zero inputs and zero outputs. GetFuncType yields null
            // if that type is not among the built-ins.
            var output = new PinDefinitionSymbol(delegateRegionDefinition, ElementKind.OutputPin, "Functionality", GetFuncType(0, 0));
            delegateRegionDefinition.AddPin(output);
            delegateRegionDefinition.Templates = ImmutableArray.Create(PatchTemplate.CreateIndependent(NameAndVersion.Empty));
            builtInDefinitions.Add(delegateRegionDefinition);

            var classDefinition = new OperationDefinitionSymbol(NodeReference.ClassDefinitionRef, category)
            {
                Info = TaggedInfo.Create("Defines a class (mutable)."),
                SymbolSource = this
            };
            builtInDefinitions.Add(classDefinition);

            var containerDefinition = new OperationDefinitionSymbol(NodeReference.ContainerRegionRef, category)
            {
                Info = TaggedInfo.Create("Defines a flexible container."),
                SymbolSource = this
            };
            builtInDefinitions.Add(containerDefinition);

            var recordDefinition = new OperationDefinitionSymbol(NodeReference.RecordTypeRegionRef, category)
            {
                Info = TaggedInfo.Create("Defines a record (immutable)."),
                SymbolSource = this
            };
            builtInDefinitions.Add(recordDefinition);

            var operationDefinition = new OperationDefinitionSymbol(NodeReference.OperationDefinitionRef, category)
            {
                Info = TaggedInfo.Create("Defines a static operation."),
                SymbolSource = this
            };
            builtInDefinitions.Add(operationDefinition);
            // Rebuilds the source and resolver so the definitions just added become resolvable.
            // Type properties already cached keep the symbols found in the first pass.
            RefreshBuiltInSymbols(builtInDefinitions);
        }

        /// <summary>
        /// Builds a loop operation definition with pins in a fixed order: state Input when loopType
        /// is given, Iteration Count when requested, state Output when loopType is given, then
        /// Break, which is always added. For example, the for-loop fragment from CreateProcessLoop
        /// gets Input, Iteration Count, Output and Break, while the plain for each gets only Break.
        /// </summary>
        OperationDefinitionSymbol CreateAtomicLoop(NodeReference nodeRef, Category category, bool hasIterationCountPin, IConcreteTypeSymbol loopType = null, NameAndVersion name = default)
        {
            var forEach = new OperationDefinitionSymbol(nodeRef, category)
            {
                SymbolSource = this,
                SupportsBorderControlPoints = true
            };

            // The description and search tags depend on whether the node reference is a for loop;
            // every other kind gets the for-each text.
            if (nodeRef.Kind == ElementKind.ForLoop)
                forEach.Info = TaggedInfo.Create("Loops over all collections at same pace.", default, ImmutableArray.Create("ForLoop", "WhileLoop", "RepeatUntil"));
            else
                forEach.Info = TaggedInfo.Create("Loops over all input collections as long as all of them have still slices.", default, ImmutableArray.Create("Loop", "Where", "Select", "Project"));

            if (loopType != null)
                forEach.AddPin(new PinDefinitionSymbol(forEach, ElementKind.StateInputPin, "Input", loopType));

            if (hasIterationCountPin)
                forEach.AddPin(new PinDefinitionSymbol(forEach, ElementKind.InputPin, "Iteration Count", Integer32));

            if (loopType != null)
                forEach.AddPin(new PinDefinitionSymbol(forEach, ElementKind.StateOutputPin, "Output", loopType));

            forEach.AddPin(new PinDefinitionSymbol(forEach, ElementKind.OutputPin, "Break", Boolean));

            forEach.Templates = CreateLoopTemplates().ToImmutableArray();
            return forEach;
        }

        /// <summary>
        /// Wraps an atomic loop in a process definition. The inner loop uses the fragment reference
        /// that matches the loop kind: the for-each fragment for a ForEachLoop and the for-loop
        /// fragment otherwise. It also uses the lifetime manager as its state type. The process
        /// reuses that loop's templates and the manager's first type parameter, so the manager type
        /// needs at least one parameter.
        /// </summary>
        ProcessDefinitionSymbol CreateProcessLoop(NodeReference nodeRef, Category category, bool hasIterationCountPin)
        {
            var manager = ImmutableLifetimeManagerType;
            var updater = new IOperationDefinitionSymbol[] { CreateAtomicLoop(nodeRef.Kind == ElementKind.ForEachLoop ? NodeReference.ForEachFragmentRef : NodeReference.ForLoopFragmentRef, category, hasIterationCountPin, manager, NameAndVersion.Update) };
            return new ProcessDefinitionSymbol(nodeRef, category, manager, updater, updater[0].Templates, manager.Parameters[0])
            {
                SymbolSource = this
            };
        }

        /// <summary>
        /// Yields one master template made of the create, update and destroy sub-templates, in that
        /// order.
        /// </summary>
        IEnumerable<IPatchTemplate> CreateLoopTemplates()
        {
            var templates = new List<IPatchTemplate>(1);
            templates.Add(CreateLoopCreateSlice());
            templates.Add(CreateLoopUpdateSlice());
            templates.Add(CreateLoopDestroySlice());
            yield return PatchTemplate.CreateMaster(templates.ToArray());
        }

        /// <summary>
        /// The create sub-patch runs top-down and has an optional Index input that defaults to 0.
        /// </summary>
        IPatchTemplate CreateLoopCreateSlice()
        {
            return PatchTemplate.CreateSub(NameAndVersion.Create, topDown: true,
                PatchTemplate.CreatePin("Index", ElementKind.InputPin, Integer32, 0, Core.PinVisibility.Optional));
        }

        /// <summary>
        /// The update sub-patch runs bottom-up. Besides the Index input, it has optional Keep and
        /// Break outputs that default to true and false.
        /// </summary>
        IPatchTemplate CreateLoopUpdateSlice()
        {
            return PatchTemplate.CreateSub(NameAndVersion.Update, topDown: false,
                PatchTemplate.CreatePin("Index", ElementKind.InputPin, Integer32, 0, Core.PinVisibility.Optional),
                PatchTemplate.CreatePin("Keep", ElementKind.OutputPin, Boolean, true, Core.PinVisibility.Optional),
                PatchTemplate.CreatePin("Break", ElementKind.OutputPin, Boolean, false, Core.PinVisibility.Optional));
        }

        /// <summary>
        /// Destroy runs top-down and declares no pins.
        /// </summary>
        IPatchTemplate CreateLoopDestroySlice()
        {
            return PatchTemplate.CreateSub(NameAndVersion.Destroy, topDown: true);
        }

        /// <summary>
        /// Replaces both the symbol source and the resolver built from it, so resolver lookups
        /// after this call see exactly the given symbols.
        /// </summary>
        void RefreshBuiltInSymbols(IEnumerable<ICategorizableSymbol> builtinSymbols)
        {
            BuiltinSymbolSource = new CachedSymbolSourceExplosion(builtinSymbols, "Builtin Symbols");

            var allSymbols = BuiltinSymbolSource.GetAllCategorizableSymbols();
            BuiltInSymbolResolver = new SymbolCacheForTemporarySink(allSymbols);
        }

        /// <summary>
        /// Builds the delegate name for the given counts and returns the first func type whose full
        /// name matches. It returns null when there is none, where GetType would throw.
        /// </summary>
        public IFuncTypeSymbol GetFuncType(int inputs, int outputs)
        {
            var name = NameAndVersion.GetNameForDelegate(inputs, outputs);
            return BuiltInSymbolResolver.ResolveByName(name.NamePart, false).OfType<IFuncTypeSymbol>().FirstOrDefault(t => t.Name == name);
        }

        /// <summary>
        /// Returns the generic array definition for a fixed size. On the first request for a size,
        /// it creates the definition with a single type parameter T and caches it, so calling
        /// GetStaticGenericArray(3) twice yields the same symbol.
        /// </summary>
        public IArrayTypeSymbol GetStaticGenericArray(int size)
        {
            return FStaticGenericArrays.EnsureValue(size, s => 
            {
                var array = new ArrayTypeSymbol("Array", Category.Collections, size)
                {
                    Info = TaggedInfo.Create("An array is a collection of values.").WithTags("Array", "Enumerable", "Spread", "List", "Sequence")
                };

                var parameter = new TypeParameterSymbol(array, "T");
                array.Parameters = array.Parameters.Add(parameter);
                return array;
            });
        }

        /// <summary>
        /// Instantiates the size-specific generic definition with the element type. The as-cast
        /// yields null if the instance is not an array type symbol.
        /// </summary>
        public IArrayTypeSymbol GetStaticArray(int size, TypeSymbol elementType)
        {
            return ((IConcreteTypeSymbol)GetStaticGenericArray(size)).CreateInstance(new[] { elementType }, null) as IArrayTypeSymbol;
        }

        /// <summary>
        /// Instantiates the built-in mutable Array with one element type; for example,
        /// GetArray(Float32) gives an array of Float32. The result is null if the instance is not
        /// an array type symbol.
        /// </summary>
        public IArrayTypeSymbol GetArray(ITypeSymbol elementType)
        {
            return ((IConcreteTypeSymbol)MutableArray).CreateInstance(new ITypeSymbol[] { elementType }, null) as IArrayTypeSymbol;
        }

        /// <summary>
        /// Instantiates the built-in Spread with one element type. The result is null if the
        /// instance is not a foreign type symbol.
        /// </summary>
        public IForeignTypeSymbol GetSpread(ITypeSymbol elementType)
        {
            return Spread.CreateInstance(new ITypeSymbol[] { elementType }, null) as IForeignTypeSymbol;
        }
    }
}
