using System.Linq;
using VL.Core.Utils;
using VL.Lang.Symbols;
using VL.Model;

namespace VL.Lang.View
{
    internal partial class CanvasView
    {
        /// <summary>
        /// The tweaker of a value box whose type is still generic (one type variable, e.g. Spread&lt;T&gt;): the type the user
        /// picks in the node browser takes the place of the type variable (Float32 gives Spread&lt;Float32&gt;) and the value
        /// becomes that type's default. A pick that does not resolve is kept as it is.
        /// </summary>
        static TypeReferenceAndValueTweaker CreateTypeTweaker(ITypeSymbol genericType, Patch patch)
        {
            return (TypeReference typeReference, ref CompileTimeValue value) =>
            {
                var resolver = patch.GetResolver();
                var picked = resolver.ResolveType(typeReference);
                if (!picked.Success)
                    return typeReference;

                using var typeVars = genericType.GetAllTypeVars();
                var substitutions = typeVars.Value.ToDictionary(t => (ITypeSymbol)t, t => picked.ResolvedSymbol);
                var type = genericType.CreateCloneBySubstitution(substitutions);
                value = type.GetDefaultValue();
                return type.ToTypeReference(resolver) as TypeReference ?? typeReference;
            };
        }
    }
}
