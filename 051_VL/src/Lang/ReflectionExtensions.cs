/*
 * Converts between CLR types and VL type symbols through the symbol source provider of the dev
 * environment host's latest compilation, so results follow whichever compilation is current when
 * the call is made.
 */
using System;
using VL.Lang.Symbols;
using VL.Lang.Platforms.Roslyn;

namespace VL.Lang
{
    public static class ReflectionExtensions
    {
        public static IConcreteTypeSymbol ToVlType(this Type type)
        {
            var compilation = DevEnvHost.Instance.LatestCompilation;
            return compilation.SymbolSourceProvider.GetVlType(type, compilation);
        }

        public static Type ToClrType(this ITypeSymbol typeSymbol)
        {
            var preCompilation = DevEnvHost.Instance.LatestCompilation;
            return preCompilation.SymbolSourceProvider.GetClrType(typeSymbol, DevEnvHost.Instance.LatestTargetCompilation as TargetCompilation);
        }
    }
}
