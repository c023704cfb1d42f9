/*
 * Wraps symbols from foreign documents so that they are seen through the symbol table
 * (`DocSymbols`) of the document that uses them. Plain symbols get a `Scoped*` wrapper, and
 * composite symbols (specialized or generic instances, pin instances) are rebuilt from their
 * scoped parts. Symbols that are not foreign pass through untouched. The wrappers delegate most
 * members to the wrapped symbol, called `Unscoped`. Members that return other symbols are scoped
 * lazily into the same `DocSymbols`, and most of them are cached in backing fields. `Unscope`
 * removes the wrapper again.
 */
using System;
using VL.Core.Utils;
using System.Collections.Immutable;
using System.Linq;
using VL.Model;

namespace VL.Lang.Symbols
{
    public static class ScopedHelpers
    {
        /// <summary>
        /// Convenience overload that takes the document symbols from the `IScope` and then
        /// dispatches exactly like the `DocSymbols` overload.
        /// </summary>
        public static TSymbol Scoped<TSymbol>(this TSymbol symbol, IScope scope, bool useDocSymbolsAsSource = false) where TSymbol : ICategorizableSymbol
        {
            return symbol.Scoped(scope.DocumentSymbols, useDocSymbolsAsSource);
        }

        /// <summary>
        /// Type switch over the three supported symbol categories; any other `ICategorizableSymbol`
        /// throws an `ArgumentException`.
        /// </summary>
        public static TSymbol Scoped<TSymbol>(this TSymbol symbol, DocSymbols scope, bool useDocSymbolsAsSource = false) where TSymbol : ICategorizableSymbol
        {
            switch (symbol)
            {
                case ITypeSymbol t:
                    // A generic `TSymbol` cannot be cast directly to or from an interface it is
                    // not constrained to, so the result goes through `object`. The cast succeeds
                    // because each specific overload returns a symbol of the same category it
                    // received.
                    return (TSymbol)(object)t.Scoped(scope, useDocSymbolsAsSource);
                case INodeDefinitionSymbol n:
                    return (TSymbol)(object)n.Scoped(scope, useDocSymbolsAsSource);
                case IPinDefinitionSymbol p:
                    return (TSymbol)(object)p.Scoped(scope, useDocSymbolsAsSource);
                default:
                    throw new ArgumentException("The symbol must be either a type, a node or a pin.", nameof(symbol));
            }
        }

        /// <summary>
        /// Splits type symbols into concrete types and type parameters; anything not concrete is
        /// treated as a type parameter by the cast.
        /// </summary>
        public static ITypeSymbol Scoped(this ITypeSymbol type, DocSymbols scope, bool useDocSymbolsAsSource)
        {
            if (type is IConcreteTypeSymbol c)
                return c.Scoped(scope, useDocSymbolsAsSource);
            else
                return ((ITypeParameterSymbol)type).Scoped(scope, useDocSymbolsAsSource);
        }

        /// <summary>
        /// A foreign type parameter becomes a `ScopedTypeParameterSymbol` bound to the given scope;
        /// local ones are returned as the same instance.
        /// </summary>
        public static ITypeParameterSymbol Scoped(this ITypeParameterSymbol type, DocSymbols scope, bool useDocSymbolsAsSource)
        {
            // Only foreign types need scoping
            if (!type.IsForeign)
                return type;

            return new ScopedTypeParameterSymbol(scope, type, useDocSymbolsAsSource);
        }

