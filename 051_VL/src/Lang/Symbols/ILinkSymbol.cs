/*
 * Describes a link from a source data hub to a sink, with reference and feedback flags.
 */
namespace VL.Lang.Symbols
{
    public interface ILinkSymbol : ISymbol
    {
        IDataHubSymbol DataSource { get; }
        IDataHubSymbol DataSink { get; }
        bool IsReference { get; }
        bool IsFeedback { get; }
    }
}
