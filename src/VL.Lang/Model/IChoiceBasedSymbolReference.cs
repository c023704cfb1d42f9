namespace VL.Model
{
    /// <summary>
    /// A reference to a symbol made of choices (ChoiceBasedReference and the node/type references derived from it).
    /// </summary>
    public interface IChoiceBasedSymbolReference : ISymbolReference
    {
    }
}