        /// <summary>
        /// The order of the checks matters. Specialized nested types and generic instances are
        /// rebuilt from scoped parts, so a wrapper only ever sits on a leaf definition and never on
        /// a composite type.
        /// </summary>
        public static IConcreteTypeSymbol Scoped(this IConcreteTypeSymbol type, DocSymbols scope, bool useDocSymbolsAsSource)
        {
            // Only foreign types need scoping
            if (!type.IsForeign)
                return type;

            // A nested type inside a specialized container is respecialized. The containing type
            // and the nested definition are scoped separately, and the definition is then
            // specialized with the scoped container.
            if (type is SpecializedNestedTypeSymbol snt)
            {
                var scopedContainingType = snt.ContainingType.Scoped(scope, useDocSymbolsAsSource) as ConcreteTypeInstanceSymbol;
                return snt.Definition.Scoped(scope, useDocSymbolsAsSource).Specialize(scopedContainingType);
            }

            // Each type argument and the generic definition are scoped independently, and the
            // instance is recreated. For example, a foreign List<Foo> becomes
            // Scoped(List)<Scoped(Foo)>.
            if (type is GenericTypeInstanceSymbol gti)
            {
                var arguments = gti.Arguments.Select(a => a.Scoped(scope, useDocSymbolsAsSource));
                return gti.Definition.Scoped(scope, useDocSymbolsAsSource).CreateInstance(arguments);
            }

            // If the scope's `TypeForwards` maps this type to another one, the forward target
            // replaces it outright; only otherwise is a new `ScopedConcreteTypeSymbol` created.
            return scope.TypeForwards.ValueOrDefault(type)
                   ?? new ScopedConcreteTypeSymbol(scope, type, useDocSymbolsAsSource);
        }

        /// <summary>
        /// Scopes `unscoped` the same way `scoped` was scoped. When `scoped` is a wrapper, its
        /// `DocSymbols` and `UseDocSymbolsAsSource` flag are reused, so both symbols end up seen
        /// through the same document.
        /// </summary>
        public static INodeDefinitionSymbol Rescope(this INodeDefinitionSymbol unscoped, INodeDefinitionSymbol scoped)
        {
            if (scoped is ScopedNodeDefinitionSymbol sn)
                return unscoped.Scoped(sn.DocSymbols, sn.UseDocSymbolsAsSource);
            else
                // Not a scoped symbol -> don't change anything
                return unscoped.Scoped(scoped.DocSymbols);
        }

        /// <summary>
        /// Operations and processes are handed off first. As a result, the specialized and
        /// generic-instance branches below only receive nodes that are neither.
        /// </summary>
        public static INodeDefinitionSymbol Scoped(this INodeDefinitionSymbol node, DocSymbols scope, bool useDocSymbolsAsSource)
        {
            // Only foreign symbols need scoping
            if (!node.IsForeign)
                return node;

            // This include specialized and generic operations
            if (node is IOperationDefinitionSymbol op)
                return op.Scoped(scope, useDocSymbolsAsSource);

            if (node is IProcessDefinitionSymbol m)
                return m.Scoped(scope, useDocSymbolsAsSource);

            // Rebuilds the specialization from the scoped containing type and the scoped
            // unspecialized node, so that members reached through it are scoped too.
            if (node is SpecializedNodeDefinitionSymbol n)
            {
                var scopedContainingType = n.ContainingType.Scoped(scope, useDocSymbolsAsSource) as ConcreteTypeInstanceSymbol;
                var scopedDefinition = n.UnspecializedVersion.Scoped(scope, useDocSymbolsAsSource);
                return new SpecializedNodeDefinitionSymbol(scopedContainingType, scopedDefinition);
            }

            // Scopes the generic definition and every type argument, then builds a fresh instance
            // from them.
            if (node is GenericNodeDefinitionInstanceSymbol i)
            {
                var scopedDefinition = i.GenericDefinition.Scoped(scope, useDocSymbolsAsSource);
                var scopedArguments = i.TypeArguments.Select(a => a.Scoped(scope, useDocSymbolsAsSource));
                return new GenericNodeDefinitionInstanceSymbol(scopedDefinition, scopedArguments);
            }

            // Leaf case: a plain foreign node definition that gets wrapped.
            return new ScopedNodeDefinitionSymbol(scope, node, useDocSymbolsAsSource);
        }

        /// <summary>
        /// Mirrors the node overload but keeps the operation type. Specialized and generic
        /// operation instances are rebuilt from scoped parts; every other foreign operation is
        /// wrapped.
        /// </summary>
        public static IOperationDefinitionSymbol Scoped(this IOperationDefinitionSymbol operation, DocSymbols scope, bool useDocSymbolsAsSource)
        {
            // Only foreign symbols need scoping
            if (!operation.IsForeign)
                return operation;

            if (operation is SpecializedOperationDefinitionSymbol n)
            {
                var scopedContainingType = n.ContainingType.Scoped(scope, useDocSymbolsAsSource) as ConcreteTypeInstanceSymbol;
                var scopedDefinition = n.UnspecializedVersion.Scoped(scope, useDocSymbolsAsSource);
                return new SpecializedOperationDefinitionSymbol(scopedContainingType, scopedDefinition);
            }

            if (operation is GenericOperationDefinitionInstanceSymbol i)
            {
                var scopedDefinition = i.GenericDefinition.Scoped(scope, useDocSymbolsAsSource);
                var scopedArguments = i.TypeArguments.Select(a => a.Scoped(scope, useDocSymbolsAsSource));
                return new GenericOperationDefinitionInstanceSymbol(scopedDefinition, scopedArguments);
            }

            return new ScopedOperationDefinitionSymbol(scope, operation, useDocSymbolsAsSource);
        }

