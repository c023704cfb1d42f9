/*
 * Derives a process's operations, type parameters, node parameters and pins from the operations it
 * contains. GetInstancedOperations specializes each raw operation to the process. It then requires
 * the state types of successive operations to be equal and unifies every operation under those
 * constraints. GetInputs and GetOutputs walk process.Operations in order and keep the first pin of
 * each name. Each kept pin is wrapped in ProcessPinDefinitionSymbol, which forwards everything to
 * the original pin but reports the process as its container and the operation name as its fragment
 * id. Inputs also gain a Boolean apply pin for each bypassable operation, and outputs can begin
 * with a state output pin.
 */
using VL.Core;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using VL.Model;
using VL.Core.Utils;
using VL.Core.Diagnostics;

namespace VL.Lang.Symbols
{
    static class ProcessUtils
    {
        public static ImmutableArray<IOperationDefinitionSymbol> GetInstancedOperations(this IProcessDefinitionSymbol process, IEnumerable<IOperationDefinitionSymbol> rawOperations)
        {
            // This code creates for each process operation a temporary clone with typevars instanced as process typevars.
            // After that it unifies all operations according to the process state constraints:
            // Each operation which operates on the process state must type it the same way!

            ITypeSymbol? lastState = null;
            // The constraint list is disposed when the method ends. The array builder is released
            // by ToImmutableAndFree at the return.
            using var constraints = Pooled.GetList<TypeConstraint>();
            var operationsInstanced = Pooled.GetArrayBuilder<IOperationDefinitionSymbol>();

            foreach (var op in rawOperations)
            {
                var opInstanced = op.SpecializeAndInstantiateIfNecessary(process) as IOperationDefinitionSymbol;
                operationsInstanced.Add(opInstanced);

                // The state type comes from the state input, or from the state output when there
                // is no state input. An operation with neither adds no constraint and leaves
                // lastState unchanged.
                var state = (opInstanced!.GetStateInput() ?? opInstanced.GetStateOutput())?.Type;
                if (state != null)
                {
                    // Constraints only link neighbouring stateful operations. For states A, B and
                    // C this gives A=B and B=C, which together force all three to be equal.
                    if (lastState != null)
                    {
                        constraints.Add(
                            new TypeConstraint(
                                lastState,
                                state,
                                TypeConstraintRelation.Equal,
                                process,
                                ConstraintReason.ProcessNodeState));
                    }

                    lastState = state;
                }
            }

            var instance = new TypeUnification(
                constraints.Value, 
                true, 
                true);
            for (int i = 0; i < operationsInstanced.Value.Count; i++)
            {
                // Each entry is replaced in place by its unified version, so the result keeps the
                // order of rawOperations.
                operationsInstanced.Value[i] = instance.Unify((INodeDefinitionSymbol)operationsInstanced.Value[i]) as IOperationDefinitionSymbol;
            }

            // By default cat.Operations would do further specialisations which means the state input and output
            // would not unify anymore.
            return operationsInstanced.ToImmutableAndFree();
        }

        public static ImmutableArray<ITypeParameterSymbol> GetTypeParameters(this IProcessDefinitionSymbol process)
        {
            // The hash set merges type parameters that appear on several pins or operations into
            // one entry.
            var typeparams = Pooled.GetHashSet<ITypeParameterSymbol>();
            foreach (var op in process.Operations)
                foreach (var pin in op.GetPins())
                    pin.Type.GetAllTypeVars(true, typeparams.Value);
            return typeparams.ToImmutableArrayAndFree();
        }

        public static ImmutableArray<INodeDefinitionSymbol> GetNodeParameters(this IProcessDefinitionSymbol process)
        {
            var parameters = Pooled.GetHashSet<INodeDefinitionSymbol>();
            // Node parameters repeated across operations are stored once.
            foreach (var op in process.Operations)
                parameters.Value.AddRange(op.NodeParameters);
            return parameters.ToImmutableArrayAndFree();
        }

