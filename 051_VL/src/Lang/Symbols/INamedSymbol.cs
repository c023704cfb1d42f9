/*
 * Describes a symbol that has a Name and a separate MetadataName.
 */
namespace VL.Lang.Symbols
{
    public interface INamedSymbol : ISymbol
    {
        string Name { get; }
        string MetadataName { get; }
    }
}
