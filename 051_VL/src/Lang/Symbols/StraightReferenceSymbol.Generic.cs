/*
 * Wraps an already known symbol as a reference that always resolves successfully, with no error
 * message and that symbol as its resolved value.
 */
using System.Collections.Immutable;

namespace VL.Lang.Symbols
{
    /// <summary>
    /// A reference to a known type like Microsoft.DirectX.Vector3.
    /// </summary>
    public class StraightReferenceSymbol<T> : IReferenceSymbol<T> where T : ICategorizableSymbol
    {
        protected readonly T Symbol;

        public StraightReferenceSymbol(T symbol)
        {
            this.Symbol = symbol;
            // Built once here, so the candidate list always holds exactly this one symbol.
            this.Candidates = ImmutableArray.Create(VL.Model.Found.Create(Symbol));
        }

        public string ErrorMessage => null;

        public T ResolvedSymbol => Symbol;

        public bool Success => true;

        public ImmutableArray<VL.Model.Found<T>> Candidates { get; }
    }
}