        public static ImmutableArray<IPinDefinitionSymbol> GetInputs(this IProcessDefinitionSymbol process, IPlatformTypes platformTypes)
        {
            var result = Pooled.GetArrayBuilder<IPinDefinitionSymbol>();
            // consumedNames is shared by every operation and by the apply pins. An input whose
            // name was already taken, by an earlier input or by an apply pin, is skipped, so the
            // first one wins.
            using var consumedNames = Pooled.GetHashSet<string>();
            foreach (var operation in process.Operations)
            {
                foreach (var p in operation.Inputs)
                {
                    // State inputs are never exposed as process inputs.
                    if (p.IsState == false)
                    {
                        if (consumedNames.Value.Add(p.Name))
                        {
                            result.Add(new ProcessPinDefinitionSymbol(process, p, fragmentId: operation.Name));
                        }
                    }
                }

                AddApplyPin_DefaultsToFalse_DefaultToTrueForUpdate();

                void AddApplyPin_DefaultsToFalse_DefaultToTrueForUpdate()
                {
                    // The apply pin is named after the operation and is added only for operations
                    // that support bypass and whose name is still free. It defaults to true for an
                    // operation whose name part is "Update" or that has any non-state input. An
                    // operation with only a state input and another name defaults to false and
                    // stays visible on the node. One with real inputs is shown only in the patch
                    // editor.
                    if (operation.SupportsByPass() && 
                        consumedNames.Value.Add(operation.Name))
                    {
                        result.Add(
                            new VL.Lang.Symbols.Mutable.PinDefinitionSymbol(process, ElementKind.ApplyPin, operation.Name, platformTypes.Boolean)
                            {
                                Value = CompileTimeValue.From(operation.Name.NamePart == "Update" || operation.Inputs.Any(p => !p.IsState)),
                                Visibility = operation.Inputs.Count(p => !p.IsState) > 0 ? PinVisibility.OnlyInPatchEditor : PinVisibility.Show,
                                FragmentId = operation.Name
                            });
                    }
                }
            }
            // Pins appear in operation order, each operation's inputs followed by its apply pin.
            return result.ToImmutableAndFree();
        }

        public static ImmutableArray<IPinDefinitionSymbol> GetOutputs(this IProcessDefinitionSymbol process, bool hasStateOutput, bool stateOutputIsVisible)
        {
            var result = Pooled.GetArrayBuilder<IPinDefinitionSymbol>();
            using var consumedNames = Pooled.GetHashSet<string>();
            // isSynchronousStateOutput is true when some operation already has a non-state output
            // named "Output". In that case the state pin is called "State Output" to avoid a
            // clash. consumedNames is still empty here, so this Add always succeeds.
            if (hasStateOutput)
            {
                // Create output pin for state
                bool isSynchronousStateOutput = process
                    .Operations.Any(o => o.Outputs.Any(p => p.Name == "Output" && p.IsState == false));
                var name = isSynchronousStateOutput ? "State Output" : "Output";
                if (consumedNames.Value.Add(name))
                {
                    result.Add(
                         new VL.Lang.Symbols.Mutable.PinDefinitionSymbol(
                             process,
                             ElementKind.StateOutputPin,
                             isSynchronousStateOutput ? "State Output" : "Output",
                             process.StateType)
                         {
                             TracingId = process.TracingId,
                             IsSynchronous = false,
                             Visibility = stateOutputIsVisible ? PinVisibility.Show : PinVisibility.OnlyInPatchEditor
                         });
                }
            }

            foreach (var operation in process.Operations)
            {
                foreach (var p in operation.Outputs)
                {
                    // Non-state outputs are deduplicated by name across operations and against the
                    // state output's name.
                    if (p.IsState == false && consumedNames.Value.Add(p.Name))
                    {
                        result.Add(new ProcessPinDefinitionSymbol(process, p, fragmentId: operation.Name));
                    }
                }
            }
            return result.ToImmutableAndFree();
        }