        /// <summary>
        /// Processes only have the generic-instance case to rebuild; every other foreign process is
        /// wrapped in a `ScopedProcessNodeDefinitionSymbol`.
        /// </summary>
        public static IProcessDefinitionSymbol Scoped(this IProcessDefinitionSymbol process, DocSymbols scope, bool useDocSymbolsAsSource)
        {
            // Only foreign symbols need scoping
            if (!process.IsForeign)
                return process;

            if (process is GenericProcessDefinitionInstanceSymbol i)
            {
                var scopedDefinition = i.GenericDefinition.Scoped(scope, useDocSymbolsAsSource);
                var scopedArguments = i.TypeArguments.Select(a => a.Scoped(scope, useDocSymbolsAsSource));
                return new GenericProcessDefinitionInstanceSymbol(scopedDefinition, scopedArguments);
            }

            return new ScopedProcessNodeDefinitionSymbol(scope, process, useDocSymbolsAsSource);
        }

        /// <summary>
        /// Pins are foreign when their defining node is.
        /// </summary>
        public static IPinDefinitionSymbol Scoped(this IPinDefinitionSymbol pin, DocSymbols scope, bool useDocSymbolsAsSource)
        {
            // Only foreign pins need scoping
            if (!pin.IsForeign)
                return pin;

            // A pin instance is rebuilt from three separately scoped parts: the containing node,
            // the unspecialized pin and the pin type. The new instance then refers only to scoped
            // symbols.
            if (pin is PinDefinitionInstanceSymbol pi)
            {
                var scopedContainingNode = pi.ContainingNode.Scoped(scope, useDocSymbolsAsSource);
                var scopedPinDef = pi.UnspecializedVersion.Scoped(scope, useDocSymbolsAsSource);
                var scopedType = pi.Type.Scoped(scope, useDocSymbolsAsSource);
                return new PinDefinitionInstanceSymbol(scopedContainingNode, scopedPinDef, scopedType);
            }

            return new ScopedPinDefintionSymbol(scope, pin, useDocSymbolsAsSource);
        }

        /// <summary>
        /// The `Unscope` overloads strip exactly one wrapper layer of the matching wrapper class.
        /// Any other symbol, including a rebuilt generic or specialized instance, is returned
        /// unchanged.
        /// </summary>
        public static IOperationDefinitionSymbol Unscope(this IOperationDefinitionSymbol operation)
        {
            if (operation is ScopedOperationDefinitionSymbol s)
                return s.Unscoped;
            return operation;
        }

        public static INodeDefinitionSymbol Unscope(this INodeDefinitionSymbol node)
        {
            if (node is ScopedNodeDefinitionSymbol s)
                return s.Unscoped;
            return node;
        }

        public static IConcreteTypeSymbol Unscope(this IConcreteTypeSymbol type)
        {
            if (type is ScopedConcreteTypeSymbol s)
                return s.Unscoped;
            return type;
        }

        /// <summary>
        /// Tests against `ScopedTypeSymbol`, unlike the concrete overload above, which tests only
        /// against `ScopedConcreteTypeSymbol`.
        /// </summary>
        public static ITypeSymbol Unscope(this ITypeSymbol type)
        {
            if (type is ScopedTypeSymbol s)
                return s.Unscoped;
            return type;
        }
    }

