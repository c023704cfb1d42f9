/*
 * Defines an operation patched inside a region of a parent build item. It is always static, never
 * abstract or override, and not bound to a type. InitFrom first picks a forwarded operation from
 * the patch's autoconnect node, then runs base initialization, and then validates the
 * CreateDefault and RegisterServices signatures. The resulting messages are stored for
 * CollectMessages and make GetIsUnusedSafe return true. GetInputs and GetOutputs shape state pins:
 * CreateDefault gets no inputs and one out state output, and Create marks its first output as
 * state. Under a type forward, pins with conventional state names become state. Documentation and
 * the Obsolete attribute fall back to the forwarded operation.
 */
using VL.Core.Utils;
using System.Collections.Immutable;
using VL.Model;
using VL.Core;
namespace VL.Lang.Symbols
{
    sealed class RegionOperationDefinitionSymbol : OperationDefinitionSymbol, IPatchedRegionOperationDefinitionSymbol
    {
        /// <summary>
        /// May be null, as the null-conditional uses show; it decides IsCreateDefault,
        /// ContainingType and whether state pins are marked.
        /// </summary>
        private readonly BuildItem FParentItem;

        /// <summary>
        /// Set by InitFrom only for CreateDefault operations that break the signature rules;
        /// reported by CollectMessages.
        /// </summary>
        private Message? faultyCreateDefaultMessage;
        /// <summary>
        /// Set by IsFaultyRegisterServices when a RegisterServices operation has the wrong pins.
        /// </summary>
        private Message? faultyRegisterServicesMethod;

        public static RegionOperationDefinitionSymbol Create(DocSymbols documentSymbol, PatchedSymbol parent, INodeDefinition node, BuildItem parentItem, int localId = 0, bool hidden = false)
        {
            // Falls back to the dummy patch when the node has no child patch, so PatchReference is
            // always built.
            var patch = node.Children.OfType<IPatch>().FirstOrDefault() ?? Dummy.Patch;
            return new RegionOperationDefinitionSymbol(documentSymbol, parent, node, patch, parentItem, localId, hidden);
        }

        private RegionOperationDefinitionSymbol(DocSymbols documentSymbol, PatchedSymbol parent, INodeDefinition node, IPatch patch, BuildItem parentItem, int localId = 0, bool hidden = false)
            : base(parent, node, node.Name)
        {
            DocSymbols = documentSymbol;
            LocalId = localId;
            PatchReference = new PatchReferenceSymbol(this, patch);
            FParentItem = parentItem;
            // RegisterServices is always hidden; hidden operations get the "_H" suffix in
            // GetMetadataName.
            if (hidden || NameAndVersion.NamePart == "RegisterServices")
            {
                FSmell |= SymbolSmell.Hidden;
            }
        }

        public int LocalId { get; }

        public override sealed DocSymbols DocSymbols { get; }

        public override IOperationDefinitionSymbol ImplementationOf => Dummy.OperationDefinitionSymbol;

        public sealed override ElementKind Kind => ElementKind.OperationFlag;

        public sealed override bool IsAbstract => false;

        public override bool IsVirtual => false;

        public sealed override bool IsOverride => false;

        public sealed override bool IsStatic => true;

        public sealed override bool IsBoundToType => false;

        /// <summary>
        /// Tracing is turned off for any operation named like CreateDefault, even one that
        /// IsCreateDefault would reject.
        /// </summary>
        public override bool IsTracingEnabled => base.IsTracingEnabled && Name != VL.Model.NameAndVersion.CreateDefault.NamePart;

        public override PatchedConcreteTypeSymbol? ContainingType => FParentItem?.Definition as PatchedConcreteTypeSymbol;

        public bool IsCreateDefault
        {
            get
            {
                // True only under a type definition and with the CreateDefault name. The same name
                // in another context is treated as an ordinary operation.
                if (FParentItem != null && FParentItem.DefinitionModel.Kind.IsAnyTypeDefinition())
                {
                    // We need to check the name here because we could also be a state weaver or the Operation constructor
                    return NameAndVersion.NamePart == VL.Model.NameAndVersion.CreateDefault.NamePart;
                }

                return false;
            }
        }

