/*
 * Extension helpers over Roslyn symbols. They build a reflection-style full metadata name,
 * classify special types as numeric or unsigned, and map a type to the name of the System.Convert
 * method that produces it.
 */
using System.Text;
using Microsoft.CodeAnalysis;

namespace VL.Lang.Platforms.Roslyn
{
    static class RoslynSymbolExtensions
    {
        /// <summary>
        /// Recursively walks up the containing symbols and appends each name after its parent's.
        /// For example, class Inner nested in Outer&lt;T&gt; in namespace A.B yields
        /// "A.B.Outer`1+Inner", because MetadataName carries the generic arity. A null symbol
        /// throws.
        /// </summary>
        public static string GetFullMetadataName(this ISymbol symbol)
        {
            if (symbol == null)
                throw new ArgumentNullException(nameof(symbol));

            var sb = new StringBuilder();
            buildFullName(symbol, sb);
            return sb.ToString();

            void buildFullName(ISymbol s, StringBuilder b)
            {
                // Stopping at the global namespace keeps its empty name out of the result.
                if (isRootNamespace(s))
                {
                    return;
                }
                else
                {
                    buildFullName(s.ContainingSymbol, b);
                    // Checking the buffer length avoids a leading separator before a top-level
                    // name.
                    if (b.Length > 0)
                    {
                        // Only a type nested in a type gets '+'. Namespaces and members get '.',
                        // so a method Foo in Outer<T> yields "A.B.Outer`1.Foo".
                        if (s is ITypeSymbol && s.ContainingSymbol is ITypeSymbol)
                            b.Append('+');
                        else
                            b.Append('.');
                    }
                    b.Append(s.MetadataName);
                }
            }

            bool isRootNamespace(ISymbol s)
            {
                return s is INamespaceSymbol ns && ns.IsGlobalNamespace;
            }
        }

        public static bool IsNumericType(this ITypeSymbol type) => type.SpecialType.IsNumericType();

        public static bool IsNumericType(this SpecialType type)
        {
            // Relies on the contiguous SpecialType ordering from Boolean through Double. Boolean,
            // Char and Decimal therefore count as numeric, while String does not.
            return type >= SpecialType.System_Boolean && type <= SpecialType.System_Double;
        }

        public static bool IsUnsigned(this SpecialType type)
        {
            // SByte and Char both return false here.
            switch (type)
            {
                case SpecialType.System_Byte:
                case SpecialType.System_UInt16:
                case SpecialType.System_UInt32:
                case SpecialType.System_UInt64:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Returns the System.Convert method name for the type, e.g. int gives "ToInt32" and string
        /// gives "ToString". Any other type, such as object, throws NotSupportedException.
        /// </summary>
        public static string GetSystemConvertMethod(this ITypeSymbol t)
        {
            switch(t.SpecialType)
            {
                case SpecialType.System_Boolean:
                    return "ToBoolean";
                case SpecialType.System_Char:
                    return "ToChar";
                case SpecialType.System_SByte:
                    return "ToSByte";
                case SpecialType.System_Byte:
                    return "ToByte";
                case SpecialType.System_Int16:
                    return "ToInt16";
                case SpecialType.System_UInt16:
                    return "ToUInt16";
                case SpecialType.System_Int32:
                    return "ToInt32";
                case SpecialType.System_UInt32:
                    return "ToUInt32";
                case SpecialType.System_Int64:
                    return "ToInt64";
                case SpecialType.System_UInt64:
                    return "ToUInt64";
                case SpecialType.System_Decimal:
                    return "ToDecimal";
                case SpecialType.System_Single:
                    return "ToSingle";
                case SpecialType.System_Double:
                    return "ToDouble";
                case SpecialType.System_String:
                    return "ToString";
                default:
                    throw new NotSupportedException();
            }
        }
    }
}
