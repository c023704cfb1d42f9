/*
 * Region plugin that disposes its inputs after the region body has run. Type constraints require
 * every input's outer type to convert to the platform's disposable type. Emit compiles the
 * optional Create and the Update partial patches into one block, declaring output locals
 * beforehand, and wraps that block in nested C# using statements, one for each used input that has
 * an expression.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;

using VL.Core;
using VL.Lang;
using VL.Lang.Symbols;

using CSF = Microsoft.CodeAnalysis.CSharp.SyntaxFactory;
using SK = Microsoft.CodeAnalysis.CSharp.SyntaxKind;
using VL.Lang.Platforms;
using VL.Lang.Platforms.Roslyn;
using VL.Model;
using VL.Lib.Collections;

namespace VL.Lib.Primitive
{
    public class UsingRegion : NodePluginBase, IRegionPlugin
    {
        public UsingRegion(IPlatformTypes platformTypes)
        {
            PlatformTypes = platformTypes;
        }

        public IPlatformTypes PlatformTypes { get; }

        /// <summary>
        /// The display name is "Using" in category "Primitive".
        /// </summary>
        public override NameAndVersion Name => new("Using");

        public override string Category => "Primitive";

        public override ElementKind Kind => ChoiceBasedNodeReference.UsingRegionRef.Kind;

        public IEnumerable<ElementKind> ApplicationKinds => new[] { ElementKindFunction.All };

        public override string Summary => "Ensures disposal of the inputs after the region executed";

        public bool IsSynchronous => true;

        public bool IsAtomic => true;

        public bool ExecutesOnlyOnce => true;

        public bool SupportsPins => false;

        /// <summary>
        /// Only input and input-output border control points are allowed; pure outputs cannot be
        /// placed on the border.
        /// </summary>
        public ControlPointKind SupportedBorderControlPoints => ControlPointKind.Input | ControlPointKind.InputAndOutput;

        /// <summary>
        /// No control point is cached.
        /// </summary>
        public bool IsCached(IBorderControlPointSymbol cp) => false;

        /// <summary>
        /// Leaves both pin arrays unchanged.
        /// </summary>
        public void FilterPins(INodeSymbol node, ref ImmutableArray<IPinDefinitionSymbol> inputs, ref ImmutableArray<IPinDefinitionSymbol> outputs)
        {
        }

        /// <summary>
        /// Every control point gets an assignable outer-to-inner constraint. Input-aligned ones
        /// also must be convertible to the platform's disposable type, so they can be placed in a
        /// using statement.
        /// </summary>
        public override IEnumerable<TypeConstraint> GetConstraints(IBuildContext buildContext, INodeSymbol node)
        {
            var platformTypes = node.DocSymbols.PlatformTypes;
            foreach (var cp in node.ControlPoints)
            {
                yield return new TypeConstraint(cp.OuterType, cp.InnerType, TypeConstraintRelation.Assignable, cp);
                if (cp.Alignment == Alignment.Input)
                {
                    yield return new TypeConstraint(cp.OuterType, platformTypes.Disposable, TypeConstraintRelation.Convertible, cp);
                }
            }
        }

        /// <summary>
        /// The description is computed on first use and stored in FPatchDescription, so later calls
        /// return the same instance.
        /// </summary>
        public IPatch GetPatchDescription(INode node)
        {
            IPatch Compute()
            {
                // A regular patch with two partial children: an optional "Create" and a required,
                // default "Update".
                var patch = new MutableModel.Patch(ElementKindPatch.Regular, default, default);
                patch.Children.Add(new MutableModel.Patch(ElementKindPatch.Partial, patch, "Create") { IsOptional = true });
                patch.Children.Add(new MutableModel.Patch(ElementKindPatch.Partial, patch, "Update") { IsOptional = false, IsDefault = true });
                return patch;
            }

            return FPatchDescription ?? InterlockedHelper.Init(ref FPatchDescription, Compute());
        }
        IPatch FPatchDescription;

        public void Emit(IRoslynPatchCompiler compiler, IPatchSymbol patch, INodeSymbol node, List<StatementSyntax> syntaxNodes, IBorderControlPointSymbol cp = null)
        {
            // Single throws unless the node holds exactly one region patch.
            var regionPatch = node.Patches.Single();
            var patches = regionPatch.Patches;
            // Create may be absent and then yields null, which the compile step below checks.
            var createPatch = patches.FirstOrDefault(p => p.Name == Model.NameAndVersion.Create);
            var updatePatch = patches.FirstOrDefault(p => p.Name == Model.NameAndVersion.Update);

            // Compile the input expressions to make sure the variables are defined
            using var scopesToControlPoints = Pooled.GetDictionary<IBorderControlPointSymbol, ExpressionSyntax>();
            // Used outputs are declared before the block so their values stay readable after it. A
            // local already produced by an earlier region is reused instead of declared again.
            foreach (var outputCp in node.OutputControlPoints.Where(p => !p.IsUnused))
            {
                if (compiler.Locals.TryGetValue(outputCp, out var cachedLocal))
                {
                    // Grab previous local from a preceeding patch region
                    scopesToControlPoints.Add(outputCp, cachedLocal.Identifier);
                }
                else
                {
                    var outerType = compiler.GetTypeExpression(outputCp.OuterType);
                    var localName = compiler.GenerateLocalName(outputCp);
                    scopesToControlPoints.Add(outputCp, compiler.IdentifierName(localName));
                    syntaxNodes.Add(SyntaxFactoryUtils.LocalDeclarationStatement(outerType, localName, null));
                }
            }

            // The regions local scope
            var frame = compiler.CurrentState;
            // The region's state lives on the stack or the heap, whichever the enclosing frame
            // uses.
            var scope = frame.IsOnStack ? frame.NewStateOnStack() : frame.NewStateOnHeap(regionPatch, hidden: false);

            using var bodyStatementsCreate = Pooled.GetList<StatementSyntax>();
            using var bodyStatementsUsing = Pooled.GetList<StatementSyntax>();
            using var bodyStatementsUpdate = Pooled.GetList<StatementSyntax>();

            if (createPatch != null)
            {
                // Bindings made while compiling Create are saved and restored, so the Update
                // compilation does not pick up expressions bound inside Create.
                using (compiler.SaveBindings())
                {
                    compiler.Compile(bodyStatementsCreate.Value, createPatch, scope, forceMultiple: true, requireResult: false);
                }
            }
            // Update is compiled with forceMultiple false, while Create uses true.
            compiler.Compile(bodyStatementsUpdate.Value, updatePatch, scope, forceMultiple: false, requireResult: false);

            // If there are any slots in state we need the allocate 
            if (scope.IsNeeded)
            {
                // The slot name includes the node's persistent id, so each Using node gets its own
                // slot in the enclosing frame.
                var slot = frame.GetOrCreateSlot($"__using_{node.PersistentId}", PlatformTypes.Object);

                // right after any receiver var declarations, restore any slots to locals
                syntaxNodes.Add(SyntaxFactoryUtils.LocalDeclarationStatement(scope.LocalName, scope.Restore(frame.ReadSlot(slot))));

                // Then conditionally create the state record
                bodyStatementsUsing.Value.Add(
                    CSF.IfStatement(CSF.BinaryExpression(SK.EqualsExpression, scope.Instance, CSF.LiteralExpression(SK.NullLiteralExpression)),
                        CSF.Block(
                            bodyStatementsCreate.Value.StartWith(
                                SyntaxFactoryUtils.AssignmentStatement(scope.Instance, scope.CreateInstance(bodyStatementsCreate.Value))
                                ))));

                // Update statements follow the conditional creation, so they run on every
                // execution after the instance exists.
                bodyStatementsUsing.Value.AddRange(bodyStatementsUpdate.Value);

                // The slot is written back, updated when scope members were assigned during this
                // run; otherwise the instance itself, so a newly created one is kept.
                if (scope.HasPendingAssignments)
                    compiler.WriteSlot(bodyStatementsUsing.Value, slot, scope.UpdateInstance(bodyStatementsUsing.Value));
                else
                    compiler.WriteSlot(bodyStatementsUsing.Value, slot, scope.Instance);
            }
            else
            {
                // State is not needed, just create all slots as locals 
                scope.DeclareSlotsAsLocals(bodyStatementsUsing.Value);
                // Without persistent state, Create runs unconditionally before Update, then
                // managed slots are disposed at the end of the block.
                bodyStatementsUsing.Value.AddRange(bodyStatementsCreate.Value);
                bodyStatementsUsing.Value.AddRange(bodyStatementsUpdate.Value);
                scope.DisposeManagedSlots(bodyStatementsUsing.Value);
            }

            foreach (var p in scopesToControlPoints.Value)
            {
                var controlPoint = p.Key;
                var id = p.Value;

                // Any output we would like to see or that has been pinned? Override local variable at the end of the using block 
                var initializer = compiler.GetExpression(controlPoint) ?? compiler.Default(controlPoint.OuterType);
                bodyStatementsUsing.Value.Add(SyntaxFactoryUtils.AssignmentStatement(id, initializer));
                compiler.Bind(controlPoint, id);
            }

            // From here, controlBlock is wrapped from the inside out.
            StatementSyntax controlBlock = CSF.Block(bodyStatementsUsing.Value);

            // Inputs are visited last to first, so the first input becomes the outermost using.
            // With inputs A and B this gives using (A) { using (B) { body } }, and B is disposed
            // before A.
            foreach (var inputCp in node.InputControlPoints.Reverse())
            {
                if (!inputCp.IsUnused)
                {
                    var expression = compiler.GetExpression(inputCp);
                    // Inputs without a compiled expression are not wrapped and therefore not
                    // disposed.
                    if (expression != default)
                    {
                        controlBlock = CSF.UsingStatement(null, expression, controlBlock);
                    }
                }
            }

            // Only the outermost statement is appended, after any output local declarations added
            // earlier.
            syntaxNodes.Add(controlBlock);
        }

    }

}
