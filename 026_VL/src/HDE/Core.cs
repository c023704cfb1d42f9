/*
 * Extension methods turn Roslyn method, type and parameter symbols into short display strings.
 * MethodSignature builds on GetParamString for each parameter and on GetName for the return type,
 * and a record carries one flag.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using System.Windows.Forms;
using VL.Lang;
using VL.Lang.Platforms.Roslyn;
using Microsoft.CodeAnalysis;

namespace VL.HDE
{
    public static class CCIExtensions
    {
        /// <summary>
        /// Joins the name, any type parameter names in angle brackets, the parameter strings and
        /// the return type. For example, a generic Foo&lt;T&gt; with a ref int x parameter
        /// returning string gives "Foo&lt;T&gt;(ref int x):string".
        /// </summary>
        public static string MethodSignature(this IMethodSymbol mi)
        {
            var args = mi.Parameters.Select(p => p.GetParamString()).ToArray();

            string generics = "";

            if (mi.IsGenericMethod)
            {
                var gargs = mi.TypeParameters.Select(tp => tp.Name).ToArray();
                generics = "<" + String.Join(", ", gargs) + ">";
            }

            return string.Format("{0}{1}({2}):{3}", mi.Name, generics, String.Join(", ", args), GetName(mi.ReturnType));
        }

        public static bool IsPropertyMethod(this IMethodSymbol mi)
        {
            // The test is by name prefix only, so any method whose name begins with get_ or set_
            // counts.
            if (mi.Name.StartsWith("set_") || mi.Name.StartsWith("get_"))
                return true;

            return false;
        }

        public static bool IsFieldMethod(this IMethodSymbol mi)
        {
            if (mi.Name.StartsWith("set_") || mi.Name.StartsWith("get_"))
                return true;

            return false;
        }

        public static string GetFullName(this ITypeSymbol t)
        {
            return t.GetFullMetadataName();
        }

        public static string GetName(this ITypeSymbol t)
        {
            return t.ToDisplayString(SymbolDisplayFormat.MinimallyQualifiedFormat);
        }

        public static string GetNameWithPrefix(this ITypeSymbol t)
        {
            var st = t as INamedTypeSymbol;

            string prefix = "";
            if (st is not null)
            {
                if (st.IsStatic)
                    prefix = "STATIC ";
            }

            // Runs after the static check, so an enum gets "ENUM " and a static class gets "STATIC
            // ", as in "STATIC Foo".
            if (t.TypeKind == TypeKind.Enum)
                prefix = "ENUM ";

            return prefix + GetName(t);
        }

        public static string GetNamespaceName(this INamedTypeSymbol t) => t.ContainingNamespace.GetFullMetadataName();

        public static string GetParamString(this IParameterSymbol p)
        {
            String s = String.Format("{0} {1}", p.Type.GetName(), p.Name);

            // Only out and ref add a prefix, giving "out int count"; every other ref kind is left
            // bare.
            if (p.RefKind == RefKind.Out)
                s = "out " + s;
            else if (p.RefKind == RefKind.Ref)
                s = "ref " + s;

            return s;
        }
    }

    /// <summary>
    /// Positional record, so equality compares the flag by value.
    /// </summary>
    public record SolutionExplorerModel(bool OpenImports);
}
