/*
 * Wraps a runtime node description as a process node whose behaviour is split into operation
 * plugins, each of which writes C# statements through Roslyn syntax factories. The operation list
 * is built lazily and in a fixed order. Create always comes first. A plain description then gets
 * one Update operation. A fragmented one gets one Set per description input and then one Get per
 * description output, in declaration order. Create's Emit binds a local holding the node instance
 * to its state output. Every later operation reads that instance from its first input and passes
 * it on unchanged through its first output.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using VL.AppServices;
using VL.Core;
using VL.Core.Diagnostics;
using VL.Core.Utils;
using VL.Lang.Platforms.Roslyn;
using VL.Lang.Symbols;
using VL.Model;
using Message = VL.Lang.Symbols.Message;

namespace VL.Lang.Platforms
{
    /// <summary>
    /// The name is taken from the description once at construction, while Category and the other
    /// info properties read the description on each access.
    /// </summary>
    class DynamicProcessPlugin : NodePluginBase, IProcessPlugin
    {
        readonly IPlatformTypes platformTypes;
        /// <summary>
        /// Stays default until Operations is first read; IsDefault is the marker that the list has
        /// not been built yet.
        /// </summary>
        ImmutableArray<INodePlugin> operations;

        public DynamicProcessPlugin(IPlatformTypes platformTypes, IVLNodeDescription nodeDescription)
        {
            this.platformTypes = platformTypes;
            NodeDescription = nodeDescription;
            Name = nodeDescription.Name;
        }

        public override NameAndVersion Name { get; }

        public override string Category => NodeDescription.Category;

        public IVLNodeDescription NodeDescription { get; }

        public bool IsFragmented => NodeDescription.Fragmented;

        public override ElementKind Kind => ElementKind.ProcessNode;

        public override IEnumerable<PinDescription> Inputs
        {
            get
            {
                // The process-level pins hide every state pin, so the user only sees the data pins
                // of the operations after Create.
                if (NodeDescription.Fragmented)
                {
                    // Operations[0] is Create, so Skip(1) covers the Set and Get fragments. Get
                    // operations have only a state input, so only Set pins survive the filter. For
                    // example, inputs A and B with output X give Create, SetA, SetB, GetX, and
                    // this yields A then B.
                    return Operations.Skip(1).SelectMany(op => op.Inputs.Where(p => !p.Kind.HasFlagFast(ElementKind.StatePin)));
                }
                else
                {
                    // Without fragmentation, Operations is exactly Create and Update, so index 1
                    // is Update and its inputs minus "State Input" are the description's inputs.
                    return Operations[1].Inputs.Where(o => !o.Kind.HasFlagFast(ElementKind.StatePin));
                }
            }
        }

        public override IEnumerable<PinDescription> Outputs
        {
            get
            {
                if (NodeDescription.Fragmented)
                {
                    // Set operations output only their state pin, so in the fragmented case only
                    // the data pins of the Get operations remain here.
                    return Operations.Skip(1).SelectMany(op => op.Outputs.Where(p => !p.Kind.HasFlagFast(ElementKind.StatePin)));
                }
                else
                {
                    return Operations[1].Outputs.Where(p => !p.Kind.HasFlagFast(ElementKind.StatePin));
                }
            }
        }

        public override ImmutableArray<Message> Messages
        {
            get
            {
                // Built anew on every read; the pooled builder is returned to the pool by
                // ToImmutableAndFree, and only severity and text are carried over, with the other
                // three fields left empty.
                var builder = Pooled.GetArrayBuilder<Message>();
                foreach (var message in NodeDescription.Messages)
                    builder.Add(new Message(ToSeverity(message.Type), message.Text, "", "", ""));
                return builder.ToImmutableAndFree();
            }
        }

        /// <summary>
        /// Maps each diagnostics message type one-to-one; any other enum value throws instead of
        /// being guessed.
        /// </summary>
        static MessageSeverity ToSeverity(Core.Diagnostics.MessageType type)
        {
            switch (type)
            {
                case Core.Diagnostics.MessageType.Debug: return MessageSeverity.Debug;
                case Core.Diagnostics.MessageType.Info: return MessageSeverity.Info;
                case Core.Diagnostics.MessageType.Warning: return MessageSeverity.Warning;
                case Core.Diagnostics.MessageType.Suggestion: return MessageSeverity.Suggestion;
                case Core.Diagnostics.MessageType.Error: return MessageSeverity.Error;
                default:
                    throw new ArgumentOutOfRangeException(nameof(type));
            }
        }

        public override string Summary
        {
            // Null when the description does not implement IInfo; Remarks below follows the same
            // rule.
            get => (NodeDescription as IInfo)?.Summary;
        }

        public override string Remarks
        {
            get => (NodeDescription as IInfo)?.Remarks;
        }

        public override ImmutableArray<string> Tags
        {
            // Falls back to the base's empty array when the description is not ITaggedInfo or its
            // Tags are null.
            get => (NodeDescription as ITaggedInfo)?.Tags ?? base.Tags;
        }

        /// <summary>
        /// Every state pin of every operation uses this type, so the instance flows between
        /// operations as an IVLNode.
        /// </summary>
        public Type StateType => typeof(IVLNode);

        public ImmutableArray<INodePlugin> Operations
        {
            // On the first read the default field is handed the GetOperations sequence through
            // Init; once set, the stored array is returned as is.
            get => operations.IsDefault ? operations.Init(GetOperations()) : operations;
        }

        IEnumerable<INodePlugin> IProcessPlugin.Operations => Operations;

        /// <summary>
        /// The order is relied on elsewhere: Inputs and Outputs assume Create sits at index 0 and,
        /// without fragmentation, Update at index 1. The running counters give each Set or Get the
        /// position of its pin in the description, and that position is later emitted as the
        /// Inputs[index] or Outputs[index] literal.
        /// </summary>
        IEnumerable<INodePlugin> GetOperations()
        {
            yield return new CreateOperation(this);

            if (NodeDescription.Fragmented)
            {
                var inputIndex = 0;
                foreach (var inputPin in NodeDescription.Inputs)
                {
                    yield return new SetOperation(this, inputPin, inputIndex++);
                }

                var outputIndex = 0;
                foreach (var outputPin in NodeDescription.Outputs)
                {
                    yield return new GetOperation(this, outputPin, outputIndex++);
                }
            }
            else
            {
                yield return new UpdateOperation(this);
            }
        }

        /// <summary>
        /// Takes the node context and produces the state. It has no data pins, so the process-level
        /// pin lists skip it.
        /// </summary>
        class CreateOperation : NodePluginBase, IEmittingPlugin
        {
            readonly DynamicProcessPlugin process;

            public CreateOperation(DynamicProcessPlugin process) => this.process = process;

            public override NameAndVersion Name => NameAndVersion.Create;

            public override string Category => string.Empty;

            public override ElementKind Kind => ElementKind.OperationNode;

            public override IEnumerable<PinDescription> Inputs
            {
                get
                {
                    // FragmentId ties the pin to the operation that declares it; every pin built
                    // in this file is tagged this way.
                    yield return new PinDescription(ElementKind.InputPin, "Node Context", typeof(NodeContext), null) { FragmentId = Name };
                }
            }

            public override IEnumerable<PinDescription> Outputs
            {
                get
                {
                    yield return new PinDescription(ElementKind.StateOutputPin, "Output", process.StateType, null) { FragmentId = Name };
                }
            }

            public override ImmutableArray<Message> Messages => process.Messages;

            public override string Summary => null;

            /// <summary>
            /// Emits roughly "var nodeN = CompilationHelper.CreateNodeById(context, name,
            /// category);" using the compiler's context for this node's unique id. It then binds
            /// output pin 0 to that local, so downstream state inputs resolve to the created
            /// instance.
            /// </summary>
            public void Emit(IRoslynPatchCompiler compiler, IPatchSymbol patch, INodeSymbol node, List<StatementSyntax> syntaxNodes, IBorderControlPointSymbol cp = null)
            {
                var nodeDescription = process.NodeDescription;

                // GenerateLocalName is used so that several process nodes in one patch do not
                // clash on the local's name.
                var id = compiler.GenerateLocalName("node");
                syntaxNodes.Add(
                    SyntaxFactoryUtils.LocalDeclarationStatement(id,
                        SyntaxFactoryUtils.InvocationExpression(
                            SyntaxFactoryUtils.MemberAccessExpression(compiler.GetTypeExpression(typeof(CompilationHelper)), "CreateNodeById"),
                            SyntaxFactory.Argument(compiler.GetContextFor(node.UniqueId)),
                            SyntaxFactory.Argument(SyntaxFactoryUtils.LiteralExpression(nodeDescription.Name)),
                            SyntaxFactory.Argument(SyntaxFactoryUtils.LiteralExpression(nodeDescription.Category))
                            )
                        )
                    );

                var outputPin = node.Outputs[0];
                compiler.Bind(outputPin, compiler.IdentifierName(id));
            }
        }

        /// <summary>
        /// Used only for non-fragmented descriptions. Its pins are the state pin followed by every
        /// description pin, so node pin i+1 corresponds to description pin i.
        /// </summary>
        class UpdateOperation : NodePluginBase, IEmittingPlugin
        {
            readonly DynamicProcessPlugin process;

            public UpdateOperation(DynamicProcessPlugin process) => this.process = process;

            public override NameAndVersion Name => NameAndVersion.Update;

            public override string Category => string.Empty;

            public override ElementKind Kind => ElementKind.OperationNode;

            public override IEnumerable<PinDescription> Inputs
            {
                get
                {
                    yield return new PinDescription(ElementKind.StateInputPin, "State Input", process.StateType, null) { FragmentId = Name };

                    foreach (var inputPin in process.NodeDescription.Inputs)
                    {
                        // Converts the description's pin into a compiler pin of the given kind,
                        // tagged with this operation's name.
                        yield return PinDescription.FromVLPinDescription(inputPin, ElementKind.InputPin, Name);
                    }
                }
            }

            public override IEnumerable<PinDescription> Outputs
            {
                get
                {
                    yield return new PinDescription(ElementKind.StateOutputPin, "State Output", process.StateType, null) { FragmentId = Name };

                    foreach (var outputPin in process.NodeDescription.Outputs)
                    {
                        yield return PinDescription.FromVLPinDescription(outputPin, ElementKind.OutputPin, Name);
                    }
                }
            }

            public override ImmutableArray<Message> Messages => process.Messages;

            public override string Summary => null;

            /// <summary>
            /// The statement order matters. Inputs are written before Update is called so the call
            /// sees the current values, and outputs are read after it so they reflect the result.
            /// The state output is bound to the same expression as the state input, passing the
            /// instance through.
            /// </summary>
            public void Emit(IRoslynPatchCompiler compiler, IPatchSymbol patch, INodeSymbol node, List<StatementSyntax> syntaxNodes, IBorderControlPointSymbol cp = null)
            {
                var nodeDescription = process.NodeDescription;

                // Pin 0 is the "State Input" declared first in Inputs.
                var processPin = node.Inputs[0];
                var processExpr = compiler.GetExpression(processPin);

                if (!nodeDescription.Fragmented)
                {
                    // var inputs = process.Inputs;
                    var inputsId = compiler.GenerateLocalName("inputs");
                    // The Inputs collection is stored in a local once, so each write indexes that
                    // local rather than re-reading the member.
                    syntaxNodes.Add(SyntaxFactoryUtils.LocalDeclarationStatement(inputsId,
                        SyntaxFactoryUtils.MemberAccessExpression(processExpr, "Inputs")));

                    var inputsExpr = compiler.IdentifierName(inputsId);

                    // Writes stop at the first missing node pin. For example, with 3 description
                    // inputs but only 2 data pins on the node, inputs[0] and inputs[1] are written
                    // and the loop breaks at i = 2.
                    for (int i = 0; i < nodeDescription.Inputs.Count; i++)
                    {
                        var inputPin = node.Inputs.ElementAtOrDefault(i + 1);
                        if (inputPin is null)
                            break;

                        // The pin expression is passed by ref to WritePin in the statement built
                        // below.
                        var inputPinExpr = compiler.GetExpression(inputPin);

                        // CompilationHelper.WritePin(inputs[i], ref inputPin)
                        syntaxNodes.Add(
                            SyntaxFactory.ExpressionStatement(
                                SyntaxFactoryUtils.InvocationExpression(
                                    SyntaxFactoryUtils.MemberAccessExpression(compiler.GetTypeExpression(typeof(CompilationHelper)), "WritePin"),
                                    SyntaxFactory.Argument(
                                        SyntaxFactoryUtils.ElementAccessExpression(
                                            inputsExpr,
                                            SyntaxFactory.Argument(
                                                SyntaxFactoryUtils.LiteralExpression(i)))),
                                    SyntaxFactoryUtils.Argument(RefKind.Ref, inputPinExpr)
                                )));
                    }
                }

                // Update
                syntaxNodes.Add(
                    SyntaxFactory.ExpressionStatement(
                        SyntaxFactory.InvocationExpression(
                            SyntaxFactoryUtils.MemberAccessExpression(processExpr, "Update")
                        )
                    )
                );

                // process
                var processOutPin = node.Outputs[0];
                // Binding before the output reads is safe because processExpr itself does not
                // change; the reads below still use the Outputs local.
                compiler.Bind(processOutPin, processExpr);

                if (!nodeDescription.Fragmented)
                {
                    // var outputs = process.Outputs;
                    var outputsId = compiler.GenerateLocalName("outputs");
                    syntaxNodes.Add(SyntaxFactoryUtils.LocalDeclarationStatement(outputsId,
                        SyntaxFactoryUtils.MemberAccessExpression(processExpr, "Outputs")));

                    var outputsExpr = compiler.IdentifierName(outputsId);

                    // Mirrors the input loop with an offset of one. Each output gets its own "out"
                    // local, declared in the call with the node pin's type.
                    for (int i = 0; i < nodeDescription.Outputs.Count; i++)
                    {
                        var outputPin = node.Outputs.ElementAtOrDefault(i + 1);
                        if (outputPin is null)
                            break;

                        // CompilationHelper.ReadPin(outputs[i], out var outputVar)
                        var outputVarName = compiler.GenerateLocalName("out");
                        syntaxNodes.Add(
                            SyntaxFactory.ExpressionStatement(
                                SyntaxFactoryUtils.InvocationExpression(
                                    SyntaxFactoryUtils.MemberAccessExpression(compiler.GetTypeExpression(typeof(CompilationHelper)), "ReadPin"),
                                    SyntaxFactory.Argument(
                                        SyntaxFactoryUtils.ElementAccessExpression(
                                            outputsExpr,
                                            SyntaxFactory.Argument(
                                                SyntaxFactoryUtils.LiteralExpression(i)))),
                                    SyntaxFactoryUtils.Argument(RefKind.Out, SyntaxFactory.DeclarationExpression(compiler.GetTypeExpression(outputPin.Type), SyntaxFactory.SingleVariableDesignation(SyntaxFactoryUtils.SafeIdentifier(outputVarName))))
                                )));

                        var outputVarExpr = compiler.IdentifierName(outputVarName);

                        // Downstream consumers of this output pin now resolve to the out local
                        // filled by ReadPin.
                        compiler.Bind(outputPin, outputVarExpr);
                    }
                }
            }
        }

        /// <summary>
        /// Writes a single description input on an existing instance. Its index is the pin's
        /// position in the description's input list.
        /// </summary>
        class SetOperation : NodePluginBase, IEmittingPlugin
        {
            readonly DynamicProcessPlugin process;
            readonly IVLPinDescription pin;
            readonly int index;

            public SetOperation(DynamicProcessPlugin process, IVLPinDescription pin, int index)
            {
                this.process = process;
                this.pin = pin;
                this.index = index;
            }

            /// <summary>
            /// The name is "Set" followed by the pin name with no version, so a pin named Speed
            /// yields SetSpeed.
            /// </summary>
            public override NameAndVersion Name => new NameAndVersion("Set" + pin.Name, null);

            public override string Category => string.Empty;

            public override ElementKind Kind => ElementKind.OperationNode;

            public override IEnumerable<PinDescription> Inputs
            {
                get
                {
                    yield return new PinDescription(ElementKind.StateInputPin, "State Input", process.StateType, null) { FragmentId = Name };
                    yield return PinDescription.FromVLPinDescription(pin, ElementKind.InputPin, Name);
                }
            }

            public override IEnumerable<PinDescription> Outputs
            {
                get
                {
                    yield return new PinDescription(ElementKind.StateOutputPin, "State Output", process.StateType, null) { FragmentId = Name };
                }
            }

            /// <summary>
            /// Unlike Create and Update, fragment operations carry no messages of their own.
            /// </summary>
            public override ImmutableArray<Message> Messages => ImmutableArray<Message>.Empty;

            public override string Summary => null;

            /// <summary>
            /// Indexes the instance's Inputs member directly instead of caching it in a local. When
            /// the node has no data pin, nothing is written, but the state is still passed through.
            /// </summary>
            public void Emit(IRoslynPatchCompiler compiler, IPatchSymbol patch, INodeSymbol node, List<StatementSyntax> syntaxNodes, IBorderControlPointSymbol cp = null)
            {
                // Pin 0 is the state input, i.e. the instance created by Create and possibly
                // passed on by earlier fragments.
                var paramsExpr = compiler.GetExpression(node.Inputs[0]);
                var inputsExpr = SyntaxFactoryUtils.MemberAccessExpression(paramsExpr, "Inputs");

                var inputPin = node.Inputs.ElementAtOrDefault(1);
                if (inputPin != null)
                {
                    // CompilationHelper.WritePin(params.Inputs[index], ref inputPin)
                    var inputPinExpr = compiler.GetExpression(inputPin);
                    syntaxNodes.Add(
                        SyntaxFactory.ExpressionStatement(
                            SyntaxFactoryUtils.InvocationExpression(
                                SyntaxFactoryUtils.MemberAccessExpression(compiler.GetTypeExpression(typeof(CompilationHelper)), "WritePin"),
                                SyntaxFactory.Argument(
                                    SyntaxFactoryUtils.ElementAccessExpression(
                                        inputsExpr,
                                        SyntaxFactory.Argument(
                                            SyntaxFactoryUtils.LiteralExpression(index)))),
                                SyntaxFactoryUtils.Argument(RefKind.Ref, inputPinExpr)
                            )));
                }

                var paramsPin = node.Outputs[0];
                // The state output is bound to the unchanged state expression so the next fragment
                // operates on the same instance.
                compiler.Bind(paramsPin, paramsExpr);
            }
        }

        /// <summary>
        /// Reads a single description output from an existing instance, at the pin's position in
        /// the description's output list.
        /// </summary>
        class GetOperation : NodePluginBase, IEmittingPlugin
        {
            readonly DynamicProcessPlugin process;
            readonly IVLPinDescription pin;
            readonly int index;

            public GetOperation(DynamicProcessPlugin process, IVLPinDescription pin, int index)
            {
                this.process = process;
                this.pin = pin;
                this.index = index;
            }

            /// <summary>
            /// The name is "Get" followed by the pin name, e.g. GetResult for a pin named Result.
            /// </summary>
            public override NameAndVersion Name => new NameAndVersion("Get" + pin.Name, null);

            public override string Category => string.Empty;

            public override ElementKind Kind => ElementKind.OperationNode;

            /// <summary>
            /// The first Get fragment is treated as the default fragment. The base rule matches
            /// only the name "Update", which no Get name can equal.
            /// </summary>
            public override bool IsDefaultFragment => index == 0;

            public override IEnumerable<PinDescription> Inputs
            {
                get
                {
                    yield return new PinDescription(ElementKind.StateInputPin, "State Input", process.StateType, null) { FragmentId = Name };
                }
            }

            public override IEnumerable<PinDescription> Outputs
            {
                get
                {
                    yield return new PinDescription(ElementKind.StateOutputPin, "State Output", process.StateType, null) { FragmentId = Name };
                    yield return PinDescription.FromVLPinDescription(pin, ElementKind.OutputPin, Name);
                }
            }

            public override ImmutableArray<Message> Messages => ImmutableArray<Message>.Empty;

            public override string Summary => null;

            /// <summary>
            /// When the node has a data output, this emits a ReadPin call into a fresh "out" local
            /// typed like that pin and binds the pin to the local. The state output is bound to the
            /// incoming state expression in either case.
            /// </summary>
            public void Emit(IRoslynPatchCompiler compiler, IPatchSymbol patch, INodeSymbol node, List<StatementSyntax> syntaxNodes, IBorderControlPointSymbol cp = null)
            {
                var paramsExpr = compiler.GetExpression(node.Inputs[0]);
                var outputsExpr = SyntaxFactoryUtils.MemberAccessExpression(paramsExpr, "Outputs");

                // Data output pin 1 may be absent on the node; in that case only the state
                // pass-through is bound.
                var outputPin = node.Outputs.ElementAtOrDefault(1);
                if (outputPin != null)
                {
                    // CompilationHelper.ReadPin(params.Outputs[index], out outputVar)
                    var outputVarName = compiler.GenerateLocalName("out");
                    syntaxNodes.Add(
                        SyntaxFactory.ExpressionStatement(
                            SyntaxFactoryUtils.InvocationExpression(
                                SyntaxFactoryUtils.MemberAccessExpression(compiler.GetTypeExpression(typeof(CompilationHelper)), "ReadPin"),
                                SyntaxFactory.Argument(
                                    SyntaxFactoryUtils.ElementAccessExpression(
                                        outputsExpr,
                                        SyntaxFactory.Argument(
                                            SyntaxFactoryUtils.LiteralExpression(index)))),
                                SyntaxFactoryUtils.Argument(RefKind.Out, SyntaxFactory.DeclarationExpression(compiler.GetTypeExpression(outputPin.Type), SyntaxFactory.SingleVariableDesignation(SyntaxFactoryUtils.SafeIdentifier(outputVarName))))
                            )));


                    var outputVarExpr = compiler.IdentifierName(outputVarName);

                    compiler.Bind(outputPin, outputVarExpr);
                }

                var paramsPin = node.Outputs[0];
                compiler.Bind(paramsPin, paramsExpr);
            }
        }
    }
}
