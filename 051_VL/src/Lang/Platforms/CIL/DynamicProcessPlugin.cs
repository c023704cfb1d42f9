/*
 * Presents a node description as a process node with two operations, Create and Update, and emits
 * the CIL that drives it. The process takes its pins from the Update operation. Create emits a
 * static call that builds the node from its factory type, name and category. Update writes each
 * bound input into the node's input list, calls its update method, then reads each output back
 * into the node's output pins. Both operations share the process's state type and message list.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Microsoft.Cci;
using Microsoft.Cci.MutableCodeModel;
using VL.Core;
using VL.Core.Diagnostics;
using VL.Lang.Symbols;
using VL.Model;

namespace VL.Lang.Platforms.CIL
{
    class DynamicProcessPlugin : IProcessPlugin
    {
        readonly Importer importer;
        readonly IVLNodeDescription nodeDescription;
        /// <summary>
        /// Filled lazily by Operations: index 0 is Create and index 1 is Update, and Inputs and
        /// Outputs rely on that order.
        /// </summary>
        ImmutableArray<INodePlugin> operations;
        /// <summary>
        /// Resolved on the first read of StateType and kept afterwards.
        /// </summary>
        IConcreteTypeSymbol stateType;

        public DynamicProcessPlugin(Importer importer, IVLNodeDescription nodeDescription)
        {
            this.importer = importer;
            this.nodeDescription = nodeDescription;

            Name = (NameAndVersion)nodeDescription.Name;
        }

        public NameAndVersion Name { get; }

        public string Category => nodeDescription.Category;

        public IVLNodeDescription NodeDescription => nodeDescription;

        public ElementKind Kind => ElementKind.ProcessNode;

        public bool ShowCategory => false;

        public IEnumerable<IPinDescription> Inputs
        {
            // Takes the Update operation's pins and drops any whose kind carries the StatePin
            // flag; the remaining pins are the ones built from the node description's inputs.
            get { return Operations[1].Inputs.Where(o => !o.Kind.HasFlagFast(ElementKind.StatePin)); }
        }

        /// <summary>
        /// Update has no state pin among its outputs, so its outputs are used as they are.
        /// </summary>
        public IEnumerable<IPinDescription> Outputs => Operations[1].Outputs;

        public IEnumerable<Message> Messages
        {
            get
            {
                // Each description message becomes a Message with a default location and empty
                // extra strings, and ToSeverity maps its type.
                foreach (var m in nodeDescription.Messages)
                    yield return new Message(default, ToSeverity(m.Type), m.Text, "", "", "");
            }
        }

        static MessageSeverity ToSeverity(MessageType type)
        {
            switch (type)
            {
                case MessageType.None:
                    return MessageSeverity.None;
                case MessageType.Debug:
                    return MessageSeverity.Debug;
                case MessageType.Info:
                    return MessageSeverity.Info;
                case MessageType.Warning:
                    return MessageSeverity.Warning;
                case MessageType.Error:
                    return MessageSeverity.Error;
                default:
                    // Any message type outside the five listed throws NotImplementedException,
                    // which surfaces only when Messages is enumerated, because it is a lazy
                    // iterator.
                    throw new System.NotImplementedException();
            }
        }

        public ImmutableArray<string> Tags => ImmutableArray<string>.Empty;

        public string Summary => default;

        public string Remarks => default;

        /// <summary>
        /// The host's node type is imported once. If it does not import as a concrete type symbol,
        /// Dummy.TypeSymbol is used instead, so the field is non-null after the first read and the
        /// lookup is not repeated.
        /// </summary>
        public IConcreteTypeSymbol StateType => stateType ?? (stateType = importer.GetTypeSymbol(importer.Host.NodeType) as IConcreteTypeSymbol ?? Dummy.TypeSymbol);

        /// <summary>
        /// Built once through GetOperations and cached in the operations field.
        /// </summary>
        public ImmutableArray<INodePlugin> Operations => InterlockedHelper.CacheNoLock(ref operations, GetOperations);

        IEnumerable<INodePlugin> IProcessPlugin.Operations => Operations;

        /// <summary>
        /// The yield order fixes the indices: Create at 0 and Update at 1.
        /// </summary>
        IEnumerable<INodePlugin> GetOperations()
        {
            yield return new CreateOperation(this);
            yield return new UpdateOperation(this);
        }

        /// <summary>
        /// Create operation: takes the node context and produces the process state.
        /// </summary>
        class CreateOperation : IEmittingPlugin
        {
            readonly DynamicProcessPlugin process;

            public CreateOperation(DynamicProcessPlugin process)
            {
                this.process = process;
            }

            public NameAndVersion Name => NameAndVersion.Create;

            public string Category => string.Empty;

            public ElementKind Kind => ElementKind.OperationNode;

            public bool ShowCategory => false;

            public IEnumerable<IPinDescription> Inputs
            {
                get
                {
                    yield return new PinDescription(ElementKind.InputPin, "Node Context", process.importer.PlatformTypes.NodeContext);
                }
            }

            public IEnumerable<IPinDescription> Outputs
            {
                get
                {
                    yield return new PinDescription(ElementKind.StateOutputPin, "Output", process.StateType);
                }
            }

            public IEnumerable<Message> Messages => process.Messages;

            public ImmutableArray<string> Tags => ImmutableArray<string>.Empty;

            public string Summary => default;

            public string Remarks => default;

            /// <summary>
            /// Builds a static call to the host's create-node-by-id method with four arguments: the
            /// context for this node's tracing id, the runtime type of the description's factory as
            /// a typeof, and the description's name and category as string constants.
            /// </summary>
            public void Emit(IPatchCompiler compiler, IPatchSymbol patch, INodeSymbol node, List<IStatement> statements)
            {
                var host = compiler.Host;
                var platformType = host.PlatformType;
                var nodeDescription = process.nodeDescription;

                var call = new MethodCall
                {
                    MethodToCall = host.CreateNodeByIdMethod,
                    IsStaticCall = true,
                    Type = host.CreateNodeByIdMethod.Type,
                    Arguments = new List<IExpression>(2)
                    {
                        Expr.GetContextFor(compiler, node.TracingId),
                        new TypeOf()
                        {
                            Type = platformType.SystemType,
                            TypeToGet = host.GetCciType(nodeDescription.Factory.GetType()),
                        },
                        new CompileTimeConstant
                        {
                            Type = platformType.SystemString,
                            Value = nodeDescription.Name,
                        },
                        new CompileTimeConstant
                        {
                            Type = platformType.SystemString,
                            Value = nodeDescription.Category,
                        },
                    }
                };
                // The call is bound to the single state output instead of being appended to
                // statements.
                compiler.Bind(node.Outputs[0], call);
            }
        }

        /// <summary>
        /// Update operation: the state input comes first, then one pin per description input, with
        /// one output pin per description output.
        /// </summary>
        class UpdateOperation : IEmittingPlugin
        {
            readonly DynamicProcessPlugin process;

            public UpdateOperation(DynamicProcessPlugin process)
            {
                this.process = process;
            }

            public NameAndVersion Name => NameAndVersion.Update;

            public string Category => string.Empty;

            public ElementKind Kind => ElementKind.OperationNode;

            public bool ShowCategory => false;

            public IEnumerable<IPinDescription> Inputs
            {
                get
                {
                    // Sits at input index 0, which Emit reads as the node expression; this shifts
                    // every description input up by one.
                    yield return new PinDescription(ElementKind.StateInputPin, "State Input", process.StateType);

                    foreach (var input in process.nodeDescription.Inputs)
                        yield return new PinDescription(ElementKind.InputPin, input.Name, process.importer.GetTypeSymbol(input.Type)) { DefaultValue = input.DefaultValue };
                }
            }

            public IEnumerable<IPinDescription> Outputs
            {
                get
                {
                    foreach (var output in process.nodeDescription.Outputs)
                        yield return new PinDescription(ElementKind.OutputPin, output.Name, process.importer.GetTypeSymbol(output.Type));
                }
            }

            public IEnumerable<Message> Messages => process.Messages;

            public ImmutableArray<string> Tags => ImmutableArray<string>.Empty;

            public string Summary => default;

            public string Remarks => default;

            /// <summary>
            /// Order matters here: input values are written before the update call and outputs are
            /// read after it, so the values read are the ones the update produced from the new
            /// inputs.
            /// </summary>
            public void Emit(IPatchCompiler compiler, IPatchSymbol patch, INodeSymbol node, List<IStatement> statements)
            {
                var host = compiler.Host;
                var platformType = host.PlatformType;
                var nodeDescription = process.nodeDescription;

                var inputDescriptions = nodeDescription.Inputs;
                var nodeExpression = compiler.GetExpression(node.Inputs[0]);
                // Fetches the node's input collection once into a local named inputs, and each
                // loop step indexes that local.
                var inputs = Expr.DefineLocal(compiler, statements, "inputs", Expr.Call(nodeExpression, host.NodeInputsGetter, host, Array.Empty<IExpression>()));
                for (int i = 0; i < inputDescriptions.Count; i++)
                {
                    // Node pin i + 1 feeds description input i because pin 0 is the state. For
                    // example, with node pins [state, a, b], a goes to index 0 and b to index 1.
                    // The loop stops at the first missing pin and leaves any later inputs
                    // untouched.
                    var pin = node.Inputs.ElementAtOrDefault(i + 1);
                    if (pin == null)
                        break;
                    var index = new CompileTimeConstant
                    {
                        Type = platformType.SystemInt32,
                        Value = i,
                    };
                    var value = compiler.GetExpression(pin);
                    // Each value is boxed and assigned through the pin value setter on inputs[i].
                    Expr.Add(statements, Expr.Call(Expr.Index(inputs, index, compiler), host.PinValueSetter, host, new IExpression[] { Expr.Box(value, host.PlatformType) }));
                }

                // A virtual call on the state expression, so the node's own override of the update
                // method runs.
                var update = new MethodCall
                {
                    IsVirtualCall = true,
                    MethodToCall = host.UpdateNodeMethod,
                    ThisArgument = compiler.GetExpression(node.Inputs[0]),
                    Type = host.UpdateNodeMethod.Type,
                };
                Expr.Add(statements, update);

                var outputDescriptions = nodeDescription.Outputs;
                var outputs = Expr.DefineLocal(compiler, statements, "outputs", Expr.Call(nodeExpression, host.NodeOutputsGetter, host, Array.Empty<IExpression>()));
                for (int i = 0; i < outputDescriptions.Count; i++)
                {
                    // Outputs have no state pin, so node output i maps straight to description
                    // output i; the loop stops at the first missing pin.
                    var pin = node.Outputs.ElementAtOrDefault(i);
                    if (pin == null)
                        break;
                    var type = compiler.GetType(pin.Type);
                    var index = new CompileTimeConstant
                    {
                        Type = platformType.SystemInt32,
                        Value = i,
                    };
                    var value = Expr.Call(Expr.Index(outputs, index, compiler), host.PinValueGetter, host, Array.Empty<IExpression>());
                    // The boxed value from the pin's getter is converted to the pin's resolved
                    // type and bound to that pin.
                    compiler.Bind(pin, Expr.Convert(value, type.ResolvedType, compiler, true));
                }
            }
        }
    }
}
