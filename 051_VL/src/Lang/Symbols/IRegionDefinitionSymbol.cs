using System.Collections.Generic;
using System.Collections.Immutable;
using VL.Model;

namespace VL.Lang.Symbols
{
    /// <summary>
    /// Describes how a region executes its body and which border control points it supports.
    /// </summary>
    public interface IRegionDefinitionSymbol
    {
        bool RegionIsSynchronous { get; }
        
        /// <summary>
        /// True if the body is executed only once - at province initialization time.
        /// For example, the for-each line or if-else regions execute the body multiple times.
        /// </summary>
        bool RegionExecutesOnlyOnce { get; }

        IEnumerable<IPatch> GetPatchDescriptions(INode node);

        /// <summary>
        /// A ControlPointKind value that can hold several kinds.
        /// </summary>
        ControlPointKind SupportedBorderControlPoints { get; }
        bool IsCached(IBorderControlPointSymbol cp);
        /// <summary>
        /// Inputs and outputs are passed by ref so the region can replace the arrays.
        /// </summary>
        void FilterPins(INodeSymbol node, ref ImmutableArray<IPinDefinitionSymbol> inputs, ref ImmutableArray<IPinDefinitionSymbol> outputs);
    }
}
