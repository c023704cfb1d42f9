/*
 * Wraps a category reference that names its category by full name in a symbol that tests whether
 * categorizable symbols belong to that category. It also adds extension factories that turn
 * reference models into symbol wrappers. The factories pick the wrapper from the model's runtime
 * type and throw NotSupportedException for any other type. Category factories given only a scope,
 * or given a null source, fall back to the scope's AllSymbolsInScope.
 */
using System.Linq;
using VL.Core;
using VL.Core.Utils;
using VL.Lib.Collections;
using VL.Model;

namespace VL.Lang.Symbols
{
    public class FullNameCategoryReferenceSymbol : ICategoryReferenceSymbol
    {
        public readonly FullNameCategoryReference Model;
        public readonly ISymbolSource SymbolSource;

        public string DotSeparatedString => Model.DotSeparatedString;

        public FullNameCategoryReferenceSymbol(FullNameCategoryReference model, ISymbolSource symbolSource)
        {
            // Both arguments are required, so a symbol always has a model and a source to work
            // with.
            this.Model = model ?? throw new System.ArgumentNullException(nameof(model));
            SymbolSource = symbolSource ?? throw new System.ArgumentNullException(nameof(symbolSource));
        }

        public bool ContainsSymbol(ICategorizableSymbol symbol)
        {
            // A symbol with no parent category is never contained, and Matches is not called for
            // it.
            return symbol.ParentCategory != null && Matches(symbol.ParentCategory);
        }

        public bool Matches(Category cat)
        {
            // A category matches only when its FullName equals the model's ID.
            return Model.ID == cat.FullName;
        }

        public bool ContainsSymbol(ICategorizableSymbol symbol, out bool symbolIsDirectChild)
        {
            // Set before the check so that the early return reports a direct child.
            symbolIsDirectChild = true;
            if (symbol.ParentCategory != null && Matches(symbol.ParentCategory))
                return true;

            symbolIsDirectChild = false;
            // Skips the first entry of GetAllCategories and returns true if any later category
            // matches; in that case symbolIsDirectChild stays false.
            return symbol.GetAllCategories().Skip(1).Any(c => Matches(c));
        }
    }

    public static class ReferenceSymbolHelpers
    {
        public static ITypeReferenceSymbol CreateSymbol(this ITypeSymbolReference model, IScope scope, bool definitionOnly = false, bool scoped = true, ISymbolSource symbolSource = null, bool allowStaticTypes = true)
        {
            // Type references and type parameter references get their own wrapper classes.
            if (model is TypeReference tref)
                return new ChoiceBasedTypeReferenceSymbol(scope, tref, definitionOnly, scoped, symbolSource, true, allowStaticTypes);
            else if (model is TypeParameterReference tpref)
                return new TypeParameterReferenceSymbol(scope, tpref, symbolSource);

            throw new System.NotSupportedException();
        }

        public static ChoiceBasedNodeReferenceSymbol CreateSymbol(this ChoiceBasedNodeReference model, IScope document, ResolveOptions? resolveOptions = null, bool scoped = true, ISymbolSource symbolSource = null)
        {
            return new ChoiceBasedNodeReferenceSymbol(document, model, resolveOptions, scoped, symbolSource);
        }

        public static PinReferenceSymbol CreateSymbol(this PinReference model, IScope document, ISymbolSource symbolSource = null)
        {
            return new PinReferenceSymbol(document, model, symbolSource);
        }

        public static ICategoryReferenceSymbol CreateSymbol(this IContainerReference model, IScope document)
        {
            // Delegates to the ISymbolSource overload, using the scope's default source.
            return CreateSymbol(model, document.GetDefaultSymbolSource());
        }

        public static ICategoryReferenceSymbol CreateSymbol(this IContainerReference model, ISymbolSource symbolSource)
        {
            if (model is CategoryReference catRef)
                return new CategoryReferenceSymbol(catRef, symbolSource);
            else if (model is FullNameCategoryReference fnCatRef)
                return new FullNameCategoryReferenceSymbol(fnCatRef, symbolSource);

            throw new System.NotSupportedException();
        }

        public static CategoryReferenceSymbol CreateSymbol(this CategoryReference model, IScope document, ISymbolSource symbolSource = null)
        {
            // An explicit symbolSource takes precedence over the scope's default.
            return new CategoryReferenceSymbol(model, symbolSource ?? document.GetDefaultSymbolSource());
        }

        public static ISymbolSource GetDefaultSymbolSource(this IScope scope)
        {
            // The default source is the full set of symbols visible in the scope.
            return scope.AllSymbolsInScope;
        }
    }
}
