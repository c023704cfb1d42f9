/*
 * Extension methods that turn CCI metadata for methods, types and parameters into display strings.
 * MethodSignature builds its text from GetParamString for each parameter and GetName for the
 * return type, so all three share the short, keyword-style type names. Each type-name helper calls
 * TypeHelper.GetTypeName and differs only in the formatting options it passes.
 */
using System;
using System.Linq;

using Microsoft.Cci;
using VL.Lang.Platforms.CIL;

namespace VL.HDE
{
    public static class CCIExtensions
    {
        /// <summary>
        /// The result has the form name, optional generic list, parameters, colon, return type. For
        /// example, a generic method Foo with type parameter T, parameters int x and ref string s,
        /// returning bool, gives "Foo&lt;T&gt;(int x, ref string s):bool".
        /// </summary>
        public static string MethodSignature(this IMethodDefinition mi)
        {
            var par = mi.Parameters.Select(p => p.GetParamString()).ToArray();

            var tparstr = "";
            // Non-generic methods keep the empty string, so no angle brackets appear.
            if (mi.IsGeneric)
            {
                var tps = mi.GenericParameters.Select(tp => tp.Name.Value).ToArray();
                tparstr = "<" + string.Join(", ", tps) + ">";
            }
            return $"{mi.Name}{tparstr}({string.Join(", ", par)}):" + mi.Type.GetName();
        }

        /// <summary>
        /// Returns true only when the method is flagged as a special name and its name starts with
        /// get_ or set_. Other special names, such as add_ or op_ methods, return false.
        /// </summary>
        public static bool IsPropertyMethod(this IMethodDefinition mi)
        {
            if (mi.IsSpecialName)
            {
                if (mi.Name.Value.StartsWith("set_") || mi.Name.Value.StartsWith("get_"))
                {
                    return true;
                }
            }
            return false;
        }

        public static bool IsFieldMethod(this IMethodDefinition mi)
        {
            if (mi.IsSpecialName)
            {
                if (mi.Name.Value.StartsWith("set_") || mi.Name.Value.StartsWith("get_"))
                {
                    return true;
                }
            }
            return false;
        }


        public static string GetFullName(this Microsoft.Cci.ITypeDefinition t)
        {
            return TypeHelper.GetTypeName(t, NameFormattingOptions.UseGenericTypeNameSuffix | NameFormattingOptions.OmitContainingType);
        }

        public static string GetFullName(this Microsoft.Cci.ITypeReference t)
        {
            return TypeHelper.GetTypeName(t, NameFormattingOptions.None);
        }

        public static string GetName(this Microsoft.Cci.ITypeReference t)
        {
            return TypeHelper.GetTypeName(t, NameFormattingOptions.UseTypeKeywords | NameFormattingOptions.OmitContainingNamespace);
        }

        public static string GetNameWithPrefix(this Microsoft.Cci.ITypeReference t)
        {
            var ttd = t as INamespaceTypeDefinition;
            string prefix = "";
            if (ttd != null && ttd.IsStatic)
            {
                prefix = "STATIC ";
            }
            // This check runs after the static check and replaces that prefix, so a type that
            // passes both checks shows only "ENUM ".
            if (t.IsEnum)
            {
                prefix = "ENUM ";
            }
            return prefix + t.GetName();
        }

        public static string GetNamespaceName(this INamespaceTypeDefinition t)
        {
            return TypeHelper.GetNamespaceName(t.ContainingUnitNamespace, NameFormattingOptions.None);
        }

        public static string GetParamString(this IParameterDefinition p)
        {
            var s = string.Format("{0} {1}", p.Type.GetName(), p.Name.Value);
            // Out is tested before the by-reference flag, so a parameter matching both gets only
            // "out" and never "out ref".
            if(p.IsOut())
            {
                s = "out " + s;
            }
            else if (p.IsByReference)
            {
                s = "ref " + s;
            }
            return s;
        }
    }
}
