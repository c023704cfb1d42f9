/*
 * Models an operation whose body is the single patch of a node, acting as its own top-level
 * definition whether it is built at document level or nested under another patched symbol. Most
 * derived data (pins, type parameters, references, symbol map, unification) is fetched through
 * CacheNoLock calls, each given a backing field and a factory, and those fields are reused on
 * later reads. The interface views of the pins differ from the raw Inputs and Outputs: names are
 * deduplicated and an Apply input may be added. TypeMappings reads UnificationResult, so reading
 * it runs unification first.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Runtime.CompilerServices;
using ImmutableObjectGraph;
using VL.Core;
using VL.Model;
using static VL.Lang.PatchAndDataflowHelpers;

namespace VL.Lang.Symbols
{
    internal sealed class PatchedStaticOperationDefinitionSymbol : PatchedIndyPatchSymbol, IPatchedStaticOperationDefinitionSymbol
    {
        /// <summary>
        /// Top-level form: there is no parent, the document symbols are given directly, and the
        /// base receives the node's single patch as the body.
        /// </summary>
        public PatchedStaticOperationDefinitionSymbol(DocSymbols symbolSource, Node node) 
            : base(null, node.SinglePatch, null)
        {
            Node = node;
            SymbolSource = symbolSource;
        }

        /// <summary>
        /// Nested form: the symbol source comes from the parent, so the parent must not be null.
        /// IsNested is then true, which also makes GetIsUnused report true.
        /// </summary>
        public PatchedStaticOperationDefinitionSymbol(PatchedSymbol parent, Node node)
            : base(parent, node.SinglePatch, null)
        {
            Node = node;
            SymbolSource = parent.SymbolSource;
        }

        public override NameAndVersion Name => Node.Name;

        public IPatchSymbol Body => this;

        public override DocSymbols SymbolSource { get; }

        /// <summary>
        /// Even when nested, this symbol is its own containing and top-level definition.
        /// </summary>
        public override IPatchedTopLevelDefinitionSymbol ContainingDefinition => this;

        public IOperationDefinitionSymbol ImplementationOf => null;

        public override ElementKind Kind => ElementKind.OperationFlag | ElementKind.IndependentPatchFlag;

        /// <summary>
        /// Falls back to an empty info when there is no node.
        /// </summary>
        public override TaggedInfo Info => Node?.Info ?? TaggedInfo.Empty;

        public bool IsACreate => false;

        public bool IsDefaultCreate => false;

        public bool IsDestructor => false;

        public bool IsInterfaceOperation => false;

        public bool IsStaticConstructor => false;

        public ITypeSymbol RegionStateType => null;

        public bool IsNested => Parent != null;

        public IEnumerable<IGrouping<string, IPinDefinitionSymbol>> PinGroups => GetPinGroups(this);

        /// <summary>
        /// For a non-generic patch this is always empty and the factory never runs, so IsGeneric is
        /// false.
        /// </summary>
        public IReadOnlyList<ITypeParameterSymbol> TypeParameters => AreTypeParametersAllowed ? FTypeParameters.CacheNoLock(this.GetTypeParameters) : ImmutableArray<ITypeParameterSymbol>.Empty;

        public IReadOnlyCollection<ITypeParameterSymbol> ValidTypeParameters
        {
            get
            {
                // The set holds the type variables found in the pin types, gathered by
                // GetValidTypeParameters.
                return InterlockedHelper.CacheNoLock(ref FValidTypeParameters, GetValidTypeParameters);
            }
        }

        public bool IsAdaptiveLeave => GetIsAdaptiveLeave(this);

        public bool IsBoundToType => false;

        public bool IsGeneric => AreTypeParametersAllowed && TypeParameters.Any();

        public bool AreTypeParametersAllowed => Patch.IsGeneric;

        public bool ShowCategory => false;

        public bool SupportsBorderControlPoints => false;

        public IReadOnlyList<INodeDefinitionSymbol> NodeParameters => FNodeParameters.CacheNoLock(this.GetNodeParameters);

        /// <summary>
        /// Exposes the deduplicated list from CreateInputs, possibly ending in an Apply pin, not
        /// the raw Inputs.
        /// </summary>
        IReadOnlyList<IPinDefinitionSymbol> INodeDefinitionSymbol.Inputs => FInputs.CacheNoLock(CreateInputs);

        IReadOnlyList<IPinDefinitionSymbol> INodeDefinitionSymbol.Outputs => FOutputs.CacheNoLock(CreateOutputs);

        IReadOnlyList<ITypeSymbol> INodeDefinitionSymbol.TypeArguments => Array.Empty<ITypeSymbol>();

        IReadOnlyList<INodeDefinitionSymbol> INodeDefinitionSymbol.NodeArguments => Array.Empty<INodeDefinitionSymbol>();

        IConcreteTypeSymbol INodeDefinitionSymbol.ContainingType => null;

        public Node Node { get; }

        public IReadOnlyCollection<IPatchedDefinitionSymbol> RawDirectlyReferencedDefinitions => InterlockedHelper.CacheNoLock(ref FRawDirectlyReferencedDefinitions, this.GetRawDirectlyReferencedDefinitions);

        public IReadOnlyCollection<IPatchedDefinitionSymbol> RawIndirectlyReferencedDefinitions => InterlockedHelper.CacheNoLock(ref FRawIndirectlyReferencedDefinitions, this.GetRawIndirectlyReferencedDefinitions);

        public IReadOnlyCollection<IDefinitionSymbol> DirectlyReferencedDefinitions => InterlockedHelper.CacheNoLock(ref FDirectlyReferencedDefinitions, this.GetDirectlyReferencedDefinitions);

        public IReadOnlyCollection<IDefinitionSymbol> IndirectlyReferencedDefinitions => InterlockedHelper.CacheNoLock(ref FIndirectlyReferencedDefinitions, this.GetIndirectlyReferencedDefinitions);

        public IReadOnlyCollection<IPatchedNodeDefinitionSymbol> AdaptiveDirectlyReferencedDefinitions => InterlockedHelper.CacheNoLock(ref FAdaptiveDirectlyReferencedDefinitions, this.GetAdaptiveDirectlyReferencedDefinitions);

        public IReadOnlyCollection<IPatchedNodeDefinitionSymbol> AdaptiveIndirectlyReferencedDefinitions => InterlockedHelper.CacheNoLock(ref FAdaptiveIndirectlyReferencedDefinitions, this.GetAdaptiveIndirectlyReferencedDefinitions);

        public bool IsRecursive => FIsRecursive.CacheNoLock(this.GetIsRecursive);

        public IReadOnlyDictionary<ElementId, PatchedSymbol> SymbolMap => InterlockedHelper.CacheNoLock(ref FSymbolMap, this.CreateSymbolMap);

        public TypeUnification UnificationResult => InterlockedHelper.CacheNoLock(ref FUnificationResult, this.Unify);

        /// <summary>
        /// Derived from UnificationResult, so the first read of this property triggers unification
        /// if it has not run yet.
        /// </summary>
        public IReadOnlyDictionary<ITypeSymbol, ITypeSymbol> TypeMappings => InterlockedHelper.CacheNoLock(ref FTypeMappings, UnificationResult.GetTypeMappings);

        public IReadOnlyCollection<IGraphWithMessage> GraphsWithMessage => InterlockedHelper.CacheNoLock(ref FGraphsWithMessages, this.GetGraphsWithMessage);

        public IPatchedTopLevelDefinitionSymbol TopLevelDefinition => this;

        public bool IsFlexibleContainer => false;

        public ISymbol GetSymbol(Element element)
        {
            // Elements with no entry in the map give null.
            return SymbolMap.ValueOrDefault(element, null);
        }

        ImmutableArray<IPinDefinitionSymbol> FInputs, FOutputs;
        ImmutableArray<ITypeParameterSymbol> FTypeParameters;
        ImmutableArray<INodeDefinitionSymbol> FNodeParameters;
        ImmutableArray<IPatchTemplate> FTemplates;

        HashSet<ITypeParameterSymbol> FValidTypeParameters;
        HashSet<IPatchedDefinitionSymbol> FRawDirectlyReferencedDefinitions;
        HashSet<IPatchedDefinitionSymbol> FRawIndirectlyReferencedDefinitions;
        HashSet<IDefinitionSymbol> FDirectlyReferencedDefinitions;
        HashSet<IDefinitionSymbol> FIndirectlyReferencedDefinitions;
        HashSet<IPatchedNodeDefinitionSymbol> FAdaptiveDirectlyReferencedDefinitions;
        HashSet<IPatchedNodeDefinitionSymbol> FAdaptiveIndirectlyReferencedDefinitions;
        Dictionary<ElementId, PatchedSymbol> FSymbolMap;
        Dictionary<ITypeSymbol, ITypeSymbol> FTypeMappings;
        ImmutableArray<VL.Model.Message<ElementId>> FMessages;
        bool? FIsRecursive;
        TypeUnification FUnificationResult;
        List<IGraphWithMessage> FGraphsWithMessages;

        internal override void PopulateSymbolMap(Dictionary<ElementId, PatchedSymbol> symbolMap)
        {
            // The defining node is registered before the base adds the patch contents.
            // Dictionary.Add throws if that key is already present.
            symbolMap.Add(Node, this);
            base.PopulateSymbolMap(symbolMap);
        }

        protected override bool GetIsUnused()
        {
            // Any nested operation is treated as unused, whatever the base decides.
            return base.GetIsUnused() || IsNested;
        }

        private IEnumerable<IPinDefinitionSymbol> CreateInputs()
        {            
            // Seeding "Apply" drops any patched input with that name, which leaves the name to the
            // synthesized pin. Later duplicates are dropped too, and the first one wins. For
            // example, raw inputs Apply, X, X yield only X.
            var usedNames = new HashSet<string>() { "Apply" };
            foreach (var input in Inputs)
            {
                if (usedNames.Add(input.Name))
                {
                    yield return input;
                }
            }

            // The check uses the raw first input, even if that input was dropped above as a
            // duplicate.
            var firstInput = Inputs.FirstOrDefault();
            var useImplicitApply = firstInput?.Name == "Input";

            // An Apply pin is added when there are no outputs, or when the first input is "Input"
            // and the only output is "Output". Inputs Input with output Output give Input, Apply.
            // Adding a second output removes Apply.
            if (Outputs.Length == 0 || useImplicitApply && Outputs.Length == 1 && Outputs[0].Name == "Output")
            {
                yield return new PatchedApplyPinDefinitionSymbol(this);
            }
        }

        private IEnumerable<IPinDefinitionSymbol> CreateOutputs()
        {
            // Duplicate output names keep only their first occurrence, and no output name is
            // reserved.
            var usedNames = new HashSet<string>();
            foreach (var output in Outputs)
            {
                if (usedNames.Add(output.Name))
                {
                    yield return output;
                }
            }
        }

        HashSet<ITypeParameterSymbol> GetValidTypeParameters()
        {
            var result = new HashSet<ITypeParameterSymbol>();
            foreach (var pin in Pins)
            {
                // GetAllTypeVars is given the current set and its return value is reassigned, so
                // the collection carries over from pin to pin.
                result = pin.Type.GetAllTypeVars(true, result);
            }
            return result;
        }

        public override T Dispatch<T>(ISymbolVisitor<T> visitor)
        {
            // The cast makes visitors take their operation-definition overload for this symbol.
            return visitor.Visit((IOperationDefinitionSymbol)this);
        }

        /// <summary>
        /// This operation has no instanced template.
        /// </summary>
        protected override IPatchTemplate GetInstancedTemplate()
        {
            return null;
        }

        /// <summary>
        /// There is no unified template either, so both template getters give null.
        /// </summary>
        protected override IPatchTemplate GetUnifiedTemplate()
        {
            return null;
        }
    }
}
