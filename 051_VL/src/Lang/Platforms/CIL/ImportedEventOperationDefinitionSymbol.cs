/*
 * Exposes a CLR event as a node whose body is a generated patch that forwards to one of four
 * host-provided event-pattern operations. GetForwardedOperation picks the operation from whether
 * the event is static and whether a typed event argument can be derived from the delegate type.
 * GetBody wraps that operation in a patch, feeds its inputs with compile-time values or a state
 * pin, and mirrors its outputs. Inputs and outputs are read from Body, so reading pins first
 * builds the body, which in turn resolves ForwardedOperation; both results are stored in their
 * backing fields through InterlockedHelper.CacheNoLock.
 */
using System;
using System.Collections.Immutable;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Cci;
using VL.Model;
using VL.Lang.Symbols;

namespace VL.Lang.Platforms.CIL
{
    sealed class ImportedEventOperationDefinitionSymbol : ImportedNodeDefinitionSymbol, IOperationDefinitionSymbol
    {
        /// <summary>
        /// Backing fields for ForwardedOperation and Body, filled on first access.
        /// </summary>
        private IOperationDefinitionSymbol _forwardedOperation;
        private IPatchSymbol _body;

        public ImportedEventOperationDefinitionSymbol(ImportedConcreteTypeSymbol containingType, IEventDefinition definition, ITypeDefinitionMember containingMember = null)
            : base(containingType, definition, containingMember)
        {
        }
        public override IPatchSymbol Body => InterlockedHelper.CacheNoLock(ref _body, GetBody);

        public new IEventDefinition Definition => base.Definition as IEventDefinition;

        public override IOperationDefinitionSymbol ForwardedOperation => InterlockedHelper.CacheNoLock(ref _forwardedOperation, GetForwardedOperation);

        public IOperationDefinitionSymbol ImplementationOf => null;

        public override uint InternedKey => Definition.Adder.InternedKey;

        public bool IsAbstract => false;

        public override bool IsBoundToType => false;

        public bool IsInterfaceOperation => false;

        public bool IsStatic => Definition.Adder.IsStatic;

        public bool IsTracingEnabled => false;

        /// <summary>
        /// An event whose delegate type yields no usable argument gets the dummy operation here, so
        /// it is reported as unused.
        /// </summary>
        public override bool IsUnused => ForwardedOperation.IsDummy();

        public override ElementKind Kind => ElementKind.OperationFlag;

        /// <summary>
        /// The node takes its type parameters from the containing type, as the event itself
        /// declares none.
        /// </summary>
        public override ImmutableArray<ITypeParameterSymbol> TypeParameters => ContainingType.Parameters;

        public override T Dispatch<T>(ISymbolVisitor<T> visitor) => visitor.Visit((IOperationDefinitionSymbol)this);

        public override bool Equals(ImportedCategorizableSymbol other) => base.Equals(other as ImportedEventOperationDefinitionSymbol);

        protected override IEnumerable<IPinDefinitionSymbol> CreateInputs()
        {
            // Pins come from the generated body, so a dummy body gives whatever pins the dummy
            // patch exposes.
            return Body.Inputs.OfType<IPinDefinitionSymbol>();
        }

        protected override IEnumerable<IPinDefinitionSymbol> CreateOutputs()
        {
            return Body.Outputs.OfType<IPinDefinitionSymbol>();
        }

        protected override ImmutableArray<IPinDefinitionSymbol> CreateParameterPinMap() => ImmutableArray<IPinDefinitionSymbol>.Empty;

        IOperationDefinitionSymbol GetForwardedOperation()
        {
            var eventHandlerType = Importer.GetTypeSymbol(typeof(System.EventHandler));
            var eventHandlerOfTType = Importer.GetTypeSymbol(typeof(System.EventHandler<>));

            var type = (Importer.GetTypeSymbol(Definition.Type) as IConcreteTypeSymbol);
            ITypeSymbol argumentType = null;
            // For EventHandler<MouseEventArgs> the single type argument MouseEventArgs is taken;
            // the non-generic EventHandler has no arguments, so the dummy type is used and the
            // untyped variant is chosen below.
            if (eventHandlerType.Equals(type) || eventHandlerOfTType.Equals(type.Definition))
            {
                argumentType = type.Arguments.FirstOrDefault() ?? Dummy.TypeSymbol;
            }
            else
            {
                bool IsInvokeMethod(IMethodDefinition method) => method.Name.Value == "Invoke";

                // For other delegate types the signature is read from the Invoke method; when this
                // lookup yields null, argumentType stays null and the dummy operation is returned.
                var invokeMethod = Definition.Type.ResolvedType.Methods.Where(IsInvokeMethod).SingleOrDefaultIfNoneOrMany();
                if (invokeMethod is object)
                {
                    var parameters = invokeMethod.Parameters.ToArray();
                    // Only the (sender, args) shape is accepted: exactly two parameters, the first
                    // a reference type, neither passed by reference; any other signature leaves
                    // argumentType null.
                    if (parameters.Length == 2 && 
                        parameters[0].Type.ResolvedType.IsReferenceType &&
                        !parameters[0].IsByReference &&
                        !parameters[1].IsByReference)
                    {
                        argumentType = Importer.GetImportedTypeSymbol(parameters[1].Type);
                    }
                }
            }

            if (argumentType != null)
            {
                IOperationDefinitionSymbol symbol;
                // A real argument type selects the generic variant, and the dummy argument type
                // selects the untyped variant, which needs no instantiation.
                if (argumentType.IsNotDummy())
                {
                    if (IsStatic)
                        symbol = Importer.GetImportedNodeSymbol(Host.FromStaticEventPatternMethod);
                    else
                        symbol = Importer.GetImportedNodeSymbol(Host.FromEventPatternMethod);
                
                    // Fills the generic operation's type parameter with the event argument type,
                    // for example MouseEventArgs.
                    symbol = symbol.Instantiate(Dummy.Scope, argumentType) as IOperationDefinitionSymbol;
                }
                else
                {
                    if (IsStatic)
                        symbol = Importer.GetImportedNodeSymbol(Host.FromUntypedStaticEventPatternMethod);
                    else
                        symbol = Importer.GetImportedNodeSymbol(Host.FromUntypedEventPatternMethod);
                }

                return symbol;
            }

            return Dummy.OperationDefinitionSymbol;
        }

