/*
 * Defines two region plugins whose outputs are delegates compiled from the region's inner patches.
 * The Delegate region has one output: GetConstraints ties its type to a function type inferred
 * from the node's first patch, and Emit writes that patch as a lambda into a typed local bound to
 * the output. The Anonymous region holds several operation sub-patches: FilterPins rebuilds its
 * outputs as one delegate pin per sub-patch, and GetConstraints and Emit pair each output with the
 * sub-patch of the same name. Both plugins store the inferred function type on the patch symbol's
 * DelegateType while constraints are enumerated.
 */
using Microsoft.CodeAnalysis.CSharp.Syntax;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using VL.Lang.Platforms;
using VL.Lang.Platforms.Roslyn;
using VL.Lang.Symbols;
using VL.Model;
using VL.Core;
using VL.MutableModel;

namespace VL.Lib.Primitive
{
    /// <summary>
    /// Region with no inputs whose body becomes a single lambda, exposed through the one
    /// Functionality output.
    /// </summary>
    public class AnonymousOperationRegion : NodePluginBase, IRegionPlugin
    {
        /// <summary>
        /// Same value as the pin kind in AnonymousTypeRegion, so the delegate outputs of both
        /// regions share one pin kind.
        /// </summary>
        const ElementKind DelegatePinKind = (ElementKind)1572866;
        const ElementKind DelegateApplicationKind = unchecked((ElementKind)0xD000000000000000);

        /// <summary>
        /// Placeholder type of the Functionality output. It has no owning node, so every
        /// enumeration of Outputs hands out this same instance. GetConstraints equates the pin's
        /// type with the inferred function type.
        /// </summary>
        readonly ITypeParameterSymbol FTDelegateTypeParameter;

        public AnonymousOperationRegion(IServiceProvider serviceProvider, IPlatformTypes platformTypes)
        {
            PlatformTypes = platformTypes;
            FTDelegateTypeParameter = new TypeParameterSymbol(null, platformTypes, "TDelegate");
        }

        public IPlatformTypes PlatformTypes { get; }

        public override NameAndVersion Name => new NameAndVersion("Delegate", null);
        public override string Category => "Primitive.Advanced";
        public override ElementKind Kind => (ChoiceBasedNodeReference.DelegateRegionRef as ChoiceBasedReference).Kind;
        public IEnumerable<ElementKind> ApplicationKinds => new ElementKind[] { DelegateApplicationKind };
        public override string Summary => "Returns an anonymous operation";
        public bool IsSynchronous => false;
        public bool ExecutesOnlyOnce => false;
        public bool IsAtomic => true;
        public ControlPointKind SupportedBorderControlPoints => ControlPointKind.None;

        public override IEnumerable<IPinDescription> Inputs
        {
            get
            {
                yield break;
            }
        }

        public override IEnumerable<IPinDescription> Outputs
        {
            get
            {
                yield return new PinDescription(DelegatePinKind, "Functionality", FTDelegateTypeParameter);
            }
        }

        public bool IsCached(IBorderControlPointSymbol cp)
        {
            return false;
        }

        /// <summary>
        /// Yields at most one constraint. It yields none when the node has no output or its first
        /// patch is not a PatchSymbol. Because this is an iterator, DelegateType is assigned only
        /// when the caller enumerates far enough.
        /// </summary>
        public override IEnumerable<TypeConstraint> GetConstraints(INodeSymbol node)
        {
            var output = node.Outputs.FirstOrDefault();
            if (output is null)
                yield break;

            var anonymousTypePatchSymbol = node.Patches.FirstOrDefault() as PatchSymbol;
            if (anonymousTypePatchSymbol is null)
                yield break;

            // Indicate that the delegate function type is supposed to come from the patch
            var delegateType = anonymousTypePatchSymbol.DelegateType = PatchAndDataflowHelpers.InferFuncTypeFromPatch(node, anonymousTypePatchSymbol);

            // And go
            yield return new TypeConstraint(output.Type, delegateType, TypeConstraintRelation.EqualityConstraint, node, ConstraintReason.PinToPin);
        }

        /// <summary>
        /// Pins are left as given, so the single output described by Outputs stands.
        /// </summary>
        public void FilterPins(INodeSymbol node, ref ImmutableArray<IPinDefinitionSymbol> inputs, ref ImmutableArray<IPinDefinitionSymbol> outputs)
        {

        }


        /// <summary>
        /// The node argument is not used. The first computed description is kept in
        /// FPatchDescription and returned on every later call.
        /// </summary>
        public VL.Model.IPatch GetPatchDescription(INode node)
        {
            return FPatchDescription ?? InterlockedHelper.Init(ref FPatchDescription, Compute());

            VL.Model.IPatch Compute()
            {
                // A single application patch that accepts pins and describes the region body.
                return new Patch(ElementKindHelpers.ApplicationKind, null) { SupportsPins = true };
            }
        }
        VL.Model.IPatch FPatchDescription;

