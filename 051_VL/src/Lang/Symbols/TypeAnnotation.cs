/*
 * Pairs a type reference with its resolve result and lazily caches the resolved type, using the
 * dummy type when resolution found nothing. An internal setter can replace the cached type.
 */
using VL.Lang.Symbols;
using VL.Model;

namespace VL.Lang.Symbols
{
    public class TypeAnnotation
    {
        public TypeAnnotation(TypeReference interfaceReference, ResolveResult<ITypeSymbol> resolveResult)
        {
            Reference = interfaceReference;
            ResolveResult = resolveResult;
        }

        public TypeReference Reference { get; }

        public ResolveResult<ITypeSymbol> ResolveResult { get; }

        ITypeSymbol? FResolvedType;

        public ITypeSymbol ResolvedType
        {
            get => FResolvedType ??= ResolveResult.ResolvedSymbol ?? Dummy.TypeSymbol;
            internal set => FResolvedType = value;
        }
    }
}
