/*
 * Exposes the choice-based node reference that a built-in symbol stands for.
 */
namespace VL.Lang.Symbols
{
    public interface IBuiltInSymbol
    {
        VL.Model.ChoiceBasedNodeReference NodeRef { get; }
    }
}
