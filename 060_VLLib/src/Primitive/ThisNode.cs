/*
 * Implements the advanced "This" node, which outputs the instance of the type whose patch contains
 * the node. The node is fragmented: its single Update fragment declares the "Instance" output and
 * emits a local bound to the compiler's current instance. Type inference is fed by a constraint
 * linking that output to the build context's concrete instance type. Validation errors are
 * reported when the containing type is flexible, when the output is used in CreateDefault, and
 * when it is used in a generic patch without explicit type parameters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using VL.Lang.Symbols;
using VL.Model;
using static Microsoft.CodeAnalysis.CSharp.SyntaxFactory;
using VL.Lang.Platforms.Roslyn;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using static VL.Lang.Platforms.Roslyn.SyntaxFactoryUtils;
using VL.Lang.Patching;
using Microsoft.CodeAnalysis;
using VL.Lang.Platforms;

namespace VL.Lib.Primitive
{
    public class ThisNode : NodePluginBase, IProcessPlugin, IPluginWithMessages
    {
        public ThisNode(IPlatformTypes platformTypes)
        {
            PlatformTypes = platformTypes;

            // The node has one operation; its Update fragment supplies the node's outputs.
            Operations = new[]
            {
                new UpdateFragment(platformTypes, Category + "." + Name),
            };
        }

        readonly IPlatformTypes PlatformTypes;

        public IConcreteTypeSymbol StateType { get => PlatformTypes.Object; }

        public IEnumerable<INodePlugin> Operations { get; }

        /// <summary>
        /// The node has no outputs of its own; it shows the Update fragment's outputs.
        /// </summary>
        public override IEnumerable<IPinDescription> Outputs => Operations.First().Outputs;

        public bool IsFragmented => true;

        public override NameAndVersion Name => new NameAndVersion("This");

        public override string Category => "Primitive.Advanced";

        public override ElementKind Kind => ElementKind.SpecializedNode;

        public override string Summary => null;

        class UpdateFragment : NodePluginBase, IEmittingPlugin
        {
            readonly IPlatformTypes platformTypes;

            public UpdateFragment(IPlatformTypes platformTypes, string category)
            {
                this.platformTypes = platformTypes;
                Category = category;
            }

            public override NameAndVersion Name => new NameAndVersion("Update");

            public override string Category { get; }

            public override ElementKind Kind => ElementKind.Node;

            public override IEnumerable<IPinDescription> Outputs
            {
                get
                {
                    // The output starts as the type parameter TInstance, which GetConstraints ties
                    // to the real instance type. FragmentId links the pin to the Update fragment.
                    yield return new PinDescription(ElementKind.Pin, "Instance", new TypeParameterSymbol(null, platformTypes, "TInstance", true)) { FragmentId = Name };
                }
            }

            public void Emit(IRoslynPatchCompiler compiler, IPatchSymbol patch, INodeSymbol node, List<StatementSyntax> syntaxNodes, IBorderControlPointSymbol cp = null)
            {
                // The compiler supplies the current instance's type and expression. When the type
                // is null nothing is emitted and the output stays unbound.
                var (type, instanceExpression) = compiler.This;
                if (type != null)
                {
                    // Assing type to our output node
                    var localName = compiler.GenerateLocalName(node.Outputs[0]);
                    var localIdentifier = compiler.IdentifierName(localName);
                    compiler.Bind(node.Outputs[0], localIdentifier);

                    // The local is declared with the instance's own type and set to the instance
                    // expression.
                    syntaxNodes.Add(LocalDeclarationStatement(type, localName, instanceExpression));
                }
            }
        }

        public override IEnumerable<TypeConstraint> GetConstraints(IBuildContext buildContext, INodeSymbol node)
        {
            // Only a concrete instance type adds a constraint; the output must be assignable from
            // it, so inference can resolve TInstance.
            if (buildContext.InstanceType is IConcreteTypeSymbol t)
                yield return new TypeConstraint(node.Outputs[0].Type, t, TypeConstraintRelation.AssignableFrom, node, ConstraintReason.Flooding);
        }

        public IEnumerable<Message> GetMessages(INodeSymbol nodeSymbol)
        {
            var containingType = nodeSymbol.GetAncestor<IConcreteTypeSymbol>();
            // A flexible type is not yet committed to class or record, so "This" is rejected
            // there.
            if (containingType != null && containingType.IsFlexible())
            {
                yield return new Message(PatchAndDataflowHelpers.GetUniqueId(nodeSymbol), MessageSeverity.Error, @"You need to commit yourself to class or record in order to use the ""This""-node.", "", "", "");
            }

            var outputPin = nodeSymbol.Outputs.ElementAtOrDefault(0);
            if (outputPin is not null)
            {
                var containingPatch = PatchAndDataflowHelpers.GetContainingPatch(nodeSymbol);

                foreach (var m in containingPatch.Patches)
                {
                    // Only CreateDefault is checked: an error is raised if the output pin was
                    // flooded into that operation.
                    if (m.Name == "CreateDefault")
                    {
                        if (m.FloodedSymbols.Contains(outputPin)){
                            yield return new Message(PatchAndDataflowHelpers.GetUniqueId(outputPin), MessageSeverity.Error, @"The ""This""-node can't be used on CreateDefault.", "", "", "");
                        }
                    }
                }

                // A Dummy output type inside a generic containing type means inference could not
                // resolve the instance type.
                if (containingType != null && containingType.IsGeneric && outputPin.Type is Dummy)
                {
                    yield return new Message(PatchAndDataflowHelpers.GetUniqueId(nodeSymbol), MessageSeverity.Error, @"Please use explicit type parameters when you want to use the ""This""-node in generic patches.", "", "", "");
                }
            }
        }
    }
}
