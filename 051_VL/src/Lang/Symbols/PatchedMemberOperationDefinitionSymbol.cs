/*
 * Represents an operation patched inside a product type, optionally implementing an interface
 * operation whose template seeds the sub-patch. The node-facing pin lists are built lazily and
 * cached. Inputs start with a state input unless the operation is a Create, then come the patch's
 * own inputs deduplicated by name, and finally an Apply pin for non-Create operations without
 * outputs. Outputs start with a state output when there is no template or the template has one.
 * Symbol lookup, category, state type and type-parameter permission defer to the containing type.
 * Messages gain one summary error whenever a descendant reports an error, and generic interface
 * templates throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.Immutable;
using VL.Model;
using VL.Core;

namespace VL.Lang.Symbols
{
    sealed class PatchedMemberOperationDefinitionSymbol : PatchedSubPatchSymbol, IPatchedMemberOperationDefinitionSymbol
    {
        private ImmutableArray<IPinDefinitionSymbol> FInputs;
        private ImmutableArray<IPinDefinitionSymbol> FOutputs;
        private ImmutableArray<ITypeParameterSymbol> FTypeParameters;
        private ImmutableArray<INodeDefinitionSymbol> FNodeParameters;
        private ImmutableArray<IPatchTemplate> FTemplates;
        private HashSet<IDefinitionSymbol> FDirectlyReferencedDefinitions;
        private HashSet<IDefinitionSymbol> FIndirectlyReferencedDefinitions;
        private ImmutableArray<Message<ElementId>> FMessages;

        /// <summary>
        /// A null implementationOf yields a null template, which later makes CreateOutputs add a
        /// state output.
        /// </summary>
        public PatchedMemberOperationDefinitionSymbol(PatchedProductTypeSymbol containingType, Patch subPatch, IOperationDefinitionSymbol implementationOf)
            : base(containingType, subPatch, implementationOf?.ToTemplate())
        {
            ImplementationOf = implementationOf;
        }

        /// <summary>
        /// Hides the base Parent. The as-cast yields null if the base parent is not a
        /// PatchedProductTypeSymbol.
        /// </summary>
        public new PatchedProductTypeSymbol Parent => base.Parent as PatchedProductTypeSymbol;

        public override ElementKind Kind => ElementKind.OperationFlag | ElementKind.SubPatchFlag;

        public override TaggedInfo Info => Patch?.Info ?? TaggedInfo.Empty;

        public IPatchSymbol Body => this;

        public override DocSymbols SymbolSource => ContainingType.SymbolSource;

        public PatchedProductTypeSymbol ContainingType => Parent;
        public IPatchedTopLevelDefinitionSymbol TopLevelDefinition => ContainingType;

        public IOperationDefinitionSymbol ImplementationOf { get; }

        public override Category ParentCategory => ContainingType.DefaultCategoryForNodes;

        /// <summary>
        /// Explicit implementation: callers through INodeDefinitionSymbol see the list from
        /// CreateInputs. Inside this class, the unqualified Inputs name the patch's own pins.
        /// </summary>
        IReadOnlyList<IPinDefinitionSymbol> INodeDefinitionSymbol.Inputs => InterlockedHelper.CacheNoLock<IPinDefinitionSymbol>(ref FInputs, CreateInputs);

        IReadOnlyList<IPinDefinitionSymbol> INodeDefinitionSymbol.Outputs => InterlockedHelper.CacheNoLock<IPinDefinitionSymbol>(ref FOutputs, CreateOutputs);

        IConcreteTypeSymbol INodeDefinitionSymbol.ContainingType => ContainingType;

        IReadOnlyList<ITypeSymbol> INodeDefinitionSymbol.TypeArguments => Array.Empty<ITypeSymbol>();

        IReadOnlyList<INodeDefinitionSymbol> INodeDefinitionSymbol.NodeArguments => Array.Empty<INodeDefinitionSymbol>();

        public bool IsACreate => this.Name == NameAndVersion.Create;

        /// <summary>
        /// Every Create counts as the default create. No other overload is distinguished.
        /// </summary>
        public bool IsDefaultCreate => IsACreate;

        public bool IsDestructor => this.Name == NameAndVersion.Destroy;

        public bool IsInterfaceOperation => ImplementationOf != null;

        public bool IsStaticConstructor => false;

        public ITypeSymbol RegionStateType => null;

        public IEnumerable<IGrouping<string, IPinDefinitionSymbol>> PinGroups => PatchAndDataflowHelpers.GetPinGroups(this);

        public IPinDefinitionSymbol StateInput => Inputs.FirstOrDefault(p => p.IsState);

        public IPinDefinitionSymbol StateOutput => Outputs.FirstOrDefault(p => p.IsState);

        public ITypeSymbol StateType => ContainingType;

        /// <summary>
        /// When the containing type forbids type parameters, an empty array is returned and nothing
        /// is cached.
        /// </summary>
        public IReadOnlyList<ITypeParameterSymbol> TypeParameters => ContainingType.AreTypeParametersAllowed ? InterlockedHelper.CacheNoLock<ITypeParameterSymbol>(ref FTypeParameters, this.GetTypeParameters) : ImmutableArray<ITypeParameterSymbol>.Empty;

        public bool IsAdaptiveLeave => PatchAndDataflowHelpers.GetIsAdaptiveLeave(this);

        public bool IsBoundToType => true;

        public bool IsGeneric => this.TypeParameters.Any();

        public bool ShowCategory => true;

        public bool SupportsBorderControlPoints => false;

        public IReadOnlyList<INodeDefinitionSymbol> NodeParameters => InterlockedHelper.CacheNoLock<INodeDefinitionSymbol>(ref FNodeParameters, this.GetNodeParameters);

        public override IEnumerable<Message<ElementId>> Messages => InterlockedHelper.CacheNoLock<Message<ElementId>>(ref FMessages, GetMessages);

        /// <summary>
        /// A null element counts as not public, so the operation is hidden.
        /// </summary>
        public override bool HiddenForGUI => !(this.Element?.IsPublic ?? false);

        Node IDefinitionSymbol.Node => null;

        public IReadOnlyCollection<IDefinitionSymbol> DirectlyReferencedDefinitions => InterlockedHelper.CacheNoLock<HashSet<IDefinitionSymbol>>(ref FDirectlyReferencedDefinitions, this.GetDirectlyReferencedDefinitions);

        public IReadOnlyCollection<IDefinitionSymbol> IndirectlyReferencedDefinitions => InterlockedHelper.CacheNoLock<HashSet<IDefinitionSymbol>>(ref FIndirectlyReferencedDefinitions, this.GetIndirectlyReferencedDefinitions);

        public ISymbol GetSymbol(Element element)
        {
            return ContainingType.GetSymbol(element);
        }

        /// <summary>
        /// The cast picks the visitor's IOperationDefinitionSymbol overload rather than one for the
        /// concrete class.
        /// </summary>
        public override T Dispatch<T>(ISymbolVisitor<T> visitor)
        {
            return visitor.Visit(this as IOperationDefinitionSymbol);
        }

        IEnumerable<IPinDefinitionSymbol> CreateInputs()
        {
            // "Apply" is reserved from the start, so a patch input with that name is always
            // dropped. This happens even for Create, where no Apply pin is added.
            var usedNames = new HashSet<string>() { "Apply" };

            if (!IsACreate)
            {
                // The state input comes first for non-Create operations, and its name is reserved
                // so a same-named patch input is skipped.
                var statePin = new PatchedStatePinDefinitionSymbol(this, ElementKind.StateInputPin);
                usedNames.Add(statePin.Name);
                yield return statePin;
            }

            foreach (var p in Inputs)
            {
                // HashSet.Add returns false for repeats, so the first pin with a name wins. For
                // example, inputs "A", "A", "Apply" produce only the first "A".
                if (usedNames.Add(p.Name))
                {
                    yield return p;
                }
            }

            // The Apply pin is appended last, and only when the operation is not a Create and has
            // no outputs of its own.
            if (!IsACreate && Outputs.Length == 0)
            {
                yield return new PatchedApplyPinDefinitionSymbol(this);
            }
        }

        IEnumerable<IPinDefinitionSymbol> CreateOutputs()
        {
            var usedNames = new HashSet<string>();

            // A state output is added when there is no template, or when a template pin carries
            // the StateOutputPin flag.
            if (RawTemplate == null || RawTemplate.Pins.Any(p => p.Kind.HasFlag(ElementKind.StateOutputPin)))
            {
                var pin = new PatchedStatePinDefinitionSymbol(this, ElementKind.StateOutputPin);
                usedNames.Add(pin.Name);
                yield return pin;
            }

            foreach (var p in Outputs)
            {
                if (usedNames.Add(p.Name))
                {
                    yield return p;
                }
            }
        }

        private IEnumerable<Message<ElementId>> GetMessages()
        {
            foreach (var message in base.Messages)
                yield return message;

            // Descendant messages are not passed on; only whether any of them is an error matters,
            // and that is collapsed into one summary error after the base messages.
            if (GetMessagesOfDescendents().Any(m => m.Severity == MessageSeverity.Error))
                yield return new Message<ElementId>(Element, MessageSeverity.Error, "The patch has errors.");
        }

        IEnumerable<Message<ElementId>> GetMessagesOfDescendents()
        {
            foreach (var nSymbol in PatchAndDataflowHelpers.GetDescendents(this).OfType<ISymbolWithMessages>())
            {
                // For a fragment, its parent's messages are yielded before the fragment's own. A
                // parent shared by several fragments therefore contributes once for each of them.
                var comment = (nSymbol as IFragmentSymbol)?.Parent as ISymbolWithMessages;
                if (comment != null)
                {
                    foreach (var m in comment.Messages)
                        yield return m;
                }

                foreach (var message in nSymbol.Messages)
                    yield return message;
            }
        }

        protected override IPatchTemplate GetInstancedTemplate()
        {
            // Templates are used as they are, without instantiation. An operation that is generic,
            // or belongs to a generic type, throws instead.
            if (RawTemplate is IOperationDefinitionSymbol op)
            {
                if (op.IsGeneric || (op.ContainingType?.IsGeneric ?? false))
                    throw new NotSupportedException("Implementing generic interfaces is not supported yet!");
            }

            return RawTemplate;
        }

        protected override IPatchTemplate GetUnifiedTemplate()
        {
            // Same rule as GetInstancedTemplate, applied to the instanced template, which is
            // passed on unchanged as the unified one.
            if (InstancedTemplate is IOperationDefinitionSymbol op)
            {
                if (op.IsGeneric || (op.ContainingType?.IsGeneric ?? false))
                    throw new NotSupportedException("Implementing generic interfaces is not supported yet!");
            }

            return InstancedTemplate;
        }
    }
}
