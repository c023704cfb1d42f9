/*
 * Provides a region node whose body is a master patch holding one sub-patch per delegate output,
 * so each operation of the anonymous type is exposed as a typed delegate output.
 * GetPatchDescription decides which sub-patches exist (Create plus an optional default Update when
 * no node is given), FilterPins replaces the declared outputs with one pin per sub-patch,
 * GetConstraints equates each pin's type with a function type inferred from the matching
 * sub-patch, and Emit declares a local per output holding a lambda built from that sub-patch.
 * Later steps pair outputs with sub-patches by name, so an output without a same-named sub-patch
 * gets neither a constraint nor a local.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using VL.Lang.Platforms.Roslyn;
using VL.Lang.Symbols;
using VL.Lang.Symbols.Mutable;
using VL.Lang.Utils;
using VL.Model;
using VL.MutableModel;

namespace VL.Lib.Primitive
{
    class AnonymousTypeRegion : VL.Lang.Platforms.NodePluginBase, VL.Lang.Platforms.IRegionPlugin, VL.Lang.Platforms.Roslyn.IEmittingPlugin
    {
        public override NameAndVersion Name => new NameAndVersion("Anonymous");
        public override string Category => "Primitive.Advanced";
        public override ElementKind Kind => ChoiceBasedNodeReference.AnonymousRegionRef.Kind;

        public IEnumerable<ElementKind> ApplicationKinds => new[] { ElementKind.ApplicationStatefulRegion };

        public override string Summary => "An anonymous type - each of its operations are made available through a delegate output";

        public bool IsSynchronous => false;

        public bool ExecutesOnlyOnce => false;

        public bool IsAtomic => false;

        public ControlPointKind SupportedBorderControlPoints => ControlPointKind.None;

        public override IEnumerable<VL.Lang.Platforms.PinDescription> Inputs
        {
            get
            {
                // No inputs are declared; everything the region offers flows out through its
                // delegate outputs.
                yield break;
            }
        }

        public override IEnumerable<VL.Lang.Platforms.PinDescription> Outputs
        {
            get
            {
                // These Create and Update pins apply only while the node has no patch, since
                // FilterPins rebuilds the outputs from the sub-patches once one exists.
                yield return new VL.Lang.Platforms.PinDescription(ElementKind.OutputPin, NameAndVersion.Create, typeof(VL.Lang.Platforms.TypeMarkers.TCreate));
                yield return new VL.Lang.Platforms.PinDescription(ElementKind.OutputPin, NameAndVersion.Update, typeof(VL.Lang.Platforms.TypeMarkers.TUpdate));
            }
        }

        public bool IsCached(IBorderControlPointSymbol cp)
        {
            return false;
        }

        public void FilterPins(INodeSymbol node, ref ImmutableArray<IPinDefinitionSymbol> inputs, ref ImmutableArray<IPinDefinitionSymbol> outputs)
        {
            // Get the inputs from the patch - they decide everything
            if (((ICompoundSymbol)node).Patches.FirstOrDefault()?.Element is IPatch anonymousPatch)
            {
                // The builder is cleared straight away, so the declared outputs are dropped and
                // only sub-patches produce pins; without a patch the outputs stay untouched.
                var builder = outputs.ToBuilder();
                builder.Clear();
                foreach (var subPatch in anonymousPatch.SubPatches)
                {
                    // Each pin gets a fresh type parameter named "T" plus the sub-patch name, for
                    // example "TUpdate" for Update, and GetConstraints later pins it to the
                    // inferred delegate type.
                    builder.Add(new PinDefinitionSymbol(node, ElementKind.OutputPin, subPatch.Name, new TypeParameterSymbol(node, "T" + subPatch.Name) { IsUnused = true }));
                }
                outputs = builder.ToImmutable();
            }
        }

        public override IEnumerable<TypeConstraint> GetConstraints(IBuildContext buildContext, INodeSymbol node)
        {
            var patch = ((ICompoundSymbol)node).Patches.FirstOrDefault();
            foreach (var delegateOutput in node.Outputs)
            {
                // The cast to PatchSymbol is needed because the inferred delegate type is stored
                // on the sub-patch below.
                var subPatch = patch?.Patches.FirstOrDefault(p => p.Name == delegateOutput.Name) as PatchSymbol;
                if (subPatch != null)
                {
                    // Besides feeding the constraint, the inferred function type is written onto
                    // the sub-patch as a side effect.
                    var delegateType = subPatch.DelegateType = PatchAndDataflowHelpers.InferFuncTypeFromPatch(node, subPatch, buildContext.PlatformTypes);
                    yield return new TypeConstraint(delegateOutput.Type, delegateType, TypeConstraintRelation.Equal, node, ConstraintReason.DelegateOutput);
                }
            }
        }

        public IPatch GetPatchDescription(INode node)
        {
            var result = new Patch(ElementKind.MasterPatchFlag, null);
            if (node != null)
            {
                var hasUpdate = false;
                // Define patches for each delegate output (if any)
                foreach (var output in node.Outputs)
                {
                    // Every output becomes a sub-patch of the same name that accepts pins.
                    result.Children.Add(new Patch(ElementKind.SubPatchFlag, result, output.Name) { SupportsPins = true, IsDefault = hasUpdate = output.Name == "Update" });
                }

                // If node has no 'Update' output choose another default
                if (!hasUpdate)
                {
                    var subPatches = result.Children.OfType<Patch>();
                    // Prefers the first sub-patch not named Create, else the first one, and marks
                    // none when there are no outputs; for outputs Create and Reset, Reset becomes
                    // the default.
                    var defaultPatch = subPatches.FirstOrDefault(p => p.Name.NamePart != "Create") ?? subPatches.FirstOrDefault();
                    if (defaultPatch != null)
                        defaultPatch.IsDefault = true;
                }
            }
            else
            {
                // With no node, the template offers a required Create and an optional Update that
                // is the default.
                result.Children.Add(new Patch(ElementKind.SubPatchFlag, result, "Create") { SupportsPins = true });
                result.Children.Add(new Patch(ElementKind.SubPatchFlag, result, "Update") { IsOptional = true, IsDefault = true, SupportsPins = true });
            }
            return result;
        }

        public void Emit(IRoslynPatchCompiler compiler, IPatchSymbol patch, INodeSymbol node, List<StatementSyntax> syntaxNodes, IBorderControlPointSymbol cp = null)
        {
            // Get the inputs from the patch - they decide everything
            if (((ICompoundSymbol)node).Patches.FirstOrDefault() is IPatchSymbol anonymousPatch)
            {
                foreach (var output in node.Outputs)
                {
                    var subPatch = anonymousPatch.Patches.FirstOrDefault(p => p.Name == output.Name);
                    if (subPatch != null)
                    {
                        var valueExpression = compiler.GenerateLambda(node, subPatch);
                        string localName;
                        // Binding the output to the new identifier makes later references to that
                        // output resolve to this local.
                        var identifier = compiler.IdentifierName(localName = compiler.GenerateLocalName(output));
                        compiler.Bind(output, identifier);
                        // The local is declared with the output's resolved type and initialised
                        // with the lambda generated from the sub-patch.
                        syntaxNodes.Add(SyntaxFactoryUtils.LocalDeclarationStatement(compiler.GetTypeExpression(output.Type), localName, valueExpression));
                    }
                }
            }
        }
    }
}
