/*
 * Holds the result of resolving a symbol: a success flag, the resolved symbol and an error
 * message.
 */
using VL.Lang.Symbols;
namespace VL.Model
{
    /// <summary>
    /// T is covariant, so a result for a derived symbol type converts to a result for its base
    /// type.
    /// </summary>
    public interface IResolveResult<out T> where T : ICategorizableSymbol
    {
        string ErrorMessage { get; }

        T ResolvedSymbol { get; }

        bool Success { get; }
    }
}