        public static IConcreteTypeSymbol GetStateType(IProcessDefinitionSymbol process)
        {
            // The first output of the first operation gives the state type. If there are no
            // operations, the first operation has no outputs, or the type is not concrete, the
            // result is Dummy.TypeSymbol.
            var createOp = process.Operations.ElementAtOrDefault(0);
            return createOp?.Outputs.ElementAtOrDefault(0)?.Type as IConcreteTypeSymbol ?? Dummy.TypeSymbol;
        }

        public static ImmutableArray<ElementKind> GetApplicationKinds(this IProcessDefinitionSymbol process)
            => PatchedSymbolExtensions.GetApplicationKinds(process, ElementKind.ProcessNode).ToImmutableArray();

        public static string GetNameOfBackingField(UniqueId uniqueId)
        {
            // The field name is the fixed prefix "__p_" followed by the ElementId of the given id.
            return "__p_" + uniqueId.ElementId;
        }

        /// <summary>
        /// A read-only view of an operation's pin as a pin of the whole process. Its only own state
        /// is the containing process and the fragment id. Every other member reads through to the
        /// original pin, while Parent and SymbolSource come from the process.
        /// </summary>
        internal sealed class ProcessPinDefinitionSymbol : IPinDefinitionSymbol
        {
            global::VL.Lang.Symbols.IPatchSymbol? global::VL.Lang.Symbols.ISymbol.AssignedTo => global::VL.Lang.Symbols.ISymbolDefaults.AssignedTo(this);

            private readonly IPinDefinitionSymbol OriginalPin;

            public ProcessPinDefinitionSymbol(IProcessDefinitionSymbol parent, IPinDefinitionSymbol pin, string? fragmentId)
            {
                this.ContainingNode = parent;
                OriginalPin = pin;
                FragmentId = fragmentId;
            }

            public CompileTimeValue DefaultValue => OriginalPin.DefaultValue;
            public bool IsInput => OriginalPin.IsInput;
            public bool IsOutput => OriginalPin.IsOutput;
            public bool IsState => OriginalPin.IsState;
            public bool IsSynchronous => OriginalPin.IsSynchronous;
            public bool IsValid => OriginalPin.IsValid;
            public INodeDefinitionSymbol ContainingNode { get; }
            public ITypeSymbol Type => OriginalPin.Type;
            public IPinDefinitionSymbol UnspecializedVersion => OriginalPin.UnspecializedVersion;
            public PinVisibility Visibility => OriginalPin.Visibility;
            public PinExpositionMode Exposition => OriginalPin.Exposition;
            public PinGroupKind PinGroupKind => OriginalPin.PinGroupKind;
            public int PinGroupDefaultCount => OriginalPin.PinGroupDefaultCount;
            public PinGroupEditModes? PinGroupEditMode => OriginalPin.PinGroupEditMode;
            public ParameterModifier Modifier => OriginalPin.Modifier;
            public string? FragmentId { get; }
            public string Name => OriginalPin.Name;
            public int Ordinal => OriginalPin.Ordinal;
            public string? MetadataName => OriginalPin.MetadataName;
            public uint TracingId => OriginalPin.TracingId;
            public UniqueId UniqueId => OriginalPin.UniqueId;
            public IElement? Element => OriginalPin.Element;
            public bool IsUnused => OriginalPin.IsUnused;
            public ElementKind Kind => OriginalPin.Kind;
            public ISymbol Parent => ContainingNode;
            public ISymbolSource SymbolSource => ContainingNode.SymbolSource;
            public string? Summary => OriginalPin.Summary;
            public string? Remarks => OriginalPin.Remarks;
            public ImmutableArray<AttributeData> Attributes => OriginalPin.Attributes;
            /// <summary>
            /// Dispatch sends the visitor to the original pin rather than to this wrapper.
            /// </summary>
            public T Dispatch<T>(ISymbolVisitor<T> visitor) => OriginalPin.Dispatch(visitor);
        }
    }
}
