/*
 * Defines the Delegate region, whose inner patch becomes an anonymous operation delivered on a
 * single output pin. During type checking, a function type is inferred from the inner patch and
 * the output's type is set equal to it. Compilation then emits a local holding a lambda built from
 * that patch and binds the output to that local. The region is not synchronous, may execute more
 * than once, and supports no border control points.
 */
using System.Collections.Generic;
using System.Linq;
using VL.Lang.Platforms;
using VL.Lang.Platforms.Roslyn;
using VL.Lang.Symbols;
using VL.Lang.Symbols.Mutable;
using VL.Model;
using VL.MutableModel;
using static VL.Lang.Platforms.Roslyn.SyntaxFactoryUtils;
using Patch = VL.MutableModel.Patch;
using Pin = VL.MutableModel.Pin;

namespace VL.Lib.Primitive
{
    class AnonymousOperationRegion : IntrinsicRegionDefinition
    {
        private IPatch FPatchDescription;

        public AnonymousOperationRegion(ISymbolSource symbolSource, IPlatformTypes platformTypes) : base(symbolSource, platformTypes, new NameAndVersion("Delegate"))
        {
        }

        public override ElementKind Kind => ChoiceBasedNodeReference.DelegateRegionRef.Kind;

        protected override IEnumerable<ElementKind> GetApplicationKinds() => new ElementKind[] { ElementKind.ApplicationRegion };

        public override string Summary => "Returns an anonymous operation";
        public override bool RegionIsSynchronous => false;
        public override bool RegionExecutesOnlyOnce => false;
        public override bool IsAtomic => true;
        public override ControlPointKind SupportedBorderControlPoints => ControlPointKind.None;

        protected override IEnumerable<IPinDefinitionSymbol> GetOutputs()
        {
            // The output's type starts as the type parameter T, which GetConstraints later equates
            // with the function type inferred from the inner patch.
            yield return new PinDefinitionSymbol(this, ElementKind.OutputPin, "Functionality", new TypeParameterSymbol(this, "T"));
        }

        public override IEnumerable<TypeConstraint> GetConstraints(IBuildContext buildContext, INodeSymbol node)
        {
            var output = node.Outputs.FirstOrDefault();
            if (output == null) yield break; // We're inside our formal node :/ 
            var patch = node.Patches.FirstOrDefault() as VL.Lang.Symbols.PatchSymbol;
            if (patch == null)
                yield break;

            // The chained assignment also records the inferred type on the patch symbol's
            // DelegateType, so it is kept beyond this constraint.
            var delegateType = patch.DelegateType = PatchAndDataflowHelpers.InferFuncTypeFromPatch(node, patch, buildContext.PlatformTypes);
            yield return new TypeConstraint(output.Type, delegateType, TypeConstraintRelation.Equal, node, ConstraintReason.DelegateOutput);
        }

        public override IEnumerable<IPatch> GetPatchDescriptions(INode node)
        {
            // The first request builds the description with apn and stores it in
            // FPatchDescription, and later requests return the stored instance.
            yield return FPatchDescription ?? InterlockedHelper.Init(ref FPatchDescription, apn());
        }

        // Roslyn compilation of regions
        public override void Compile(PatchCompiler compiler, IPatchSymbol patch, INodeSymbol node, IndentingStringBuilder syntaxNodes, IBorderControlPointSymbol cp = null)
        {
            var output = node.Outputs.FirstOrDefault();
            if (output is null)
                return;

            var impasse = node.Patches.FirstOrDefault();
            if (impasse is null)
                return;

            // Emits a statement shaped like "Type name = <lambda>;". The local name is reserved
            // and the app host captured before the lambda text is generated, and only after the
            // semicolon is the output bound to the local, so readers of the pin refer to it.
            var fieldName = compiler.GenerateLocalName(output);
            compiler.CaptureCurrentAppHost();
            syntaxNodes.AppendContent($"{compiler.GetTypeExpression(output.Type)} {fieldName} = ");
            compiler.GenerateLambda(node, impasse);
            syntaxNodes.AppendSemicolonAndNewLine();
            compiler.Bind(output, fieldName);
        }

        internal static IPatch apn()
        {
            return new Patch(ElementKind.IndependentPatchFlag, null, null)
            {
                SupportsPins = true
            };
        }

    }
}
