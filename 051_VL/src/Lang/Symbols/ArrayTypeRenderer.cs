/*
 * Renders an array type symbol into a StringBuilder, using a compact bracket form when the
 * rendering asks for short spreads and the base concrete-type rendering otherwise.
 */
using System.Linq;
using System.Text;
using VL.Core;

namespace VL.Lang.Symbols
{
    sealed class ArrayTypeRenderer : ConcreteTypeRenderer
    {
        public ArrayTypeRenderer(IArrayTypeSymbol symbol) : base(symbol)
        {
        }

        /// <summary>
        /// Never null in practice, because the only constructor takes an IArrayTypeSymbol.
        /// </summary>
        public new IArrayTypeSymbol Symbol => base.Symbol as IArrayTypeSymbol;

        public override void AppendToRendering<T>(SymbolRendering r, StringBuilder b)
        {
            // Compact form, e.g. for Size 4: "[" + element rendering + ", Size: 4]"; without a
            // size the suffix is omitted.
            if (r.ShortSpreads)
            {
                b.Append("[");
                Symbol.ElementType.AppendToRendering(r, b);
                if (Symbol.Size.HasValue)
                {
                    b.Append(", Size: ");
                    b.Append(Symbol.Size);
                }
                b.Append("]");
            }
            else
                base.AppendToRendering<T>(r, b);
        }
    }
}
