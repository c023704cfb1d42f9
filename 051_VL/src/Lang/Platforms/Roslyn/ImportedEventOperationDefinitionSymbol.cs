/*
 * Turns an imported .NET event into a node definition whose outputs mirror an event-pattern
 * operation. GetFromEventPatternOperation works out the event's argument type, either from
 * EventHandler/EventHandler<T> or from a (sender, args) Invoke signature. It then picks the typed
 * or untyped, static or instance FromEventPattern node, instantiating the typed one for that
 * argument type. The result is cached in fromEventPatternOp and drives both CreateOutputs, which
 * copies its output pins, and GetIsUnused, which marks the node unused when no operation was
 * found. Instance events also get a state input and an optional state output of the containing
 * type.
 */
using VL.Core.Utils;
using System;
using System.Collections.Immutable;
using System.Linq;
using System.Text.Json;
using Microsoft.CodeAnalysis;
using VL.Core;
using VL.Lang.Symbols;
using VL.Model;
using static VL.Lang.Symbols.DummyExtensions;
using static VL.Lang.Symbols.NodeDefinitionExtensions;

namespace VL.Lang.Platforms.Roslyn
{
    sealed class ImportedEventOperationDefinitionSymbol : ImportedNodeDefinitionSymbol<IEventSymbol>, IOperationDefinitionSymbol
    {
        public ImportedEventOperationDefinitionSymbol(ImportedConcreteTypeSymbol containingType, IEventSymbol definition, Microsoft.CodeAnalysis.ISymbol containingMember = null) 
            : base(containingType, definition, containingMember)
        {
            Name = ImportHelper.GetNodeName(definition);
        }

        public override string Name { get; }

        public IOperationDefinitionSymbol ImplementationOf => Dummy.OperationDefinitionSymbol;

        public bool IsAbstract => false;

        public bool IsDefaultFragment => false;

        public override bool IsBoundToType => false;

        public bool IsOverride => false;

        public bool IsTracingEnabled => false;

        public bool IsVirtual => false;

        protected override ElementKind GetKind()
        {
            return ElementKind.OperationFlag;
        }

        public override MemberType MemberType => MemberType.EventBridge;

        /// <summary>
        /// Reuses the containing type's type parameters, so the node is generic exactly where its
        /// owning type is.
        /// </summary>
        public override ImmutableArray<VL.Lang.Symbols.ITypeParameterSymbol> TypeParameters => ContainingType.Parameters;

        /// <summary>
        /// Computed on first access and stored in fromEventPatternOp through
        /// InterlockedHelper.Init; later reads return the stored operation.
        /// </summary>
        IOperationDefinitionSymbol FromEventPatternOp => fromEventPatternOp ?? InterlockedHelper.Init(ref fromEventPatternOp, GetFromEventPatternOperation());

        protected override bool GetIsUnused()
        {
            // A Dummy operation means the event's delegate shape was not recognised, so the node
            // counts as unused whatever the base check says.
            return FromEventPatternOp.IsDummy() || base.GetIsUnused();
        }

        protected override bool GetTypesAreResolveable()
        {
            // Only the event's delegate type is checked; if Roslyn cannot resolve it, the node's
            // types are unresolvable.
            return Symbol.Type.TypeKind != TypeKind.Error;
        }

        public override T Dispatch<T>(ISymbolVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }

        IOperationDefinitionSymbol fromEventPatternOp;

        protected override ImmutableArray<IPinDefinitionSymbol> CreateInputs()
        {
            using var builder = VL.Core.Utils.Pooled.GetArrayBuilder<IPinDefinitionSymbol>();

            // A static event has no instance, so its node gets no inputs at all; an instance event
            // takes the owning object as a state input.
            if (!Symbol.IsStatic)
                builder.Value.Add(new Lang.Symbols.Mutable.PinDefinitionSymbol(this, ElementKind.StateInputPin, "Input", ContainingType.GetInstanceType()));

            return builder.ToImmutableAndFree();
        }