    /// <summary>
    /// Operation wrapper. It adds the operation-specific flags on top of the node wrapper, and each
    /// flag is read from the wrapped operation on every access.
    /// </summary>
    sealed class ScopedOperationDefinitionSymbol : ScopedNodeDefinitionSymbol, IOperationDefinitionSymbol
    {
        public ScopedOperationDefinitionSymbol(DocSymbols docSymbols, IOperationDefinitionSymbol unscoped, bool useDocSymbolsAsSource) : base(docSymbols, unscoped, useDocSymbolsAsSource)
        {
        }

        /// <summary>
        /// Hides the base `Unscoped` with the narrower operation type. The constructor only accepts
        /// operations, so the cast succeeds.
        /// </summary>
        public new IOperationDefinitionSymbol Unscoped => FUnscoped as IOperationDefinitionSymbol;

        /// <summary>
        /// The implemented operation is scoped into the same document on each access; it stays null
        /// when the wrapped operation implements nothing.
        /// </summary>
        public IOperationDefinitionSymbol ImplementationOf => Unscoped.ImplementationOf?.Scoped(DocSymbols, UseDocSymbolsAsSource);

        public bool IsAbstract => Unscoped.IsAbstract;

        public bool IsDefaultFragment => Unscoped.IsDefaultFragment;

        public bool IsOverride => Unscoped.IsOverride;

        public bool IsStatic => Unscoped.IsStatic;

        public bool IsTracingEnabled => Unscoped.IsTracingEnabled;

        public bool IsVirtual => Unscoped.IsVirtual;

        public bool NeverInline => Unscoped.NeverInline;

        public override T Dispatch<T>(ISymbolVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }

        /// <summary>
        /// The patch is taken from the wrapped operation as is, without scoping.
        /// </summary>
        public IPatchSymbol GetPatch(PreCompilation compilation)
        {
            return Unscoped.GetPatch(compilation);
        }
    }

    /// <summary>
    /// Process wrapper. The state type, target type and operation list are scoped lazily into the
    /// same document and cached.
    /// </summary>
    sealed class ScopedProcessNodeDefinitionSymbol : ScopedNodeDefinitionSymbol, IProcessDefinitionSymbol
    {
        public ScopedProcessNodeDefinitionSymbol(DocSymbols docSymbols, IProcessDefinitionSymbol unscoped, bool useDocSymbolsAsSource) : base(docSymbols, unscoped, useDocSymbolsAsSource)
        {
        }

        public new IProcessDefinitionSymbol Unscoped => FUnscoped as IProcessDefinitionSymbol;

        private IConcreteTypeSymbol FStateType;
        /// <summary>
        /// Computed on first read and stored through `??=`, so later reads return the same scoped
        /// instance.
        /// </summary>
        public IConcreteTypeSymbol StateType => FStateType ??= Unscoped.StateType.Scoped(DocSymbols, UseDocSymbolsAsSource);

        private IConcreteTypeSymbol FTargetType;
        public IConcreteTypeSymbol TargetType => FTargetType ??= Unscoped.TargetType.Scoped(DocSymbols, UseDocSymbolsAsSource);

        private ImmutableArray<IOperationDefinitionSymbol> FOperations;
        public ImmutableArray<IOperationDefinitionSymbol> Operations
        {
            get
            {
                // A default `ImmutableArray` marks the value as not yet computed. On first access
                // every operation of the wrapped process is scoped, the array is stored, and later
                // reads reuse it.
                if (FOperations.IsDefault)
                    return FOperations.Init(Unscoped.Operations.Select(o => o.Scoped(DocSymbols, UseDocSymbolsAsSource)));
                else
                    return FOperations;
            }
        }

        public override T Dispatch<T>(ISymbolVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }
    }

    /// <summary>
    /// Base wrapper for foreign node definitions. Pins, type arguments and type parameters are
    /// produced lazily from the wrapped node and cached, while flags and the region are passed
    /// straight through.
    /// </summary>
    class ScopedNodeDefinitionSymbol : ScopedDefinitionSymbol, INodeDefinitionSymbol
    {
        /// <summary>
        /// Explicit interface implementation that routes to the shared default helper with the
        /// wrapper itself, not the wrapped node, as the argument.
        /// </summary>
        global::System.Func<bool>? global::VL.Lang.Symbols.INodeDefinitionSymbol.OpenEditorAction => global::VL.Lang.Symbols.INodeDefinitionSymbolDefaults.OpenEditorAction(this);