        /// <summary>
        /// Uses the node's own setting when a node exists, otherwise the forwarded operation's.
        /// </summary>
        public override bool ShowCategory => Node?.ShowCategoryOfNodeDefinition ?? ForwardedOperation.ShowCategory;

        public sealed override INodeDefinition? Node => Element as INodeDefinition;

        public override sealed PatchReferenceSymbol PatchReference { get; }

        /// <summary>
        /// Text on the patched node wins; otherwise the forwarded operation's documentation is
        /// shown.
        /// </summary>
        public override string? Summary => Node.Summary ?? ForwardedOperation.Summary;
        public override string? Remarks => Node.Remarks ?? ForwardedOperation.Remarks;
        public override System.Collections.Immutable.ImmutableArray<string> Tags => Node.Tags;

        public bool IsFlexibleContainer => false;

        protected override IEnumerable<AttributeData> GetAttributes(ImmutableArray<Message>.Builder messages)
        {
            var obsoleteAttributeType = DocSymbols.PlatformTypes.ObsoleteAttribute;
            var hasObsoleteAttribute = false;

            // Every base attribute passes through; the scan only records whether an Obsolete
            // attribute is among them.
            foreach (var a in base.GetAttributes(messages))
            {
                if (ReferenceEquals(a.AttributeClass, obsoleteAttributeType))
                {
                    hasObsoleteAttribute = true;
                }
                yield return a;
            }

            if (!hasObsoleteAttribute)
            {
                // Without an own Obsolete attribute, only the forwarded operation's Obsolete
                // attributes are copied, so a forwarding operation inherits deprecation and
                // nothing else.
                foreach (var a in ForwardedOperation.Attributes)
                {
                    if (ReferenceEquals(a.AttributeClass, obsoleteAttributeType))
                    {
                        yield return a;
                    }
                }
            }
        }

        internal override void InitFrom(BuildItem item, PatchSymbol patch, PatchSymbol rootPatch)
        {
            IOperationDefinitionSymbol GetForwardedOperation(PatchSymbol c)
            {
                var autoconnectNode = c.GetSymbolsAsEnumerable().OfType<PatchedNodeSymbol>()
                    .Where(n => n.AutoConnect && !n.IsAutoGenerated)
                    .SingleOrDefaultIfNoneOrMany();
                if (autoconnectNode != null)
                {
                    // The node's definition is ignored if it is this operation itself, so an
                    // operation never forwards to itself.
                    if (autoconnectNode.RawNodeDefinition is IOperationDefinitionSymbol op && !op.Equals(this))
                        return op;
                }
                return Dummy.OperationDefinitionSymbol;
            }

            // ForwardedOperation is assigned before base.InitFrom, and the signature checks run
            // after it.
            ForwardedOperation = GetForwardedOperation(patch);

            base.InitFrom(item, patch, rootPatch);

            if (IsCreateDefault)
            {
                faultyCreateDefaultMessage = GetCreateDefaultErrorMessage(patch);
            }
            // The boolean result is ignored; only the out message is kept.
            IsFaultyRegisterServices(patch, out faultyRegisterServicesMethod);
        }

        internal override void CollectMessages(MessageCollectionContext context)
        {
            base.CollectMessages(context);

            if (faultyCreateDefaultMessage != null)
                context.Report(faultyCreateDefaultMessage);
            if (faultyRegisterServicesMethod != null)
                context.Report(faultyRegisterServicesMethod);
        }

        protected override bool GetIsUnusedSafe()
        {
            // An operation with an invalid CreateDefault or RegisterServices signature counts as
            // unused, alongside the base rule.
            return base.GetIsUnusedSafe() || faultyCreateDefaultMessage != null || faultyRegisterServicesMethod != null;
        }

        protected override bool GetIsAlreadyDefined(BuildItem item)
        {
            var categoryReference = new FullNameCategoryReference(ParentCategory.Category.FullName);
            // Candidates are operation calls with the same name in the same category.
            var reference = new ChoiceBasedNodeReference((VL.Model.NameAndVersion)Name, ElementKind.OperationCallFlag, new IChoice[] { categoryReference });

            foreach (var candidate in item.Document.ResolverToFindDuplicates.GetCandidates(reference, false))
            {
                var other = candidate.Item1;

                // Not me please
                if (ReferenceEquals(other, this))
                    continue;

                // A duplicate needs equal pin types in the same order on both inputs and outputs.
                // Two operations named Add taking (Integer32, Integer32) and (Float32, Float32)
                // are not duplicates.
                if (other.Inputs.SequenceEqual(Inputs, SignatureComparer.PinByType) && other.Outputs.SequenceEqual(Outputs, SignatureComparer.PinByType))
                {
                    return true;
                }
            }

            return false;
        }

