using VL.Lang.Symbols;

namespace VL.Lang.Symbols
{   
    /// <summary>
    /// Implementers derive type constraints from a node; the result is lazy, so work happens while
    /// it is enumerated.
    /// </summary>
    public interface IHasConstraints
    {
        /// <param name="buildContext">Complements the CompiliationContext</param>
        /// <param name="node">The node</param>
        /// <returns>A lazy collection of constraints for the given node</returns>
        System.Collections.Generic.IEnumerable<TypeConstraint> GetConstraints(IBuildContext buildContext, INodeSymbol node);
    }
}