        public ScopedNodeDefinitionSymbol(DocSymbols docSymbols, INodeDefinitionSymbol unscoped, bool useDocSymbolsAsSource) : base(docSymbols, unscoped, useDocSymbolsAsSource)
        {
        }

        public new INodeDefinitionSymbol Unscoped => FUnscoped as INodeDefinitionSymbol;

        public override ElementKind Kind => Unscoped.Kind;

        public ImmutableArray<ElementKind> ApplicationKinds => Unscoped.ApplicationKinds;

        private IConcreteTypeSymbol FContainingType;
        /// <summary>
        /// The containing type is scoped once and stored in the field; a node without a containing
        /// type yields null.
        /// </summary>
        public IConcreteTypeSymbol ContainingType => FContainingType 
                                                     ?? (FContainingType = Unscoped.ContainingType?.Scoped(DocSymbols, UseDocSymbolsAsSource));

        private ImmutableArray<IPinDefinitionSymbol> FInputs;
        public ImmutableArray<IPinDefinitionSymbol> Inputs
        {
            get
            {
                // Each input pin is wrapped through `GetScopedPin`, so pins share this node's
                // document and flag.
                if (FInputs.IsDefault)
                    return FInputs.Init(Unscoped.Inputs.Select(GetScopedPin));
                else
                    return FInputs;
            }
        }

        private ImmutableArray<IPinDefinitionSymbol> FOutputs;
        public ImmutableArray<IPinDefinitionSymbol> Outputs
        {
            get
            {
                // Outputs are built by `GetOutputs`, which may drop a state pin, so the count can
                // differ from the wrapped node's `Outputs`.
                if (FOutputs.IsDefault)
                    return FOutputs.Init(GetOutputs());
                else
                    return FOutputs;
            }
        }

        public bool IsAdaptiveLeave => Unscoped.IsAdaptiveLeave;

        public bool IsAtomic => Unscoped.IsAtomic;

        public bool IsBoundToType => Unscoped.IsBoundToType;

        public bool IsGeneric => Unscoped.IsGeneric;

        public bool PinsAreReady => Unscoped.PinsAreReady;

        /// <summary>
        /// Always empty for scoped nodes, regardless of the wrapped node.
        /// </summary>
        public ImmutableArray<INodeDefinitionSymbol> NodeParameters => ImmutableArray<INodeDefinitionSymbol>.Empty;

        public bool ShowCategory => Unscoped.ShowCategory;

        private ImmutableArray<ITypeSymbol> FTypeArguments;
        public ImmutableArray<ITypeSymbol> TypeArguments
        {
            get
            {
                // Type arguments and type parameters go through `GetForwardType` from the base
                // class rather than through `Scoped`.
                if (FTypeArguments.IsDefault)
                    return FTypeArguments.Init(Unscoped.TypeArguments.Select(GetForwardType));
                else
                    return FTypeArguments;
            }
        }

        private ImmutableArray<ITypeParameterSymbol> FTypeParameters;
        public ImmutableArray<ITypeParameterSymbol> TypeParameters
        {
            get
            {
                if (FTypeParameters.IsDefault)
                    return FTypeParameters.Init(Unscoped.TypeParameters.Select(GetForwardType));
                else
                    return FTypeParameters;
            }
        }

        public IRegionDefinitionSymbol Region => Unscoped.Region;

        /// <summary>
        /// Copies the wrapped outputs into a pooled builder, skipping a state output only in the
        /// case checked below. The builder is returned to the pool by `ToImmutableAndFree`.
        /// </summary>
        ImmutableArray<IPinDefinitionSymbol> GetOutputs()
        {
            var outputsBuilder = Pooled.GetArrayBuilder<IPinDefinitionSymbol>();
            // False when the node has no containing type, so nothing is skipped for free-standing
            // nodes.
            var isImmutableType = ContainingType?.HasImmutableDefinition ?? false;
            foreach (var p in Unscoped.Outputs)
            {
                // For example, a non-Create node on an immutable type with outputs [state, result]
                // yields just [result]. A node whose only output is the state pin keeps it, and
                // Create nodes are never filtered.
                if (isImmutableType && Name != NameAndVersion.Create && p.IsState)
                    // Ignore the writeback/state pin if the container type is immutable
                    if (Unscoped.Outputs.Length > 1)
                        // Actually this only applies to mutable state pins and we expect that immutable state pins are now never "real" anymore. We therefor
                        // check if we have at least two outputs (one for the mutable state and one for "real" output)
                        continue;
                outputsBuilder.Value.Add(GetScopedPin(p));
            }
            return outputsBuilder.ToImmutableAndFree();
        }


