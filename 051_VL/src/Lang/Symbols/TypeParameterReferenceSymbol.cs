/*
 * Resolves a reference to a type parameter by name against the type parameters of its scope. After
 * trimming, a name of "_", "?", "*" or an empty name is a wildcard: it matches any type parameter
 * and produces one candidate that builds a new type parameter symbol marked unused. Any other name
 * yields the scope's type parameters with exactly that name. Resolution succeeds only with exactly
 * one candidate, and ErrorMessage explains ambiguity or absence.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using VL.Core;
using VL.Model;

namespace VL.Lang.Symbols
{
    public class TypeParameterReferenceSymbol : ITypeReferenceSymbol
    {
        public readonly IScope Scope;
        public readonly VL.Model.TypeParameterReference Model;

        public readonly ISymbolSource SymbolSource;

        public TypeParameterReferenceSymbol(IScope scope, VL.Model.TypeParameterReference model, ISymbolSource? symbolSource = null)
        {
            Scope = scope;
            Model = model;
            // Without an explicit source, the scope's default symbol source is used; the wildcard
            // candidate carries it.
            SymbolSource = symbolSource ?? ReferenceSymbolHelpers.GetDefaultSymbolSource(scope);
        }

        /// <summary>
        /// Checks if the given type parameter match the name of this reference.
        /// </summary>
        public bool Matches(ITypeParameterSymbol? tp)
        {
            if (tp is null)
                return false;

            // A wildcard matches any non-null parameter; otherwise the name must be equal and the
            // parameter must belong to the scope.
            var name = Model.Name.Trim();
            if (name == "_" || name == "" || name == "?" || name == "*")
                return true;

            return Model.Name == (string)tp.Name && Scope.TypeParameters.Contains(tp);
        }

        /// <summary>
        /// Example: a scope with two parameters both named "T" gives two candidates for "T", so
        /// ResolvedSymbol is null and the error reports ambiguity.
        /// </summary>
        private ImmutableArray<Found<ITypeSymbol>> GetCandidates()
        {
            var name = Model.Name.Trim();
            if (name != "_" && name != "" && name != "?" && name != "*")
            {
                return Scope.TypeParameters
                    .Where(t => (string)t.Name == name)
                    .Select(t => new Found<ITypeSymbol>(() => t, t.SymbolSource))
                    .ToImmutableArray();
            }
            else
            {
                return ImmutableArray.Create(new Found<ITypeSymbol>(() =>
                {
                    return new TypeParameterSymbol(null, name)
                    {
                        IsUnused = true
                    };
                }, SymbolSource));
            }
        }

        /// <summary>
        /// Not cached, so GetCandidates runs again on each read.
        /// </summary>
        public ImmutableArray<Found<ITypeSymbol>> Candidates => GetCandidates();

        public ImmutableArray<Found<ITypeSymbol>> DefinitionCandidates => Candidates;

        private string? FErrorMessage;
        public string ErrorMessage =>
            FErrorMessage ?? (FErrorMessage = GetErrorMessage());

        /// <summary>
        /// Cached on first read. It is empty when resolved; more than one candidate gives the
        /// ambiguity text, and none gives the not-found text with the reference's compact
        /// rendering.
        /// </summary>
        private string GetErrorMessage()
        {
            if (ResolvedSymbol == null)
            {
                if (Candidates.Many())
                    return "The type parameter reference is ambiguous. Use * to resolve to a freh type parameter.";

                return "The type parameter could not be found: " + Model.CompactRendering;
            }
            return string.Empty;
        }

        private Lazy<ITypeParameterSymbol>? FResolvedSymbol;

        /// <summary>
        /// Cached on first read; null unless there is exactly one candidate whose symbol is an
        /// ITypeParameterSymbol.
        /// </summary>
        public ITypeParameterSymbol? ResolvedSymbol =>
            InterlockedHelper.CacheNoLock(ref FResolvedSymbol, () =>
            {
                return Candidates.Length == 1 ? Candidates[0].Symbol as ITypeParameterSymbol : null;
            });

        ITypeSymbol? IResolveResult<ITypeSymbol>.ResolvedSymbol => ResolvedSymbol;

        public bool Success => ResolvedSymbol != null;

        ImmutableArray<ITypeReferenceSymbol> ITypeReferenceSymbol.ArgumentSymbols => ImmutableArray<ITypeReferenceSymbol>.Empty;

        /// <summary>
        /// A symbol that is not a type parameter becomes null and so never matches.
        /// </summary>
        public bool Matches(ITypeSymbol typeSymbol)
        {
            return Matches(typeSymbol as ITypeParameterSymbol);
        }
    }
}
