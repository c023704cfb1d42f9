/*
 * Extension helpers that hand CLR and VL type mapping and default-value lookups on a scope over to
 * the scope's target compilation.
 */
using System;
using VL.Model;

namespace VL.Lang.Symbols
{
    public static class ScopeExtensions
    {
        public static Type GetClrType(this IScope scope, ITypeSymbol type)
        {
            return scope.TargetCompilation.GetClrType(type);
        }

        public static ITypeSymbol GetVlType(this IScope scope, Type type)
        {
            return scope.TargetCompilation.GetVlType(type, scope);
        }

        /// <summary>
        /// Returns null when the VL type has no CLR type; otherwise the scope is cast to
        /// DocSymbols, which throws for any other kind of scope.
        /// </summary>
        public static object GetDefaultValue(this IScope scope, ITypeSymbol type)
        {
            var clrType = scope.TargetCompilation.GetClrType(type);
            if (clrType != null)
                return scope.TargetCompilation.DefaultClrValue(clrType, (DocSymbols)scope, null);
            return null;
        }

        public static object GetDefaultValue(this IScope scope, Type type)
        {
            return scope.TargetCompilation.SystemFactory.GetDefaultValue(type);
        }
    }
}