        /// <summary>
        /// Shared by inputs and outputs so that all pins of one node are scoped with the same
        /// `DocSymbols` and flag.
        /// </summary>
        IPinDefinitionSymbol GetScopedPin(IPinDefinitionSymbol p)
        {
            return p.Scoped(DocSymbols, UseDocSymbolsAsSource);
        }

        public override T Dispatch<T>(ISymbolVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }
    }

    /// <summary>
    /// Field wrapper whose parent is a concrete type rather than a `DocSymbols`, so it is scoped
    /// through its containing type.
    /// </summary>
    sealed class ScopedFieldDefinitionSymbol : ScopedNamedSymbol, IFieldDefinitionSymbol
    {
        public ScopedFieldDefinitionSymbol(IConcreteTypeSymbol parent, IFieldDefinitionSymbol unscoped, bool useDocSymbolsAsSource) : base(parent, unscoped, useDocSymbolsAsSource)
        {
        }

        public override ElementKind Kind => Unscoped.Kind;

        public object CompileTimeValue => UnscopedField.CompileTimeValue;

        /// <summary>
        /// Reads the parent passed at construction; this is null if that parent is not a concrete
        /// type.
        /// </summary>
        public new IConcreteTypeSymbol ContainingType => Parent as IConcreteTypeSymbol;

        public IFieldDefinitionSymbol UnscopedField => FUnscoped as IFieldDefinitionSymbol;

        public bool IsCompileTimeConstant => UnscopedField.IsCompileTimeConstant;

        public bool IsSpecialized => UnscopedField.IsSpecialized;

        public bool IsStatic => UnscopedField.IsStatic;

        /// <summary>
        /// The field type is mapped through `GetForwardType` on every read and is not cached.
        /// </summary>
        public ITypeSymbol Type => GetForwardType(UnscopedField.Type);

        public IFieldDefinitionSymbol UnspecializedVersion => UnscopedField.UnspecializedVersion;

        public override T Dispatch<T>(ISymbolVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }
    }

    /// <summary>
    /// Pin wrapper. It renames `this`/`return` pins to standard pin names and can turn a return pin
    /// into a state output, while other members delegate to the wrapped pin.
    /// </summary>
    sealed class ScopedPinDefintionSymbol : ScopedNamedSymbol, IPinDefinitionSymbol
    {
        global::VL.Model.PinGroupEditModes? global::VL.Lang.Symbols.IPinDefinitionSymbol.PinGroupEditMode => global::VL.Lang.Symbols.IPinDefinitionSymbolDefaults.PinGroupEditMode(this);

        /// <summary>
        /// Lazily filled caches for `Name`, `Kind` and `Type`. `FKind` is nullable so that it can
        /// tell "not computed" apart from a computed value.
        /// </summary>
        string FName;
        ElementKind? FKind;
        ITypeSymbol FType;

        public ScopedPinDefintionSymbol(DocSymbols scope, IPinDefinitionSymbol unscoped, bool useDocSymbolsAsSource) : base(scope, unscoped, useDocSymbolsAsSource)
        {
        }

        public new IPinDefinitionSymbol Unscoped => FUnscoped as IPinDefinitionSymbol;

        public override string Name => FName ?? (FName = GetName());

        public override ElementKind Kind => FKind ??= GetKind();

        /// <summary>
        /// Not cached: each read scopes the wrapped pin's node again, which creates a new wrapper
        /// when that node is foreign and plain.
        /// </summary>
        public INodeDefinitionSymbol ContainingNode => Unscoped.ContainingNode.Scoped(DocSymbols, UseDocSymbolsAsSource);

        /// <summary>
        /// Null when the containing node is not an operation.
        /// </summary>
        public IOperationDefinitionSymbol ContainingOperation => ContainingNode as IOperationDefinitionSymbol;

        public CompileTimeValue DefaultValue => Unscoped.DefaultValue;

