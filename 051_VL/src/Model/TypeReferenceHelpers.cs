/*
 * Extension helpers that turn user-typed type strings into type references and back, and resolve
 * type or node references through a Resolver.
 */
using VL.Lang.Symbols;

namespace VL.Model
{
    public static class TypeReferenceHelpers
    {
        public static ITypeSymbolReference FromClosedTypeString(this string userInput)
        {
            return TypeReferenceParsing.FromString(userInput);
        }

        public static string ToClosedTypeString(this ITypeSymbolReference closedType)
        {
            // A null reference renders as an empty string.
            if (closedType == null)
                return "";
            return closedType.CompactRendering;
        }

        public static ResolveResult<ITypeSymbol> Resolve(
            this ITypeSymbolReference reference,
            Resolver resolver,
            bool allowStaticTypes = true,
            bool definitionOnly = false)
        {
            // A null reference yields a default result without calling the resolver.
            return reference is null ? default : resolver.ResolveType(reference, allowStaticTypes, definitionOnly);
        }

        public static ResolveResult<INodeDefinitionSymbol> Resolve(this ChoiceBasedNodeReference reference, Resolver resolver)
        {
            return reference is null ? default : resolver.ResolveNode(reference);
        }
    }
}
