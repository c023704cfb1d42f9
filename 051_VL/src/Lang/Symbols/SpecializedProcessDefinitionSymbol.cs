/*
 * Represents a process definition specialized for a concrete containing type, deriving each member
 * from the unspecialized process. Fragments and the fragment pin map are computed on first read
 * and kept in fields through CacheNoLock. State type, target type and operations are rebuilt on
 * every read, by substituting TypeMap or specializing against ContainingType. Equality only
 * matches other specialized process definitions, and visitors are sent to the process overload.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using static VL.Model.InterlockedHelper;

namespace VL.Lang.Symbols
{
    public sealed class SpecializedProcessDefinitionSymbol : SpecializedNodeDefinitionSymbol, IProcessDefinitionSymbol
    {
        ImmutableArray<SpecializedOperationDefinitionSymbol> FFragments;
        /// <summary>
        /// Filled lazily by FragmentPinMap; stays null until that property is first read.
        /// </summary>
        Dictionary<IPinDefinitionSymbol, IPinDefinitionSymbol> FFragmentPinMap;

        internal SpecializedProcessDefinitionSymbol(ConcreteTypeInstanceSymbol containingType, IProcessDefinitionSymbol unspecialized) 
            : base(containingType, unspecialized)
        {
        }

        public System.Collections.Generic.IReadOnlyList<IOperationDefinitionSymbol> Fragments
        {
            get
            {
                // Each unspecialized fragment (the process's operations) is specialized against this
                // containing type on first access, and later reads reuse FFragments.
                return CacheNoLock(ref FFragments, () => UnspecializedVersion
                    .Operations
                    .Select(f => f.Specialize(ContainingType)));
            }
        }

        public System.Collections.Generic.IReadOnlyDictionary<IPinDefinitionSymbol, IPinDefinitionSymbol> FragmentPinMap
        {
            get
            {
                // The cast calls GetFragmentPinMap through the IProcessDefinitionSymbol interface,
                // so the map is built from this specialized symbol's own fragments.
                return CacheNoLock(ref FFragmentPinMap, ((IProcessDefinitionSymbol)this).GetFragmentPinMap);
            }
        }

        public new IProcessDefinitionSymbol UnspecializedVersion => (IProcessDefinitionSymbol)base.UnspecializedVersion;

        // State and target type and the operations are specialized against the containing type like the fragments.
        public IConcreteTypeSymbol StateType => (IConcreteTypeSymbol)UnspecializedVersion.StateType.CreateCloneBySubstitution(TypeMap);

        public IConcreteTypeSymbol TargetType => (IConcreteTypeSymbol)UnspecializedVersion.TargetType.CreateCloneBySubstitution(TypeMap);

        /// <summary>
        /// Unlike Fragments, nothing is cached here, so each read specializes every operation again
        /// into a new array.
        /// </summary>
        public ImmutableArray<IOperationDefinitionSymbol> Operations => UnspecializedVersion.Operations
            .Select(o => (IOperationDefinitionSymbol)o.Specialize(ContainingType))
            .ToImmutableArray();

        public override bool Equals(InstanceSymbol other)
        {
            return Equals(other as SpecializedProcessDefinitionSymbol);
        }

        /// <summary>
        /// Any other that is not a SpecializedProcessDefinitionSymbol, null included, reaches the
        /// base comparison as null.
        /// </summary>
        public bool Equals(IProcessDefinitionSymbol other)
        {
            return base.Equals(other as SpecializedProcessDefinitionSymbol);
        }

        public override T Dispatch<T>(ISymbolVisitor<T> visitor)
        {
            // The cast picks the process overload of Visit rather than a more general one.
            return visitor.Visit((IProcessDefinitionSymbol)this);
        }
    }
}
