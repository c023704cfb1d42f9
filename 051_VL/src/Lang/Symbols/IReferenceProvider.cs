/*
 * Creates a model type reference for a concrete type within a given symbol source.
 */
namespace VL.Lang.Symbols;

public interface IReferenceProvider
{
    Model.TypeReference CreateReference(IConcreteTypeSymbol type, ISymbolSource scope);
}