        protected override string GetMetadataName()
        {
            var s = base.GetMetadataName();
            // Hidden operations, such as RegisterServices, get a distinct metadata name.
            if (Smell.IsHidden())
                return s + "_H";

            return s;
        }

        protected override IEnumerable<IPinDefinitionSymbol> GetInputs(PatchSymbol patch, HashSet<string> consumedNames, PatchSymbol rootPatch)
        {
            // CreateDefault never exposes inputs; base.GetInputs is not consulted.
            if (IsCreateDefault)
                return ImmutableArray<IPinDefinitionSymbol>.Empty;

            var inputs = base.GetInputs(patch, consumedNames, rootPatch).ToImmutableArray();

            // special state weaver stuff
            var parent = FParentItem?.Definition;
            // Create is excluded here because its state travels through its first output instead.
            if (parent != null && Name != VL.Model.NameAndVersion.Create)
            {
                if (parent is PatchedTypeForwardSymbol)
                {
                    // Marks the first non-group pin named Input, Input (this) or State Input; if
                    // none matches, no input becomes state.
                    var statePin = GetStatePin(inputs);
                    if (statePin != null)
                        statePin.IsState = true;
                }
            }

            return inputs;

            static PatchedPinDefinitionSymbol? GetStatePin(ImmutableArray<IPinDefinitionSymbol> pins)
            {
                foreach (var pin in pins)
                {
                    if (pin is PatchedPinDefinitionSymbol p && !p.Element.IsPinGroup)
                    {
                        var name = pin.Name;
                        if (name == "Input" || name == "Input (this)" || name == "State Input")
                        {
                            return p;
                        }
                    }
                }
                return null;
            }
        }

        protected override IEnumerable<IPinDefinitionSymbol> GetOutputs(PatchSymbol patch, HashSet<string> consumedNames, PatchSymbol rootPatch)
        {
            if (IsCreateDefault)
            {
                // Only the first patch output becomes the state output, an out parameter (also for an
                // adaptive leave: ParameterModifier has no adaptive kind); with no output the list is
                // empty and validation reports it.
                if (patch.Outputs.ElementAtOrDefault(0) is { } output)
                {
                    var modifier = ParameterModifier.Out;
                    // The state output is always an out parameter carrying the state flag.
                    return ImmutableArray.Create<IPinDefinitionSymbol>(new PatchedPinDefinitionSymbol(this, output, rootPatch) { IsState = true, Modifier = modifier });
                }
                else
                {
                    // Empty outputs make GetCreateDefaultErrorMessage report the
                    // exactly-one-output error.
                    return ImmutableArray<IPinDefinitionSymbol>.Empty;
                }
            }

            var outputs = base.GetOutputs(patch, consumedNames, rootPatch).ToImmutableArray();

            var parent = FParentItem?.Definition;
            if (parent != null)
            {
                // Special support for constructors and state weavers
                if (Name == VL.Model.NameAndVersion.Create)
                {
                    // For Create, the first output becomes state only if it is a patched pin; any
                    // later outputs stay ordinary.
                    if (outputs.ElementAtOrDefault(0) is PatchedPinDefinitionSymbol pin)
                    {
                        pin.IsState = true;
                    }
                }
                else if (parent is PatchedTypeForwardSymbol)
                {
                    // Same naming rule as for inputs, with Output, Output (this) or State Output.
                    var statePin = GetStatePin(outputs);
                    if (statePin != null)
                        statePin.IsState = true;
                }
            }

            return outputs;

            static PatchedPinDefinitionSymbol? GetStatePin(ImmutableArray<IPinDefinitionSymbol> pins)
            {
                foreach (var pin in pins)
                {
                    if (pin is PatchedPinDefinitionSymbol p && !p.Element.IsPinGroup)
                    {
                        var name = pin.Name;
                        if (name == "Output" || name == "Output (this)" || name == "State Output")
                        {
                            return p;
                        }
                    }
                }
                return null;
            }
        }

