/*
 * Specialises the intrinsic base for built-in processes. A subclass supplies the state type and
 * the operations; the target type is derived from the state type, and the operations are built
 * once on first access and cached like the base's pins.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using VL.Core;
using VL.Model;
using VL.Lang.Symbols;

namespace VL.Lang.Platforms
{
    abstract class IntrinsicProcessDefinition : IntrinsicNodeDefinition, IProcessDefinitionSymbol
    {
        private ImmutableArray<IOperationDefinitionSymbol> FOperations;

        public IntrinsicProcessDefinition(
            ISymbolSource symbolSource,
            IPlatformTypes platformTypes,
            NameAndVersion name)
            : base(symbolSource, platformTypes, name)
        {
        }

        /// <summary>
        /// The application kinds are left to the shared helper, with ProcessNode passed as the base
        /// kind; sealing keeps subclasses from changing this.
        /// </summary>
        protected sealed override IEnumerable<ElementKind> GetApplicationKinds() => PatchedSymbolExtensions.GetApplicationKinds(this, ElementKind.ProcessNode);

        /// <summary>
        /// Null when StateType is null; otherwise the state type in its uninstantiated,
        /// unspecialised form.
        /// </summary>
        public IConcreteTypeSymbol TargetType => StateType?.UninstantiateAndUnspecialize();
        public abstract IConcreteTypeSymbol StateType { get; }

        public ImmutableArray<IOperationDefinitionSymbol> Operations
        {
            get
            {
                // GetOperations runs only while the field is default; after Init the cached array
                // is returned on every call.
                if (FOperations.IsDefault)
                    return InterlockedHelper.Init(ref FOperations, GetOperations());
                return FOperations;
            }
        }
        protected abstract IEnumerable<IOperationDefinitionSymbol> GetOperations();
        public override IRegionDefinitionSymbol Region => null;
    }
}
