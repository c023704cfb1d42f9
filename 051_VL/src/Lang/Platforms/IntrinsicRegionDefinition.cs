/*
 * Specialises the intrinsic base for built-in regions, which report themselves as their own
 * Region. By default a region is asynchronous, may run more than once, supports no border control
 * points, caches none and leaves pins unchanged. Its type constraints tie the inner and outer type
 * of each border control point on a node together.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using VL.Lang.Symbols;
using VL.Core;
using VL.Model;

namespace VL.Lang.Platforms
{
    abstract class IntrinsicRegionDefinition : IntrinsicNodeDefinition, IRegionDefinitionSymbol
    {
        public IntrinsicRegionDefinition(
            ISymbolSource symbolSource,
            IPlatformTypes platformTypes,
            NameAndVersion name)
            : base(symbolSource, platformTypes, name)
        {
        }

        public virtual bool RegionIsSynchronous => false;
        public virtual bool RegionExecutesOnlyOnce => false;
        /// <summary>
        /// With None, a region supports no border control points unless a subclass widens this.
        /// </summary>
        public virtual ControlPointKind SupportedBorderControlPoints => ControlPointKind.None;
        public sealed override IRegionDefinitionSymbol Region => this;

        /// <summary>
        /// No border control point is cached by default, whatever cp is passed.
        /// </summary>
        public virtual bool IsCached(IBorderControlPointSymbol cp) => false;

        /// <summary>
        /// The arrays are passed by ref so an override can replace the pin sets for a given node;
        /// the default leaves both unchanged.
        /// </summary>
        public virtual void FilterPins(INodeSymbol node, ref ImmutableArray<IPinDefinitionSymbol> inputs, ref ImmutableArray<IPinDefinitionSymbol> outputs)
        {
        }

        /// <summary>
        /// Replaces the base's empty constraints with border constraints only.
        /// </summary>
        public override IEnumerable<TypeConstraint> GetConstraints(IBuildContext buildContext, INodeSymbol node)
        {
            // Connect border CPs
            foreach (var cp in node.ControlPoints)
            {
                // One equality constraint per control point, so a value crossing the region border
                // keeps the same type inside and outside; a node with no control points yields no
                // constraints.
                yield return new TypeConstraint(cp.InnerType, cp.OuterType, TypeConstraintRelation.Equal, cp, ConstraintReason.BorderCP);
            }
        }

        // Gets patch descriptions (i.e. this also handles pattern matching and Switch)
        public virtual IEnumerable<IPatch> GetPatchDescriptions(INode node) => Enumerable.Empty<IPatch>();
    }
}
