/*
 * Defines the intrinsic "This" process node, which gives a patch access to the instance of the
 * type being built. Its single Update operation declares one output pin, "Instance", typed by a
 * type parameter T. GetConstraints ties that pin's type to the build context's instance type. At
 * compile time, the node declares a local from the compiler's This pair and binds the pin to it.
 * GetMessages adds grey hints for uses that cannot resolve: a flexible enclosing type, a use
 * flooded into a CreateDefault patch, or a generic patch where the pin type stayed Dummy.
 */
using VL.Lang;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

using VL.Lang.Platforms;
using VL.Lang.Platforms.Roslyn;
using VL.Lang.Symbols;
using VL.Lang.Symbols.Mutable;
using VL.Model;
using VL.Core;
using VL.Core.Utils;
using VL.AppServices.CompilerServices;

namespace VL.Lib.Primitive
{
    /// <summary>
    /// Process definition registered under the name "This"; its state type is the platform Object
    /// type.
    /// </summary>
    class ThisNode : IntrinsicProcessDefinition
    {
        public ThisNode(ISymbolSource symbolSource, IPlatformTypes platformTypes)
            : base(symbolSource, platformTypes, new NameAndVersion("This"))
        {
        }

        public override IConcreteTypeSymbol? StateType => PlatformTypes.Object;

        protected override IEnumerable<IOperationDefinitionSymbol> GetOperations()
        {
            // This is the only operation, and GetOutputs relies on that.
            yield return new UpdateFragment(this);
        }

        protected override IEnumerable<IPinDefinitionSymbol> GetOutputs()
        {
            // The node's outputs are exactly the Update fragment's outputs, the single "Instance"
            // pin; First would throw if GetOperations yielded nothing.
            return Operations.First().Outputs;
        }

        public override ElementKind Kind => ElementKind.ProcessNode;

        public override IEnumerable<TypeConstraint> GetConstraints(IBuildContext buildContext, INodeSymbol node)
        {
            // Without a known instance type, no constraint is emitted for the output pin.
            var type = buildContext.InstanceType;
            if (type != null)
                yield return new TypeConstraint(node.Outputs[0].Type, type, TypeConstraintRelation.Equal, node, ConstraintReason.ProcessNodeState);
        }

        public IEnumerable<Message> GetMessages(INodeSymbol nodeSymbol)
        {
            // Nearest enclosing concrete type; when it is null, both the flexibility check and the
            // generic check are skipped.
            var t = nodeSymbol.GetAncestor<IConcreteTypeSymbol>();
            if (t != null && t.IsFlexible())
            {
                yield return nodeSymbol.CreateMessage(MessageSeverity.HintUnnecessary, "You need to commit yourself to class or record in order to use the \"This\"-node.", "");
                // we downgrade the message to MessageSeverity.HintUnnecessary (the node has a grey color) 
                // because following nodes like subtypeconstraint and OfType may create a solution.
            }

            // Get output pin and check if the CreateDefault pin would flood it
            var outputPin = nodeSymbol.Outputs.ElementAtOrDefault(0);
            // ElementAtOrDefault yields null for a node without outputs, which skips the
            // CreateDefault check and makes the generic check fail.
            if (outputPin != null)
            {
                var container = nodeSymbol.GetContainingPatch();
                // Every sibling patch named CreateDefault whose flooded symbols include the output
                // pin yields its own hint.
                foreach (var p in container.Patches)
                {
                    if (p.Name == "CreateDefault")
                    {
                        if (p.FloodedSymbols.Contains(outputPin))
                        {
                            yield return outputPin.CreateMessage(MessageSeverity.HintUnnecessary, "The \"This\"-node can't be used on CreateDefault.");
                            // we downgrade the message to MessageSeverity.HintUnnecessary (the node has a grey color)
                            // because the message needs to be attached to node and the connected node pin would show the wrong message text
                        }
                    }
                }
            }

            // Generic message for type parameter check when Dummy type is found
            if (t != null && t.IsGeneric && outputPin?.Type is Dummy)
            {
                // Fires only when the enclosing type is generic and inference left the output pin
                // typed as Dummy.
                yield return nodeSymbol.CreateMessage(MessageSeverity.HintUnnecessary, "Please use explicit type parameters when you want to use the \"This\"-node in generic patches.", "");
            }
        }

        class UpdateFragment : IntrinsicOperationDefinition
        {
            /// <summary>
            /// Back-reference that supplies the symbol source, platform types, category and owner
            /// of the type parameter.
            /// </summary>
            readonly ThisNode thisNode;

            public UpdateFragment(ThisNode thisNode) 
                : base(thisNode.SymbolSource, thisNode.PlatformTypes, new NameAndVersion("Update"))
            {
                this.thisNode = thisNode;
            }
            
            public override CategoryAndSmell? ParentCategory => thisNode.DefaultCategoryForNodes;

            public override ElementKind Kind => ElementKind.OperationNode;

            protected override IEnumerable<IPinDefinitionSymbol> GetOutputs()
            {
                // The type parameter is owned by the ThisNode rather than by this operation, and
                // FragmentId carries the operation name "Update".
                yield return new PinDefinitionSymbol(this, ElementKind.OutputPin, "Instance", new TypeParameterSymbol(thisNode, "T", true))
                {
                    FragmentId = Name
                };
            }

            public override void Compile(PatchCompiler compiler, IPatchSymbol patch, INodeSymbol node, IndentingStringBuilder syntaxNodes, IBorderControlPointSymbol? cp = null)
            {
                // compiler.This supplies the instance type and the expression for the instance;
                // when the type is null, nothing is emitted and the output pin stays unbound.
                var (type, nodeName) = compiler.This;
                if (type != null)
                {
                    var localName = compiler.GenerateLocalName(node.Outputs[0]);
                    var localNameSyntax = compiler.IdentifierName(localName);
                    // Binding the pin to the new identifier makes downstream nodes read the local
                    // instead of re-reading the instance expression.
                    compiler.Bind(node.Outputs[0], localNameSyntax);
                    syntaxNodes.AppendLocalDeclarationStatement(type, localName, nodeName);
                }
            }
        }
    }
}
