/*
 * Wraps an existing node definition and exposes all of its inputs plus one trailing Boolean pin
 * named Apply, whose compile-time default comes from the constructor. Applies decides from a patch
 * node and a definition whether such a wrapper is needed. GetApplyPinViolations checks whether the
 * wrapped definition can take the pin: it must have at most one output, and with one output it
 * needs a first input whose type has the output type as a supertype. Violations become error
 * messages and also make the virtual Apply pin invalid and unused. Two wrappers are equal when
 * their patch and wrapped definition are equal.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using VL.Core.Diagnostics;
using VL.Lang.Symbols.Mutable;
using VL.Model;
using VL.MutableModel;

namespace VL.Lang.Symbols
{
    sealed class ByPassNodeDefinition : BaseLifting<ByPassNodeDefinition>
    {
        /// <summary>
        /// Reference to the wrapped node, exposed through LiftedReference.
        /// </summary>
        INodeReferenceSymbol FLiftedReference;
        readonly PatchSymbol FPatch;
        readonly bool FApplyByDefault;
        /// <summary>
        /// Default until Inputs is first read, then filled through CacheNoLock from GetInputs.
        /// </summary>
        ImmutableArray<IPinDefinitionSymbol> FInputs;

        public ByPassNodeDefinition(PatchSymbol patch, INodeReferenceSymbol nodeReference, bool applyByDefault) : base(patch.PlatformTypes)
        {
            FPatch = patch;
            FApplyByDefault = applyByDefault;
            this.FLiftedReference = nodeReference;
        }

        public override INodeReferenceSymbol LiftedReference => FLiftedReference;

        /// <summary>
        /// True only when the patch node's last input is named Apply, the definition is atomic, and
        /// the definition's own last input is not already named Apply. Example: definition inputs
        /// (A, B) and node inputs (A, B, Apply) give true, while definition inputs (A, Apply) give
        /// false.
        /// </summary>
        public static bool Applies(INodeDefinitionSymbol definition, INode node)
        {
            var lastPin = node.Inputs.LastOrDefault();
            if (lastPin == null || !definition.IsAtomic || lastPin.Name != "Apply")
                return false;

            var lastDefinitionPin = definition.Inputs.LastOrDefault();
            // A definition without inputs yields null here, which differs from "Apply", so it
            // still qualifies.
            return lastDefinitionPin?.Name != "Apply";
        }

        public override ImmutableArray<IPinDefinitionSymbol> Inputs => this.CacheNoLock(ref FInputs, GetInputs);

        public override IEnumerable<Message> GetMessagesFor(INodeSymbol node)
        {
            var apply = node.Inputs.FirstOrDefault(p => p.Name == "Apply");
            // Errors go on the node's Apply pin element when the node has such a pin, otherwise on
            // the node's own element.
            var element = apply?.Element ?? node.Element;

            foreach (var warning in GetApplyPinViolations())
                yield return new Message(element, MessageSeverity.Error, warning);
        }

        IEnumerable<string> GetApplyPinViolations()
        {
            var originalDefinition = LiftedDefinition;
            var outputs = originalDefinition.Outputs;
            // A definition without outputs never produces a message, and the branches below are
            // exclusive, so at most one message comes back.
            if (outputs.Length > 0)
            {
                var originalInputs = originalDefinition.Inputs;
                if (outputs.Length > 1)
                {
                    yield return "The apply pin can only be used on nodes with at most one output.";
                }
                else if (originalInputs.Length == 0)
                {
                    yield return "A node with one output using the apply pin must also have at least one input.";
                }
                else if (!FirstInputAndOutputTypesMatch(originalInputs[0], outputs[0]))
                {
                    yield return $"The apply pin can only be used if the type of \"{originalInputs[0].Name}\" is the same or a subtype of the \"{outputs[0].Name}\" type.";
                }
            }
        }

        /// <summary>
        /// Two implicit state pins match outright; any other pair is decided by
        /// HasSuperType_Ungeneric_NotBound on the input type against the output type.
        /// </summary>
        bool FirstInputAndOutputTypesMatch(IPinDefinitionSymbol input, IPinDefinitionSymbol output)
        {
            if (input is ImplicitStatePinDefinitionSymbol && output is ImplicitStatePinDefinitionSymbol)
                return true;

            return input.Type.HasSuperType_Ungeneric_NotBound(output.Type);
        }

        /// <summary>
        /// The wrapped inputs keep their order and the Apply pin always comes last, which is the
        /// position Applies checks on the patch node.
        /// </summary>
        IEnumerable<IPinDefinitionSymbol> GetInputs()
        {
            foreach (var pin in LiftedDefinition.Inputs)
                yield return pin;

            yield return new ApplyPinDefinition(this, new CompileTimeValueSymbol(this, PlatformTypes.Boolean, FApplyByDefault));
        }

        /// <summary>
        /// FApplyByDefault takes no part here, so two wrappers that differ only in the Apply
        /// default compare equal.
        /// </summary>
        public override bool Equals(ByPassNodeDefinition other)
        {
            return other != null && FPatch.Equals(other.FPatch) && LiftedDefinition.Equals(other.LiftedDefinition);
        }

        public override string ToString() => $"{LiftedDefinition} (with apply pin)";

        /// <summary>
        /// Virtual Boolean pin owned by the wrapper, with optional visibility, local exposition and
        /// no parameter modifier.
        /// </summary>
        class ApplyPinDefinition : VirtualPinDefinitionSymbol
        {
            public ApplyPinDefinition(ByPassNodeDefinition parent, ICompileTimeValueSymbol defaultValue)
                : base(parent)
            {
                Name = "Apply";
                DefaultValue = defaultValue;
            }

            public ByPassNodeDefinition Parent => base.Parent as ByPassNodeDefinition;

            public override INodeDefinitionSymbol ContainingNode => Parent;

            public override ElementKind Kind => ElementKind.ApplyPin;

            public override string Name { get; }

            public override ITypeSymbol Type => DocSymbols.PlatformTypes.Boolean;

            public override PinVisibility Visibility => PinVisibility.Optional;

            public override ICompileTimeValueSymbol DefaultValue { get; }

            public override PinExpositionMode Exposition => PinExpositionMode.Local;

            public override ParameterModifier Modifier => ParameterModifier.None;

            /// <summary>
            /// Recomputed on each read by rerunning the violation checks on the parent; whenever
            /// the pin is invalid it also reports itself as unused.
            /// </summary>
            public override bool IsValid =>
                !Parent.GetApplyPinViolations().Any();

            public override bool IsUnused => !IsValid;
        }
    }
}
