/*
 * Lifting that presents a definition without an application-region kind as a region when it is
 * applied through a region node. Its inputs leave out delegate-typed pins. Its kind adds the
 * region flag, plus the master-patch flag when stateful.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using VL.Core;
using VL.Model;

namespace VL.Lang.Symbols
{
    sealed class HigherOrderRegionLifting : BaseLifting<HigherOrderRegionLifting>
    {
        public readonly bool IsStateful;

        /// <summary>
        /// True only when the definition lacks the ApplicationRegion flag and the node has it.
        /// </summary>
        public static bool Applies(INodeDefinitionSymbol definition, INode node)
        {
            return !definition.Kind.HasFlagFast(ElementKind.ApplicationRegion)
                && node.Kind.HasFlagFast(ElementKind.ApplicationRegion);
        }


        public HigherOrderRegionLifting(IPlatformTypes platformTypes, INodeReferenceSymbol reference, bool isStateful)
            : base(platformTypes)
        {
            LiftedReference = reference;
            IsStateful = isStateful;
        }

        public override INodeReferenceSymbol LiftedReference { get; }

        private ImmutableArray<IPinDefinitionSymbol> FInputs;
        public override ImmutableArray<IPinDefinitionSymbol> Inputs
        {
            get
            {
                // Builds the filtered input list on first access and returns the cached array
                // afterwards.
                return InterlockedHelper.CacheNoLock(ref FInputs, CreateInputs);
            }
        }

        public override ElementKind Kind
        {
            get
            {
                var kind = LiftedDefinition.Kind
                    | ElementKind.RegionFlag;

                if (IsStateful)
                    kind |= ElementKind.HasMasterPatchFlag;

                return kind;
            }
        }

        /// <summary>
        /// Delegate-typed inputs are skipped; every other input keeps its original order.
        /// </summary>
        IEnumerable<IPinDefinitionSymbol> CreateInputs()
        {
            foreach (var p in LiftedDefinition.Inputs)
            {
                if (p.Type.IsDelegate())
                    continue;

                yield return p;
            }
        }

        /// <summary>
        /// Equal only when the stateful flag matches and the lifted definitions are equal through
        /// their object Equals.
        /// </summary>
        public override bool Equals(HigherOrderRegionLifting other)
        {
            return other != null
                && IsStateful.Equals(other.IsStateful)
                && LiftedDefinition.Equals((object)other.LiftedDefinition);
        }

        public override string ToString()
        {
            var backend = IsStateful ? "stateful" : "without state";
            return $"{LiftedDefinition} ({backend})";
        }
    }
}