        protected override ImmutableArray<IPinDefinitionSymbol> CreateOutputs()
        {
            using var builder = VL.Core.Utils.Pooled.GetArrayBuilder<IPinDefinitionSymbol>();

            if (!Symbol.IsStatic)
                builder.Add(new Lang.Symbols.Mutable.PinDefinitionSymbol(this, ElementKind.StateOutputPin, "State Output", ContainingType.GetInstanceType()) { Visibility = PinVisibility.Optional });

            // Output pins are copied by name and type from the event-pattern operation, so the
            // node exposes whatever that operation yields for this argument type.
            foreach (var pin in FromEventPatternOp.Outputs)
                builder.Add(new Lang.Symbols.Mutable.PinDefinitionSymbol(this, ElementKind.OutputPin, pin.Name, pin.Type));

            return builder.ToImmutableAndFree();
        }

        IOperationDefinitionSymbol GetFromEventPatternOperation()
        {
            VL.Lang.Symbols.ITypeSymbol eventHandler = SymbolSourceProvider.GetTypeSymbol(typeof(System.EventHandler));
            VL.Lang.Symbols.ITypeSymbol eventHandlerT = SymbolSourceProvider.GetTypeSymbol(typeof(System.EventHandler<>));
            var concreteType = SymbolSourceProvider.GetTypeSymbol(Symbol.Type, false) as IConcreteTypeSymbol;

            // Null means no usable signature and leads to the Dummy result at the end;
            // Dummy.TypeSymbol means a handler was found but its argument type is unknown, which
            // selects the untyped operation.
            VL.Lang.Symbols.ITypeSymbol argumentType = null;
            // concreteType comes from an "as" cast, so a type that does not resolve to
            // IConcreteTypeSymbol falls through to the Invoke signature below.
            if (eventHandler.Equals(concreteType) || eventHandlerT.Equals(concreteType?.Definition))
            {
                // For EventHandler<T> this yields T; when Arguments is empty, Dummy.TypeSymbol is
                // used and the untyped operation is chosen below.
                argumentType = concreteType.Arguments.FirstOrDefault() ?? Dummy.TypeSymbol;
            }
            else
            {
                // Use invoke method signature
                var invokeMethod = Symbol.Type.GetMembers("Invoke").FirstOrDefault() as IMethodSymbol;
                if (invokeMethod != null)
                {
                    var parameters = invokeMethod.Parameters.ToArray();
                    // Only the (sender, args) shape qualifies: void Invoke(object sender, Foo e)
                    // yields Foo, while a ref or out parameter, a value-type sender or any other
                    // parameter count leaves argumentType null.
                    if (parameters.Length == 2 && parameters[0].Type.IsReferenceType && parameters[0].RefKind == RefKind.None && parameters[1].RefKind == RefKind.None)
                        argumentType = SymbolSourceProvider.GetTypeSymbol(parameters[1].Type, false);
                }
            }

            if (argumentType != null)
            {
                IOperationDefinitionSymbol operation;
                if (argumentType.IsNotDummy())
                {
                    // The static or instance variant follows whether the event itself is static.
                    if (IsStatic)
                        operation = SymbolSourceProvider.GetImportedNodeSymbol(SymbolSourceProvider.FromStaticEventPatternMethod, false);
                    else
                        operation = SymbolSourceProvider.GetImportedNodeSymbol(SymbolSourceProvider.FromEventPatternMethod, false);

                    // The generic event-pattern node is closed over argumentType so its outputs
                    // carry the concrete argument type.
                    operation = operation.Instantiate(argumentType) as IOperationDefinitionSymbol;
                }
                else
                {
                    if (IsStatic)
                        operation = SymbolSourceProvider.GetImportedNodeSymbol(SymbolSourceProvider.FromUntypedStaticEventPatternMethod, false);
                    else
                        operation = SymbolSourceProvider.GetImportedNodeSymbol(SymbolSourceProvider.FromUntypedEventPatternMethod, false);
                }
                return operation;
            }

            return Dummy.OperationDefinitionSymbol;
        }
    }
}
