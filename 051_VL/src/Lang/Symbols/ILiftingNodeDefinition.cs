/*
 * A node definition symbol that exposes the node reference it lifts.
 */
namespace VL.Lang.Symbols
{
    public interface ILiftingNodeDefinition : INodeDefinitionSymbol
    {
        INodeReferenceSymbol LiftedReference { get; }
    }
}
