/*
 * Reports a code generator's identity as its runtime type's full name plus the informational
 * version of the assembly defining that type.
 */
using Microsoft.CodeAnalysis.CSharp.Syntax;
using System.Reflection;
using VL.Core.CompilerServices;
using VL.Lang.Symbols;

namespace VL.Lang.Platforms.Roslyn
{
    internal static class CodeGeneratorExtensions
    {
        public static (string fullName, string version) GetNameAndVersion(this ICodeGenerator generator)
        {
            var t = generator.GetType();
            return (t.FullName, t.Assembly.GetInformationalVersion());
        }

        private static string GetInformationalVersion(this Assembly assembly)
        {
            // Null when the assembly has no informational version attribute.
            return assembly.GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion;
        }
    }
}