        /// <summary>
        /// Emits nothing when the node lacks an output or a patch. Otherwise it turns the first
        /// patch into a lambda, declares a local of the output's type initialised with it, and
        /// binds the output to that local's identifier so that later uses of the output resolve to
        /// the variable.
        /// </summary>
        public void Emit(IRoslynPatchCompiler compiler, IPatchSymbol patch, INodeSymbol node, List<StatementSyntax> syntaxNodes, IBorderControlPointSymbol cp = null)
        {
            var anonymousTypeDelegate = node.Outputs.FirstOrDefault();
            if (anonymousTypeDelegate is null)
                return;

            var anonymousTypePatchSymbol = node.Patches.FirstOrDefault();
            if (anonymousTypePatchSymbol is null)
                return;

            var lambda = compiler.GenerateLambda(node, anonymousTypePatchSymbol);
            var csLocalVariableName = compiler.GenerateLocalName(anonymousTypeDelegate);
            var csLocalVariableNameIdentifier = compiler.IdentifierName(csLocalVariableName);

            compiler.Bind(anonymousTypeDelegate, csLocalVariableNameIdentifier);
            syntaxNodes.Add(SyntaxFactoryUtils.LocalDeclarationStatement(compiler.GetTypeExpression(anonymousTypeDelegate.Type), csLocalVariableName, lambda));
        }
    }


    /// <summary>
    /// Region holding several operations, each exposed as its own delegate output named after the
    /// operation.
    /// </summary>
    public class AnonymousTypeRegion : NodePluginBase, IRegionPlugin
    {
        const ElementKind DelegatePinKind = (ElementKind)1572866;
        const ElementKind AnonymousApplicationKind = unchecked((ElementKind)0xD200000000000000);

        /// <summary>
        /// Default type parameters for the Create and Update outputs described by Outputs.
        /// FilterPins replaces a node's actual outputs with pins derived from its sub-patches.
        /// </summary>
        ITypeParameterSymbol FCreateDelegateParameter;
        ITypeParameterSymbol FUpdateDelegateParameter;

        public AnonymousTypeRegion(IServiceProvider serviceProvider, IPlatformTypes platformTypes)
        {
            PlatformTypes = platformTypes;
            FCreateDelegateParameter = new TypeParameterSymbol(null, platformTypes, "TCreate");
            FUpdateDelegateParameter = new TypeParameterSymbol(null, platformTypes, "TUpdate");
        }

        public IPlatformTypes PlatformTypes { get; }

        public override NameAndVersion Name => new NameAndVersion("Anonymous", null);
        public override string Category => "Primitive.Advanced";

        public override ElementKind Kind => (ChoiceBasedNodeReference.AnonymousRegionRef as ChoiceBasedReference).Kind;

        public IEnumerable<ElementKind> ApplicationKinds => new ElementKind[] { AnonymousApplicationKind };

        public override string Summary => "An anonymous type - each of its operations are made available through a delegate output";

        public bool IsSynchronous => false;

        public bool ExecutesOnlyOnce => false;

        public bool IsAtomic => false;
        public ControlPointKind SupportedBorderControlPoints => ControlPointKind.None;


        public override IEnumerable<IPinDescription> Inputs
        {
            get
            {
                yield break;
            }
        }

        public override IEnumerable<IPinDescription> Outputs
        {
            get
            {
                yield return new PinDescription(DelegatePinKind, NameAndVersion.Create, FCreateDelegateParameter);
                yield return new PinDescription(DelegatePinKind, NameAndVersion.Update, FUpdateDelegateParameter);
            }
        }

        public bool IsCached(IBorderControlPointSymbol cp)
        {
            return false;
        }

        /// <summary>
        /// Discards the proposed outputs and rebuilds them from the sub-patches of the node's first
        /// patch, in their order. For example, sub-patches Create and Update yield outputs Create
        /// and Update typed TCreate and TUpdate. If that patch has no IPatch model element, the
        /// outputs stay as given. Inputs are never changed.
        /// </summary>
        public void FilterPins(INodeSymbol node, ref ImmutableArray<IPinDefinitionSymbol> inputs, ref ImmutableArray<IPinDefinitionSymbol> outputs)
        {
            var definition = node.Patches.FirstOrDefault()?.Element as VL.Model.IPatch;
            if (definition is null)
                return;

            var builder = outputs.ToBuilder();
            // Clearing means none of the incoming outputs survive, even ones that already match a
            // sub-patch.
            builder.Clear();

            foreach (var subPatch in definition.SubPatches)
            {
                // Each pin gets a new type parameter owned by the node. This requires
                // node.DocSymbols to be a PatchedSymbol, otherwise the cast throws
                // InvalidCastException.
                builder.Add(new VL.Lang.Symbols.Mutable.PinDefinitionSymbol(node, DelegatePinKind, subPatch.Name, new TypeParameterSymbol(node, ((PatchedSymbol)node.DocSymbols).PlatformTypes, $"T{subPatch.Name}") { IsUnused = true }));
            }
            outputs = builder.ToImmutable();
        }

