/*
 * Renderers for concrete type symbols, each narrowing ConcreteTypeRenderer's Symbol to one kind of
 * symbol interface with an as-cast, so Symbol is null if the base holds a different kind. Only the
 * primitive renderer overrides AppendToRendering; the product, interface, foreign and enum
 * renderers keep the base rendering.
 */
using System.Collections.Concurrent;
using System.Linq;
using System.Text;
using VL.Model;

namespace VL.Lang.Symbols
{
    internal sealed class PrimitiveTypeRenderer : ConcreteTypeRenderer
    {
        public PrimitiveTypeRenderer(IPrimitiveTypeSymbol symbol) : base(symbol) { }
        public IPrimitiveTypeSymbol Symbol => base.Symbol as IPrimitiveTypeSymbol;

        /// <summary>
        /// Writes only the bare Name, ignoring the rendering options passed in r.
        /// </summary>
        public override void AppendToRendering<T>(SymbolRendering r, StringBuilder b)
        {
            b.Append(Symbol.Name);
        }
    }

    internal sealed class ProductTypeRenderer : ConcreteTypeRenderer
    {
        public ProductTypeRenderer(IProductTypeSymbol symbol) : base(symbol) { }
        public IProductTypeSymbol Symbol => base.Symbol as IProductTypeSymbol;
    }

    internal sealed class InterfaceTypeRenderer : ConcreteTypeRenderer
    {
        public InterfaceTypeRenderer(IInterfaceTypeSymbol symbol) : base(symbol) { }
        public IInterfaceTypeSymbol Symbol => base.Symbol as IInterfaceTypeSymbol;
    }

    internal sealed class ForeignTypeRenderer : ConcreteTypeRenderer
    {
        public ForeignTypeRenderer(IForeignTypeSymbol symbol) : base(symbol) { }
        public IForeignTypeSymbol Symbol => base.Symbol as IForeignTypeSymbol;
    }

    internal sealed class EnumTypeRenderer : ConcreteTypeRenderer
    {
        public EnumTypeRenderer(IEnumTypeSymbol symbol) : base(symbol) { }
        public IEnumTypeSymbol Symbol => base.Symbol as IEnumTypeSymbol;
    }
}
