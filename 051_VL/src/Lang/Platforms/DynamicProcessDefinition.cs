/*
 * Wraps a node description supplied at runtime as a process definition whose state is an IVLNode,
 * and emits C# statements that create and drive that node. GetOperations yields a Create operation
 * first, then either one Update operation or, for fragmented descriptions, one Set per input and
 * one Get per output. Each operation's Compile appends statements to the syntax builder and binds
 * its output pins to expressions through the PatchCompiler. Create binds the new node to a local,
 * and every later operation takes that node through its first input pin and passes it on through
 * its first output pin.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Text.Json.Nodes;
using VL.AppServices;
using VL.Core;
using VL.Core.Diagnostics;
using VL.Core.Utils;
using VL.Lang.Symbols;
using VL.Lang.Symbols.Mutable;
using VL.Lang.Platforms.Roslyn;
using VL.Model;
using RefKind = Microsoft.CodeAnalysis.RefKind;

namespace VL.Lang.Platforms
{
    /// <summary>
    /// Process definition built from an IVLNodeDescription: name, category, messages, docs and pins
    /// all come from the description rather than from a declared type.
    /// </summary>
    class DynamicProcessDefinition : IntrinsicProcessDefinition
    {
        public DynamicProcessDefinition(ISymbolSource symbolSource,
            IPlatformTypes platformTypes,
            IVLNodeDescription nodeDescription)
            : base(symbolSource, platformTypes, nodeDescription.Name)
        {
            NodeDescription = nodeDescription;
            // Parses the description's category string into the category and smell used to place
            // this process.
            ParentCategory = Category.GetCategoryAndSmellForFullName(nodeDescription.Category, false);
        }

        public override CategoryAndSmell ParentCategory { get; }

        public IVLNodeDescription NodeDescription { get; }

        public bool IsFragmented => NodeDescription.Fragmented;

        public override ElementKind Kind => ElementKind.ProcessNode;

        /// <summary>
        /// Create always comes first in GetOperations, so the process's inputs are taken from index
        /// 1 onward, with state pins filtered out. Non-fragmented, that is the single Update's
        /// description inputs. Fragmented, each Set contributes its one input and the Gets
        /// contribute none, so inputs A and B give the pins of SetA and SetB.
        /// </summary>
        protected override IEnumerable<IPinDefinitionSymbol> GetInputs()
        {
            return NodeDescription.Fragmented
                // Select all fragment inputs
                ? Operations.Skip(1).SelectMany(op => op.Inputs.Where(p => !p.Kind.HasFlagFast(ElementKind.StatePin)))
                : Operations[1].Inputs.Where(o => !o.Kind.HasFlagFast(ElementKind.StatePin));
        }

        /// <summary>
        /// Mirrors GetInputs: non-fragmented, the outputs are Update's description outputs;
        /// fragmented, each Get contributes its one output and the Sets contribute none.
        /// </summary>
        protected override IEnumerable<IPinDefinitionSymbol> GetOutputs()
        {
            return NodeDescription.Fragmented
                // Select all fragment outputs
                ? Operations.Skip(1).SelectMany(op => op.Outputs.Where(p => !p.Kind.HasFlagFast(ElementKind.StatePin)))
                : Operations[1].Outputs.Where(p => !p.Kind.HasFlagFast(ElementKind.StatePin));
        }

        public override ImmutableArray<Message> Messages
        {
            get
            {
                // Builds a fresh array from the description on every access; ToImmutableAndFree
                // returns the pooled builder, and a description without messages yields an empty
                // array.
                var poolObject = Pooled.GetArrayBuilder<Message>();

                foreach (var m in NodeDescription.Messages)
                {
                    poolObject.Add(new Message(ToSeverity(m.Type), m.Text));
                }

                return poolObject.ToImmutableAndFree();
            }
        }

        /// <summary>
        /// Maps the description's message types onto severities; Compile messages become Debug, and
        /// any other value throws.
        /// </summary>
        private static MessageSeverity ToSeverity(MessageType type)
        {
            switch (type)
            {
                case MessageType.Compile: return MessageSeverity.Debug;
                case MessageType.Info: return MessageSeverity.Info;
                case MessageType.Warning: return MessageSeverity.Warning;
                case MessageType.Error: return MessageSeverity.Error;
                default: throw new ArgumentOutOfRangeException(nameof(type));
            }
        }

        /// <summary>
        /// Null when the description does not implement IInfo; Remarks below works the same way.
        /// </summary>
        public override string Summary => (NodeDescription as IInfo)?.Summary;

        public override string Remarks => (NodeDescription as IInfo)?.Remarks;

        public override string FilePath => NodeDescription.FilePath;

        public override Func<bool> OpenEditorAction => NodeDescription.OpenEditorAction;

        /// <summary>
        /// Falls back to the base tags when the description is not an ITaggedInfo or its Tags is
        /// null.
        /// </summary>
        public override ImmutableArray<string> Tags => (NodeDescription as ITaggedInfo)?.Tags ?? base.Tags;

        /// <summary>
        /// The generated code calls Update, Inputs and Outputs on this state type.
        /// </summary>
        public override IConcreteTypeSymbol StateType => PlatformTypes.IVLNode;

        /// <summary>
        /// Order matters: the pin lists above rely on Create being first. The counter restarts for
        /// outputs, so SetOperation i writes Inputs[i] and GetOperation i reads Outputs[i] of the
        /// node.
        /// </summary>
        protected override IEnumerable<IOperationDefinitionSymbol> GetOperations()
        {
            yield return new CreateOperation(this);

            if (NodeDescription.Fragmented)
            {
                int i = 0;
                foreach (var input in NodeDescription.Inputs)
                    yield return new SetOperation(this, input, i++);

                i = 0;
                foreach (var output in NodeDescription.Outputs)
                    yield return new GetOperation(this, output, i++);
            }
            else
            {
                yield return new UpdateOperation(this);
            }
        }

        /// <summary>
        /// Operation taking a node context and producing the IVLNode state that the other
        /// operations of this process consume.
        /// </summary>
        class CreateOperation : IntrinsicOperationDefinition
        {
            /// <summary>
            /// Owning process, read for its description, state type, category and messages.
            /// </summary>
            private readonly DynamicProcessDefinition process;

            public CreateOperation(DynamicProcessDefinition process)
                : base(process.SymbolSource, process.PlatformTypes, NameAndVersion.Create)
            {
                this.process = process;
            }

            public override CategoryAndSmell ParentCategory => process.DefaultCategoryForNodes;

            public override ElementKind Kind => ElementKind.OperationNode;

            protected override IEnumerable<IPinDefinitionSymbol> GetInputs()
            {
                // FragmentId ties each pin to the operation that declares it; every pin in this
                // file sets it to its operation's name.
                yield return new PinDefinitionSymbol(this, ElementKind.InputPin, "Node Context", PlatformTypes.NodeContext)
                {
                    FragmentId = this.Name
                };
            }

            protected override IEnumerable<IPinDefinitionSymbol> GetOutputs()
            {
                yield return new PinDefinitionSymbol(this, ElementKind.StateOutputPin, "Output", process.StateType)
                {
                    FragmentId = this.Name
                };
            }

            public override ImmutableArray<Message> Messages => process.Messages;

            public override string Summary => null;

            public override void Compile(PatchCompiler compiler, IPatchSymbol patch, INodeSymbol node, IndentingStringBuilder syntaxNodes, IBorderControlPointSymbol cp = null)
            {
                var nodeDescription = process.NodeDescription;
                // Local that will hold the created node for the rest of the generated method.
                var localName = compiler.GetLocal(node);
                // Emits local = CompilationHelper.CreateNodeById(context, "name", "category");
                // name and category are written as string literals, so the node is looked up by
                // them when the generated code runs.
                syntaxNodes.AppendAssignmentStatement(
                    localName.Identifier,
                    SyntaxFactoryUtils.InvocationExpression(
                        SyntaxFactoryUtils.MemberAccessExpression(
                            compiler.GetTypeExpression(typeof(CompilationHelper)),
                            nameof(CompilationHelper.CreateNodeById)),
                        SyntaxFactoryUtils.Argument(
                            compiler.GetContextFor(node.UniqueId)),
                        SyntaxFactoryUtils.Argument(
                            SyntaxFactoryUtils.LiteralExpression(nodeDescription.Name)),
                        SyntaxFactoryUtils.Argument(
                            SyntaxFactoryUtils.LiteralExpression(nodeDescription.Category))));
                // Create a binding from the output to the temporary variable we just initialized
                var outputPin = node.Outputs[0];
                // Binding the state output to the local lets downstream Update, Set or Get
                // operations read the node through it; node.Outputs[0] must exist for this to
                // work.
                compiler.Bind(outputPin, localName.Identifier);
            }
        }

        /// <summary>
        /// Non-fragmented operation: state in and out plus one pin per description input and
        /// output, written, updated and read in a single step.
        /// </summary>
        class UpdateOperation : IntrinsicOperationDefinition
        {
            private readonly DynamicProcessDefinition process;

            public UpdateOperation(DynamicProcessDefinition process)
                : base(process.SymbolSource, process.PlatformTypes, NameAndVersion.Update)
            {
                this.process = process;
            }

            public override CategoryAndSmell ParentCategory => process.DefaultCategoryForNodes;

            public override ElementKind Kind => ElementKind.OperationNode;

            protected override IEnumerable<IPinDefinitionSymbol> GetInputs()
            {
                // The state input must stay first: Compile reads the node from node.Inputs[0].
                yield return new PinDefinitionSymbol(this, ElementKind.StateInputPin, "State Input", process.StateType)
                {
                    FragmentId = this.Name
                };

                foreach (var pinDescription in process.NodeDescription.Inputs)
                {
                    yield return ToPinDefinition(pinDescription, ElementKind.InputPin, this.Name);
                }
            }

            protected override IEnumerable<IPinDefinitionSymbol> GetOutputs()
            {
                // The state output must stay first: Compile binds node.Outputs[0] to the state and
                // offsets the data outputs by one.
                yield return new PinDefinitionSymbol(this, ElementKind.StateOutputPin, "State Output", process.StateType)
                {
                    FragmentId = this.Name
                };

                foreach (var pinDescription in process.NodeDescription.Outputs)
                {
                    yield return ToPinDefinition(pinDescription, ElementKind.OutputPin, this.Name);
                }
            }

            public override ImmutableArray<Message> Messages => process.Messages;

            public override string Summary => null;

            public override void Compile(PatchCompiler compiler, IPatchSymbol patch, INodeSymbol node, IndentingStringBuilder syntaxNodes, IBorderControlPointSymbol cp = null)
            {
                var nodeDescription = process.NodeDescription;

                // Index 0 is always the state input declared first in GetInputs.
                var pin = node.Inputs[0]; // State pin
                var stateExpression = compiler.GetExpression(pin);

                if (!nodeDescription.Fragmented)
                {
                    // Housekeep inputs
                    var inputsName = compiler.GenerateLocalName("inputs");
                    // Declares one local for state.Inputs so each pin write indexes the same
                    // expression instead of repeating the member access.
                    syntaxNodes.AppendLocalDeclarationStatement(
                        inputsName,
                        SyntaxFactoryUtils.MemberAccessExpression(stateExpression, "Inputs")
                        );
                    var inputs = compiler.IdentifierName(inputsName);
                    int i = 0;
                    foreach (var pinDescription in nodeDescription.Inputs)
                    {
                        // Node pins are matched to description inputs by name. The loop stops at
                        // the first description input with no matching pin, so with inputs A, B, C
                        // and pins for A and C only, just A is written, to index 0.
                        var inputPin = node.Inputs.FirstOrDefault(p => p.Name == pinDescription.Name);
                        if (inputPin is null)
                            break;
                        var stringNode = compiler.GetExpression(inputPin);
                        // Emits CompilationHelper.WritePin(inputs[i], ref value), where i is the
                        // position in the description's input list.
                        syntaxNodes.AppendExpressionStatement(
                            SyntaxFactoryUtils.InvocationExpression(
                                SyntaxFactoryUtils.MemberAccessExpression(compiler.GetTypeExpression(typeof(CompilationHelper)), nameof(CompilationHelper.WritePin)),
                                SyntaxFactoryUtils.Argument(
                                    SyntaxFactoryUtils.ElementAccessExpression(inputs,
                                        SyntaxFactoryUtils.Argument(
                                            SyntaxFactoryUtils.LiteralExpression(i)))),
                                SyntaxFactoryUtils.Argument(RefKind.Ref, stringNode)));

                        i++;
                    }
                }

                // Call Update
                syntaxNodes.AppendExpressionStatement(
                    SyntaxFactoryUtils.InvocationExpression(
                        SyntaxFactoryUtils.MemberAccessExpression(stateExpression, nameof(IVLNode.Update)))
                        );

                // State output
                var stateOutPin = node.Outputs[0];
                // The state output is bound to the same expression as the state input, so the same
                // node flows to the next operation.
                compiler.Bind(stateOutPin, stateExpression);

                // Outputs are read only after the Update call emitted above, so they reflect the
                // inputs just written.
                if (!nodeDescription.Fragmented)
                {
                    // Housekeep outputs
                    var outputsName = compiler.GenerateLocalName("outputs");
                    // Declares one local for state.Outputs, shared by every read below.
                    syntaxNodes.AppendLocalDeclarationStatement(
                        outputsName,
                        SyntaxFactoryUtils.MemberAccessExpression(stateExpression, "Outputs")
                        );

                    var outputs = compiler.IdentifierName(outputsName);
                    // Output pins are matched by position, not name. With description outputs X
                    // and Y, node.Outputs[1] receives outputs[0] and node.Outputs[2] receives
                    // outputs[1]; the loop stops once the node has fewer outputs.
                    for (int index = 0; index < nodeDescription.Outputs.Count; index++)
                    {
                        // Output pins are offset by one as the first pin is the state output
                        var pinDescription = nodeDescription.Outputs[index];
                        var outputPin = node.Outputs.ElementAtOrDefault(index + 1);
                        if (outputPin is null)
                            break;
                        // A fresh local name per output, declared inline as an out variable of the
                        // pin's type, as in out T out0.
                        var t = compiler.GenerateLocalName("out");
                        syntaxNodes.AppendExpressionStatement(
                            SyntaxFactoryUtils.InvocationExpression(
                                SyntaxFactoryUtils.MemberAccessExpression(
                                    compiler.GetTypeExpression(typeof(CompilationHelper)), nameof(CompilationHelper.ReadPin)),
                                SyntaxFactoryUtils.Argument(
                                    SyntaxFactoryUtils.ElementAccessExpression(outputs,
                                        SyntaxFactoryUtils.Argument(
                                            SyntaxFactoryUtils.LiteralExpression(index)))),
                                SyntaxFactoryUtils.Argument(RefKind.Out,
                                    compiler.GetTypeExpression(outputPin.Type) + " " + t)
                            ));
                        var tExpression = compiler.IdentifierName(t);
                        // Downstream consumers of this output pin read the local filled by
                        // ReadPin.
                        compiler.Bind(outputPin, tExpression);
                    }
                }
            }
        }

        /// <summary>
        /// Fragmented operation named Set plus the pin name; it writes one description input at a
        /// fixed index and passes the state through.
        /// </summary>
        class SetOperation : IntrinsicOperationDefinition
        {
            private readonly DynamicProcessDefinition process;
            /// <summary>
            /// Description of the input this operation writes.
            /// </summary>
            private readonly IVLPinDescription pin;
            /// <summary>
            /// Position of that input in the description's Inputs, used as the index into the
            /// node's Inputs.
            /// </summary>
            private readonly int index;

            public SetOperation(DynamicProcessDefinition process, IVLPinDescription pin, int index)
                : base(process.SymbolSource, process.PlatformTypes, new NameAndVersion($"Set{pin.Name}", null))
            {
                this.process = process;
                this.pin = pin;
                this.index = index;
            }

            public override CategoryAndSmell ParentCategory => process.DefaultCategoryForNodes;

            public override ElementKind Kind => ElementKind.OperationNode;

            protected override IEnumerable<IPinDefinitionSymbol> GetInputs()
            {
                yield return new PinDefinitionSymbol(this, ElementKind.StateInputPin, "State Input", process.StateType)
                {
                    FragmentId = this.Name
                };

                yield return ToPinDefinition(pin, ElementKind.InputPin, this.Name);
            }

            protected override IEnumerable<IPinDefinitionSymbol> GetOutputs()
            {
                yield return new PinDefinitionSymbol(this, ElementKind.StateOutputPin, "State Output", process.StateType)
                {
                    FragmentId = this.Name
                };
            }

            /// <summary>
            /// Set and Get report no messages of their own; the process messages surface through
            /// Create and Update.
            /// </summary>
            public override ImmutableArray<Message> Messages => ImmutableArray<Message>.Empty;

            public override string Summary => null;

            public override void Compile(PatchCompiler compiler, IPatchSymbol patch, INodeSymbol node, IndentingStringBuilder syntaxNodes, IBorderControlPointSymbol cp = null)
            {
                // The node arrives on the state input at index 0.
                var state = compiler.GetExpression(node.Inputs[0]);
                var inputs = SyntaxFactoryUtils.MemberAccessExpression(state, nameof(IVLNode.Inputs));

                // The value pin sits after the state pin; when it is absent no write is emitted
                // and only the state is passed on.
                var pin = node.Inputs.ElementAtOrDefault(1);
                if (pin != null)
                {
                    var pinValue = compiler.GetExpression(pin);
                    // Emits CompilationHelper.WritePin(state.Inputs[index], ref value); only this
                    // write is emitted here.
                    syntaxNodes.AppendExpressionStatement(
                        SyntaxFactoryUtils.InvocationExpression(
                            SyntaxFactoryUtils.MemberAccessExpression(compiler.GetTypeExpression(typeof(CompilationHelper)), nameof(CompilationHelper.WritePin)),
                            SyntaxFactoryUtils.Argument(
                                SyntaxFactoryUtils.ElementAccessExpression(inputs,
                                    SyntaxFactoryUtils.Argument(
                                        SyntaxFactoryUtils.LiteralExpression(index)))),
                            SyntaxFactoryUtils.Argument(RefKind.Ref, pinValue)));
                }

                // State output
                compiler.Bind(node.Outputs[0], state);
            }
        }

        /// <summary>
        /// Fragmented operation named Get plus the pin name; it reads one description output at a
        /// fixed index and passes the state through.
        /// </summary>
        class GetOperation : IntrinsicOperationDefinition
        {
            private readonly DynamicProcessDefinition process;
            /// <summary>
            /// Description of the output this operation reads.
            /// </summary>
            private readonly IVLPinDescription pin;
            /// <summary>
            /// Position of that output in the description's Outputs, used as the index into the
            /// node's Outputs.
            /// </summary>
            private readonly int index;

            public GetOperation(DynamicProcessDefinition process, IVLPinDescription pin, int index)
                : base(process.SymbolSource, process.PlatformTypes, new VL.Model.NameAndVersion($"Get{pin.Name}", null))
            {
                this.process = process;
                this.pin = pin;
                this.index = index;
            }

            public override CategoryAndSmell ParentCategory => process.DefaultCategoryForNodes;

            public override ElementKind Kind => ElementKind.OperationNode;

            /// <summary>
            /// The Get for the description's first output is marked as the default fragment.
            /// </summary>
            public override bool IsDefaultFragment => index == 0;

            protected override IEnumerable<IPinDefinitionSymbol> GetInputs()
            {
                yield return new PinDefinitionSymbol(this, ElementKind.StateInputPin, "State Input", process.StateType)
                {
                    FragmentId = this.Name
                };
            }

            protected override IEnumerable<IPinDefinitionSymbol> GetOutputs()
            {
                yield return new PinDefinitionSymbol(this, ElementKind.StateOutputPin, "State Output", process.StateType)
                {
                    FragmentId = this.Name
                };
                yield return ToPinDefinition(pin, ElementKind.OutputPin, this.Name);
            }

            public override ImmutableArray<Message> Messages => ImmutableArray<Message>.Empty;

            public override string Summary => null;

            public override void Compile(PatchCompiler compiler, IPatchSymbol patch, INodeSymbol node, IndentingStringBuilder syntaxNodes, IBorderControlPointSymbol cp = null)
            {
                // The node arrives on the state input at index 0.
                var state = compiler.GetExpression(node.Inputs[0]);
                var outputs = SyntaxFactoryUtils.MemberAccessExpression(state, nameof(IVLNode.Outputs));

                // The value pin follows the state output; when it is absent nothing is read and
                // only the state is bound.
                var pin = node.Outputs.ElementAtOrDefault(1);
                if (pin != null)
                {
                    var tName = compiler.GenerateLocalName("out");
                    // Emits CompilationHelper.ReadPin(state.Outputs[index], out T outN) with a
                    // fresh local name, declared as an out variable of the pin's type.
                    syntaxNodes.AppendExpressionStatement(
                        SyntaxFactoryUtils.InvocationExpression(
                            SyntaxFactoryUtils.MemberAccessExpression(compiler.GetTypeExpression(typeof(CompilationHelper)), nameof(CompilationHelper.ReadPin)),
                            SyntaxFactoryUtils.Argument(
                                SyntaxFactoryUtils.ElementAccessExpression(outputs,
                                    SyntaxFactoryUtils.Argument(
                                        SyntaxFactoryUtils.LiteralExpression(index)))),
                            SyntaxFactoryUtils.Argument(RefKind.Out, compiler.GetTypeExpression(pin.Type) + " " + tName)
                        ));
                    var t = compiler.IdentifierName(tName);
                    // Downstream consumers of this output pin read the local that ReadPin filled.
                    compiler.Bind(pin, t);
                }

                // State output
                compiler.Bind(node.Outputs[0], state);
            }
        }
    }
}
