/*
 * Link between two data hubs. Both ends and the feedback and reference flags are set after
 * construction, and the element kind is None.
 */
using VL.Lang;
using VL.Lang.PublicAPI;
using VL.Lang.Symbols;

namespace VL.Lang.Symbols
{
    public sealed class LinkSymbol : Symbol, ILinkSymbol
    {
        public LinkSymbol(ISymbol parent) : base(Model.ElementKind.None, parent)
        {
        }

        public IDataHubSymbol DataSink { get; set; }

        public IDataHubSymbol DataSource { get; set; }

        public bool IsFeedback { get; set; }

        public bool IsReference { get; set; }

        public override T Dispatch<T>(ISymbolVisitor<T> visitor) => visitor.Visit(this);
    }
}