        /// <summary>
        /// Yields one equality constraint for each output whose name matches a PatchSymbol
        /// sub-patch. Outputs without a match are skipped. As with the Delegate region,
        /// DelegateType is set on each sub-patch only as the sequence is consumed.
        /// </summary>
        public override IEnumerable<TypeConstraint> GetConstraints(INodeSymbol node)
        {
            var platformTypes = ((PatchedSymbol)node.DocSymbols).PlatformTypes;

            var anonymousTypePatchSymbol = node.Patches.FirstOrDefault();
            if (anonymousTypePatchSymbol is null)
                yield break;

            foreach (var delegateOutput in node.Outputs)
            {
                // Create typed deleget function type for output
                var patch = anonymousTypePatchSymbol.Patches.FirstOrDefault(p => p.Name == delegateOutput.Name) as PatchSymbol;
                if (patch is null)
                    continue;

                // Indicate that the delegate function type is supposed to come from the patch
                var delegateType = patch.DelegateType = PatchAndDataflowHelpers.InferFuncTypeFromPatch(node, patch);

                // And go
                yield return new TypeConstraint(delegateOutput.Type, delegateType, TypeConstraintRelation.EqualityConstraint, node, ConstraintReason.PinToPin);
            }
        }


        /// <summary>
        /// Builds a new description on every call. With a node, it creates one operation per
        /// output, named after the output. Without a node, it offers a Create operation plus an
        /// optional Update that is the default.
        /// </summary>
        public VL.Model.IPatch GetPatchDescription(INode node)
        {
            var patch = new Patch(ElementKindHelpers.AnonymousTypeKind);
            if (node != null)
            {
                // copy type information from node to description
                var hasUpdate = false;
                foreach (var pin in node.Outputs)
                {
                    patch.Children.Add(
                        new Patch(ElementKindHelpers.OperationKind, patch, pin.Name)
                        {
                            SupportsPins = true,
                            IsDefault = hasUpdate = pin.Name == "Update"
                        });
                }

                if (!hasUpdate)
                {
                    // Mark the first operation other than 'Create' as default if there is no default output
                    var operations = patch.Children.OfType<Patch>();
                    // Prefers the first operation not named Create and falls back to Create
                    // itself. For example, outputs Create and Reset make Reset the default, while
                    // a lone Create output makes Create the default.
                    var defaultOperation = operations.FirstOrDefault(p => p.Name.NamePart != "Create") ?? operations.FirstOrDefault();
                    // With no outputs there is no operation, so none is marked.
                    if (defaultOperation is object)
                        defaultOperation.IsDefault = true;
                }

            }
            else
            {
                //add at least one operation. Most probably it is Update, but in case there is a readonly 
                // type, then the operation will be create
                patch.Children.Add(
                       new Patch(ElementKindHelpers.OperationKind, patch, "Create")
                       {
                           SupportsPins = true
                       });
                // Update is the default but optional, so a type may be described with Create
                // alone.
                patch.Children.Add(
                    new Patch(ElementKindHelpers.OperationKind, patch, "Update")
                    {
                        IsOptional = true,
                        IsDefault = true,
                        SupportsPins = true
                    });
            }
            return patch;
        }

        /// <summary>
        /// For each output with a same-named operation, it appends a typed local initialised with
        /// that operation's lambda and binds the output to it, in output order. Outputs without a
        /// matching operation emit nothing.
        /// </summary>
        public void Emit(IRoslynPatchCompiler compiler, IPatchSymbol patch, INodeSymbol node, List<StatementSyntax> syntaxNodes, IBorderControlPointSymbol cp = null)
        {
            var anonymousTypePatchSymbol = node.Patches.FirstOrDefault();
            if (anonymousTypePatchSymbol is null)
                return;

            foreach (var output in node.Outputs)
            {
                var operation = anonymousTypePatchSymbol.Patches.FirstOrDefault(p => p.Name == output.Name);
                if (operation is null)
                    continue;

                var lambda = compiler.GenerateLambda(node, operation);
                var csLocalVariableName = compiler.GenerateLocalName(output);
                var csLocalVariableNameIdentifier = compiler.IdentifierName(csLocalVariableName);

                compiler.Bind(output, csLocalVariableNameIdentifier);
                syntaxNodes.Add(SyntaxFactoryUtils.LocalDeclarationStatement(compiler.GetTypeExpression(output.Type), csLocalVariableName, lambda));
            }
        }
    }
}
