/*
 * Immutable outcome of a connectable-node query: chosen pins, success flag, weight.
 */
namespace VL.Lang.Symbols
{
    internal record ConnectableResult(
        INodeDefinitionSymbol node,
        IPinDefinitionSymbol[] pin,
        bool canConnect,
        int weight);
}
