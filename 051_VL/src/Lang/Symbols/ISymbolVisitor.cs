/*
 * Defines a visitor with one Visit overload per symbol kind, reaching from the compilation and its
 * documents down to pins, links, slots and patches. The compiler picks an overload from the
 * argument's static type. T is declared out, so a visitor returning a derived type can be used
 * where a visitor of its base type is expected.
 */
namespace VL.Lang.Symbols
{
    public interface ISymbolVisitor<out T>
    {
        PreCompilation Compilation { get; }

        T Visit(PreCompilation compilation);
        T Visit(DocSymbols document);
        T Visit(Category category);
        T Visit(ICanvasSymbol canvas);
        T Visit(IDependencySymbol dependency);

        T Visit(IConcreteTypeSymbol type);
        T Visit(ITypeParameterSymbol type);

        T Visit(IProcessDefinitionSymbol process);
        T Visit(IOperationDefinitionSymbol operation);
        /// <summary>
        /// Process and operation definitions both derive from INodeDefinitionSymbol, so an argument
        /// typed as either of them binds to its own overload above.
        /// </summary>
        T Visit(INodeDefinitionSymbol node);
        T Visit(IFieldDefinitionSymbol field);
        T Visit(IPinDefinitionSymbol pin);
        T Visit(IPadSymbol pad);
        T Visit(IPinSymbol pin);
        T Visit(IControlPointSymbol controlPoint);

        T Visit(INodeSymbol node);

        T Visit(ILinkSymbol link);

        T Visit(ISlotSymbol slot);

        T Visit(IPatchSymbol patch);

    }
}
