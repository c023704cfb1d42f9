/*
 * Base visitor whose overloads fall back step by step toward Visit(ISymbol), which returns
 * default(T). A subclass that overrides one level catches that kind and every more specific kind
 * that funnels into it, e.g. an operation passes through node definition, categorizable and named
 * to ISymbol. Each as-cast chooses the next overload at compile time.
 */
using VL.Core;

namespace VL.Lang.Symbols
{
    public class SymbolVisitor<T> : ISymbolVisitor<T>
    {
        /// <summary>
        /// Kept for subclasses; the base visitor methods do not read it.
        /// </summary>
        public PreCompilation Compilation { get; }

        public SymbolVisitor(PreCompilation compilation)
        {
            Compilation = compilation;
        }

        public virtual T Visit(PreCompilation compilation) => Visit(compilation as ICompoundSymbol);

        public virtual T Visit(DocSymbols document) => Visit(document as ICategorizableSymbol);

        public virtual T Visit(Category category) => Visit(category as ICategorizableSymbol);

        public virtual T Visit(ICanvasSymbol canvas) => Visit(canvas as ICategorizableSymbol);

        public virtual T Visit(IDependencySymbol dependency) => Visit(dependency as INamedSymbol);

        public virtual T Visit(IProcessDefinitionSymbol process) => Visit(process as INodeDefinitionSymbol);

        public virtual T Visit(IFieldDefinitionSymbol field) => Visit(field as ICategorizableSymbol);

        /// <summary>
        /// Pin definitions go straight to the INamedSymbol overload, not through the IPinSymbol or
        /// IDataHubSymbol overloads.
        /// </summary>
        public virtual T Visit(IPinDefinitionSymbol pin) => Visit(pin as INamedSymbol);

        /// <summary>
        /// E.g. a visitor that overrides only Visit(INodeDefinitionSymbol) receives operations and
        /// processes there as well.
        /// </summary>
        public virtual T Visit(IOperationDefinitionSymbol operation) => Visit(operation as INodeDefinitionSymbol);

        public virtual T Visit(INodeDefinitionSymbol node) => Visit(node as ICategorizableSymbol);

        public virtual T Visit(ITypeParameterSymbol type) => Visit(type as ITypeSymbol);

        public virtual T Visit(IConcreteTypeSymbol type) => Visit(type as ITypeSymbol);

        public virtual T Visit(ITypeSymbol type) => Visit(type as ICategorizableSymbol);

        public virtual T Visit(ISymbol symbol)
        {
            // The end of every chain: null for reference types, and 0 or false for value types.
            return default(T);
        }

        /// <summary>
        /// Compound symbols, nodes and patches reach here and go on to ISymbol without passing the
        /// named-symbol overloads.
        /// </summary>
        public virtual T Visit(ICompoundSymbol symbol)
        {
            return Visit(symbol as ISymbol);
        }

        public virtual T Visit(INamedSymbol symbol)
        {
            return Visit(symbol as ISymbol);
        }

        public virtual T Visit(ICategorizableSymbol symbol)
        {
            return Visit(symbol as INamedSymbol);
        }

        /// <summary>
        /// Pads, pins and control points all meet at IDataHubSymbol, then go on to INamedSymbol.
        /// </summary>
        public virtual T Visit(IPadSymbol pad)
        {
            return Visit(pad as IDataHubSymbol);
        }

        public virtual T Visit(IPinSymbol pin)
        {
            return Visit(pin as IDataHubSymbol);
        }

        public virtual T Visit(IControlPointSymbol controlPoint)
        {
            return Visit(controlPoint as IDataHubSymbol);
        }

        public virtual T Visit(IDataHubSymbol dataHub)
        {
            return Visit(dataHub as INamedSymbol);
        }

        public virtual T Visit(ILinkSymbol link)
        {
            return Visit(link as ISymbol);
        }

        public virtual T Visit(INodeSymbol node)
        {
            return Visit(node as ICompoundSymbol);
        }

        public virtual T Visit(ISlotSymbol slot)
        {
            return Visit(slot as INamedSymbol);
        }

        public virtual T Visit(IPatchSymbol patch)
        {
            return Visit(patch as ICompoundSymbol);
        }
    }
}