        /// <summary>
        /// Builds an independent patch owned by this symbol, holding one node for the forwarded
        /// operation.
        /// </summary>
        IPatchSymbol GetBody()
        {
            var forwardedOperation = ForwardedOperation;
            if (forwardedOperation.IsDummy())
                return Dummy.PatchSymbol;

            var result = new Mutable.PatchSymbol(ElementKind.IndependentPatchFlag, this, (string)NameAndVersion.Empty);
            var forwardedNode = new Mutable.NodeSymbol(result, forwardedOperation);
            result.Symbols.Add(forwardedNode);

            // i counts the forwarded operation's inputs, because the first input is wired
            // differently from the rest.
            var i = 0;
            if (IsStatic)
            {
                // First pad is type information
                // Otherwise pad name
                foreach (var input in forwardedOperation.Inputs)
                {
                    var inputPin = new Mutable.PinSymbol(forwardedNode, input);
                    forwardedNode.Symbols.Add(inputPin);

                    if (i == 0)
                    {
                        // For a static event Foo.Changed, input 0 receives the System.Type of Foo
                        // and each later input receives the string "Changed".
                        inputPin.Value = new Mutable.CompileTimeValueSymbol(this, Importer.GetImportedTypeSymbol(Host.PlatformType.SystemType), Host.GetClrType(Definition.ContainingType));
                    }
                    else
                    {
                        inputPin.Value = new Mutable.CompileTimeValueSymbol(this, Importer.GetImportedTypeSymbol(Host.PlatformType.SystemString), Definition.Name.Value);
                    }
                    i++;
                }
            }
            else
            {
                // First pad is "this" - and representation of exothermic state of node
                // Otherwise pad name
                Mutable.DataHubSymbol hub = null;
                foreach (var input in forwardedOperation.Inputs)
                {
                    var inputPin = new Mutable.PinSymbol(forwardedNode, input);
                    forwardedNode.Symbols.Add(inputPin);

                    if (i == 0)
                    {
                        // The first forwarded input is fed from a new state input pin of the
                        // containing instance type, which also serves as the hub for the state
                        // output.
                        var thisPin = new Mutable.PinDefinitionSymbol(result, ElementKind.StateInputPin, "Input", ContainingType.GetInstanceType(Dummy.Scope))
                        {
                            IsForeign = true
                        };
                        result.Symbols.Add(thisPin);

                        MutableSymbolHelpers.Connect(result, thisPin, inputPin);
                        hub = thisPin;
                    }
                    else
                    {
                        inputPin.Value = new Mutable.CompileTimeValueSymbol(this, Importer.GetImportedTypeSymbol(Host.PlatformType.SystemString), Definition.Name.Value);
                    }
                    i++;
                }

                // An optional state output is connected from the same hub, so the instance passes
                // through the node unchanged.
                var thisOutput = new Mutable.PinDefinitionSymbol(result, ElementKind.StateOutputPin, "State Output", ContainingType.GetInstanceType(Dummy.Scope))
                {
                    Visibility = PinVisibility.Optional,
                    IsForeign = true,
                };
                result.Symbols.Add(thisOutput);

                MutableSymbolHelpers.Connect(result, hub, thisOutput);
            }

            // Each forwarded output is exposed as a patch output pin with the same name and type
            // and connected to it.
            foreach (var output in forwardedOperation.Outputs)
            {
                var pin = new Mutable.PinSymbol(forwardedNode, output);
                forwardedNode.Symbols.Add(pin);

                var outputPin = new Mutable.PinDefinitionSymbol(result, ElementKind.OutputPin, output.Name, output.Type)
                {
                    IsForeign = true
                };
                result.Symbols.Add(outputPin);

                MutableSymbolHelpers.Connect(result, pin, outputPin);
            }

            return result;
        }
    }
}
