/*
 * Helpers that map VL symbol information onto Roslyn concepts: parameter modifiers to ref kinds,
 * an operation's pins to the ones that become Roslyn parameters, interface members to
 * implementations, and type symbols to record detection. The VL-symbol overload of
 * HasDefaultImplementation unwraps an imported operation to its Roslyn symbol and hands it to the
 * Roslyn overload. That overload asks the platform for each interface's Roslyn type.
 */
using Microsoft.CodeAnalysis;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using VL.Lang.Symbols;
using RoslynSymbols = Microsoft.CodeAnalysis;

namespace VL.Lang.Platforms.Roslyn
{
    static class Helpers
    {
        public static Microsoft.CodeAnalysis.RefKind GetRefKind(this ParameterModifier p)
        {
            switch (p)
            {
                case ParameterModifier.@in:
                    return Microsoft.CodeAnalysis.RefKind.In;
                case ParameterModifier.@out:
                    return Microsoft.CodeAnalysis.RefKind.Out;
                case ParameterModifier.@ref:
                    return Microsoft.CodeAnalysis.RefKind.Ref;
                case ParameterModifier.refreadonly:
                    return Microsoft.CodeAnalysis.RefKind.RefReadOnlyParameter;
                // The return and this modifiers have no ref kind, so they throw
                // InvalidOperationException; any modifier not listed here throws
                // NotImplementedException.
                case ParameterModifier.@return:
                case ParameterModifier.@this:
                    throw new InvalidOperationException();
                case ParameterModifier.None:
                    return Microsoft.CodeAnalysis.RefKind.None;
                default:
                    throw new NotImplementedException();
            }
        }

        public static IEnumerable<IPinDefinitionSymbol> GetInputs(this IOperationDefinitionSymbol operation)
        {
            // Static operations keep every input, state pins included; only instance operations
            // drop them.
            foreach (var p in operation.Inputs)
                // Ignore Self and State parameter since those would be mapped to 'this' in roslyn
                if (operation.IsStatic || !p.IsState)
                    yield return p;
        }

        public static IEnumerable<IPinDefinitionSymbol> GetOutputs(this IOperationDefinitionSymbol operation)
        {
            // Only out parameters are suppored as outputs in roslyn. (Simple) ref parameters are class instances or structs containing a single value.
            foreach (var p in operation.Outputs)
                if (p.Modifier == ParameterModifier.@out)
                    yield return p;
        }

        public static bool HasDefaultImplementation(Platform platform, IConcreteTypeSymbol type, IOperationDefinitionSymbol interfaceMember)
        {
            // The operation is first stripped of instantiation and specialization. Only an
            // imported operation with a non-null Roslyn symbol is checked; anything else returns
            // false.
            if (interfaceMember.UninstantiateAndUnspecialize() is ImportedOperationDefinitionSymbol i && i.Symbol is { } member)
                return HasDefaultImplementation(platform, type, (RoslynSymbols.ISymbol)member);

            return false;
        }

        public static bool HasDefaultImplementation(Platform platform, IConcreteTypeSymbol type, RoslynSymbols.ISymbol interfaceMember)
        {
            // Only the type's interfaces are searched, not the type itself. An interface the
            // platform cannot resolve to a Roslyn type is skipped, and the first interface that
            // yields an implementation ends the search with true.
            foreach (var item in ((VL.Lang.Symbols.ITypeSymbol)type).Interfaces)
            {
                var roslynType = platform.GetRoslynType(item);
                if (roslynType is not null)
                {
                    var m = roslynType.FindImplementationForInterfaceMember(interfaceMember);
                    if (m is not null)
                        return true;
                }
            }

            return false;
        }

        public static bool IsRecordOrRecordStruct(this RoslynSymbols.ITypeSymbol typeSymbol)
        {
            // Fine in C# >= 10
            if (typeSymbol.IsRecord)
                return true;

            // Options above are preferred but only work on latest Roslyn compiler, for earlier versions go with the less reliable <Deconstruct> match below

            if (typeSymbol.SpecialType != Microsoft.CodeAnalysis.SpecialType.None) return false;

            // special cases
            if (typeSymbol.IsValueType)
            {
                // A value type counts as a record only when it has a compiler-generated
                // Deconstruct. Reference types that Roslyn does not flag as records fall through
                // to false, and special types such as int were already rejected above.
                return typeSymbol.GetMembers().Any(m => m is RoslynSymbols.IMethodSymbol method && IsCompilerGeneratedDeconstructMethod(method));
            }

            return false;
        }

        public static bool IsCompilerGeneratedDeconstructMethod(this RoslynSymbols.IMethodSymbol method)
        {
            // The name alone is not enough, because a hand-written Deconstruct lacks
            // CompilerGeneratedAttribute and must not mark the type as a record.
            return method.Name == "Deconstruct"
                && method.HasAttribute<CompilerGeneratedAttribute>();
        }
    }
}