        private Message? GetCreateDefaultErrorMessage(PatchSymbol patch)
        {
            // The checks stop at the first failure, so at most one message is returned.
            if (Inputs.Length != 0)
                return NewMessage(Element, MessageSeverity.Error, "The CreateDefault operation must have no inputs.");

            if (Outputs.Length != 1)
                return NewMessage(Element, MessageSeverity.Error, "The CreateDefault operation must have exactly one output.");

            var output = Outputs[0];
            // The patch output is matched to the signature output by element identity.
            var outputPatchPin = patch.Outputs.FirstOrDefault(p => p.Element.Identity == output.Element.Identity);
            if (!outputPatchPin.IsConnected)
                return NewMessage(outputPatchPin.Element, MessageSeverity.Error, "The output must be connected.");

            using var constraintsHolder = Pooled.GetList<TypeConstraint>();
            var constraints = constraintsHolder.Value;

            var containingType = FParentItem?.GetSelfAsType();
            // The output must be a used concrete type, the containing type must be known, and the
            // output type could match the containing type's instance type. Every type constraint
            // this match produces must also link two type parameters.
            if (output.Type is not IConcreteTypeSymbol type || type.IsUnused || containingType == null || !UnificationHelpers.CouldMatchSuperType(type, containingType.GetInstanceType(), constraints, Enumerable.Empty<TypeConstraint>()) || !constraints.All(c => c.SourceType is ITypeParameterSymbol && c.SinkType is ITypeParameterSymbol))
                return NewMessage(outputPatchPin.Element, MessageSeverity.Error, "The output type must be assignment compatible to the containing type.");

            var symbols = patch.GetSymbols();
            for (int i = 0; i < symbols.Length; i++)
            {
                var symbol = symbols[i];
                if (symbol is PatchedNodeSymbol node)
                {
                    foreach (var pin in node.Inputs)
                    {
                        // Skips pins fed by a link whose source is not a patch pin. Unconnected
                        // pins, and pins fed from a patch pin, are checked against the containing
                        // type.
                        if (pin.IsConnected && pin.IncomingLinks[0].DataSource is not PatchedPatchPinSymbol)
                            continue;

                        if (HasSameCreateDefaultOperation(containingType, pin.Type))
                            return NewMessage(pin.Element, MessageSeverity.Error, $"The pin is not connected and has the same type as this CreateDefault operation is defined for.");
                    }
                }
                else if (symbol is PatchedDataHubSymbol hub)
                {
                    // A hub with incoming links or a set value needs no default, so it is skipped.
                    if (hub.IncomingLinks.Any() || hub.Value != null)
                        continue;

                    if (HasSameCreateDefaultOperation(containingType, hub.SinkType))
                        return NewMessage(hub.Element, MessageSeverity.Error, $"The hub is not connected and has the same type as this CreateDefault operation is defined for.");
                }
            }

            return null;

            static bool HasSameCreateDefaultOperation(IConcreteTypeSymbol containingType, ITypeSymbol type)
            {
                // The pin or hub type is compared after UninstantiateAndUnspecialize, not as
                // written.
                return containingType.Equals(type.UninstantiateAndUnspecialize());
            }
        }

        /// <summary>
        /// Returns true with a message when an operation named RegisterServices lacks exactly one
        /// IVLFactory input or has outputs. Other names return false with a null message.
        /// </summary>
        private bool IsFaultyRegisterServices(PatchSymbol patch, out Message? reason)
        {
            if (Name != "RegisterServices")
            {
                reason = null;
                return false;
            }

            var pl = DocSymbols.PlatformTypes;
            if (Inputs.Length != 1)
            {
                reason = NewMessage(Element, MessageSeverity.Error, $"The RegisterServices operation must have one input of type {pl.IVLFactory.Name}.");
                return true;
            }
            var p = Inputs[0];
            if (!p.Type.Equals(pl.IVLFactory))
            {
                reason = NewMessage(p.Element, MessageSeverity.Error, $"The pin must be of type {pl.IVLFactory}.");
                return true;
            }
            if (Outputs.Length != 0)
            {
                reason = NewMessage(Element, MessageSeverity.Error, $"The RegisterServices operation must have no outputs.");
                return true;
            }

            reason = null;
            return false;
        }
    }
}