        public bool IsInput => Unscoped.IsInput;

        public bool IsOutput => Unscoped.IsOutput;

        /// <summary>
        /// Derived from `Kind`, so it reflects a return pin that `GetKind` has turned into a state
        /// output.
        /// </summary>
        public bool IsState => Kind.HasFlagFast(ElementKind.StatePin);

        public bool IsSynchronous => Unscoped.IsSynchronous;

        public bool IsValid => Unscoped.IsValid;

        public int Ordinal => Unscoped.Ordinal;

        public ITypeSymbol Type => FType ?? (FType = GetForwardType(Unscoped.Type));

        /// <summary>
        /// Always null for this wrapper.
        /// </summary>
        public IPinDefinitionSymbol UnspecializedVersion => null;

        public PinVisibility Visibility => Unscoped.Visibility;

        public PinExpositionMode Exposition => Unscoped.Exposition;
        public PinGroupKind PinGroupKind => Unscoped.PinGroupKind;

        public int PinGroupDefaultCount => Unscoped.PinGroupDefaultCount;
        public ParameterModifier Modifier => Unscoped.Modifier;
        public string FragmentId => Unscoped.FragmentId;

        public override T Dispatch<T>(ISymbolVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }

        /// <summary>
        /// Maps the special names `this` and `return` to standard pin names; every other name is
        /// kept.
        /// </summary>
        string GetName()
        {
            // For example, `this` on an input becomes `MainInput`, and `return` of `=` or `!=`
            // becomes `ResultOutput`. For a non-static operation whose first input has the same
            // uninstantiated type as the return pin, `return` becomes `MainOutput` only if the
            // containing type is an immutable definition. Otherwise it becomes `ResultOutput`. If
            // there is no such first input or its type differs, the result is `ResultOutput`.
            string preferedName = Unscoped.Name switch
            {
                "this" when Unscoped.IsInput => NameAndVersion.MainInput,
                "this" => NameAndVersion.MainOutput,
                "return" when Unscoped.ContainingNode is IOperationDefinitionSymbol o && ((o.Name == "=") || (o.Name == "!=")) => NameAndVersion.ResultOutput,
                "return" when Unscoped.ContainingNode is IOperationDefinitionSymbol o => o.Inputs.FirstOrDefault() is not IPinDefinitionSymbol firstInput || !firstInput.Type.UninstantiateAndUnspecialize().Equals(Unscoped.Type.UninstantiateAndUnspecialize()) ? NameAndVersion.ResultOutput : o.IsStatic ? NameAndVersion.MainOutput : ContainingOperation.ContainingType?.IsImmutableDefinition ?? false ? NameAndVersion.MainOutput : NameAndVersion.ResultOutput,
                _ => Unscoped.Name
            };

            // Only a renamed pin can collide. If another pin on the same side of the node already
            // has the preferred name, the new name is built as a `NameAndVersion` from the
            // preferred and the original names.
            if (preferedName != Unscoped.Name)
            {
                if ((Unscoped.IsInput ? Unscoped.ContainingNode.Inputs : Unscoped.ContainingNode.Outputs).Any(p => p.Name == preferedName))
                    preferedName = new NameAndVersion(preferedName, Unscoped.Name);
            }

            return preferedName;
        }

        /// <summary>
        /// Treats a return pin as a state output only for a non-static operation whose scoped
        /// containing type is an immutable definition and whose return type equals the operation's
        /// containing type; every other pin keeps the wrapped kind.
        /// </summary>
        ElementKind GetKind()
        {
            if (Unscoped.Name == NameAndVersion.ReturnOutput)
            {
                if ((Unscoped.ContainingNode is IOperationDefinitionSymbol o) &&
                    !o.IsStatic &&
                    ContainingNode.ContainingType.IsImmutableDefinition)
                {
                    var t = o.ContainingType;
                    if (Unscoped.Name == NameAndVersion.ReturnOutput &&
                        Unscoped.Type.UninstantiateAndUnspecialize().Equals(t))
                    {
                        // For example, a non-static method on an immutable type that returns a
                        // modified copy of that type shows its return value as the state output.
                        return ElementKind.StateOutputPin;
                    }
                }
            }
            return Unscoped.Kind;
        }
    }
}
