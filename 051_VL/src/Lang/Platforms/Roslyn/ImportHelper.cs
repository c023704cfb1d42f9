/*
 * Static helpers that turn Roslyn symbols into VL node and pin names and read VL attributes from
 * them. Method names go through MethodNameToNodeName, which maps operator metadata names such as
 * op_Addition to VL symbols. Parameter and member names go through a camel-case splitter that
 * produces pin names like "Max Value". GetPinName gives special names to operator, extension and
 * out-result parameters, and ReplaceRefs flattens XML doc elements into plain text. WithInputs and
 * WithOutputs add standard pins to a mutable operation; inputs must be added first for the first
 * output to be named Output.
 */
using Microsoft.CodeAnalysis;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using VL.Core;
using VL.Core.Import;
using VL.Lang;
using VL.Lang.Symbols;
using VL.Lang.Symbols.Mutable;
using OperationDefinitionSymbol = VL.Lang.Symbols.Mutable.OperationDefinitionSymbol;
using VL.Model;

namespace VL.Lang.Platforms.Roslyn
{
    public static class ImportHelper
    {
        /// <summary>
        /// Matches a lowercase letter followed by an uppercase letter or digit, and a space is
        /// inserted inside each match, so "maxValue" becomes "max Value" and "item2" becomes "item
        /// 2".
        /// </summary>
        static readonly Regex FCamelCasePattern = new Regex("[a-z][A-Z0-9]", RegexOptions.Compiled);
        static readonly Dictionary<string, string> OperatorNames = new Dictionary<string, string>()
        {
            { "op_Implicit", "Convert" },
            { "op_Explicit", "Convert (Explicit)" },
            { "op_Addition", "+" },
            { "op_Subtraction", "-" },
            { "op_Multiply", "*" },
            { "op_Division", "/" },
            { "op_IntegerDivision", "DIV" },   // VL specific
            { "op_Modulus", "MOD" },
            { "op_ExclusiveOr", "^" },
            { "op_BitwiseAnd", "&" },
            { "op_BitwiseOr", "|" },
            { "op_LogicalAnd", "AND" },
            { "op_LogicalOr", "OR" },
            { "op_LogicalNot", "NOT" },
            { "op_LeftShift", "<<" },
            { "op_RightShift", ">>" },
            { "op_Equality", "=" },
            { "op_GreaterThan", ">" },
            { "op_LessThan", "<" },
            { "op_Inequality", "!=" },
            { "op_GreaterThanOrEqual", ">=" },
            { "op_LessThanOrEqual", "<=" },
            { "op_MultiplicationAssignment", "*=" },
            { "op_SubtractionAssignment", "-=" },
            { "op_ExclusiveOrAssignment", "^=" },
            { "op_LeftShiftAssignment", "<<=" },
            { "op_RightShiftAssignment", ">>=" },
            { "op_ModulusAssignment", "%=" },
            { "op_AdditionAssignment", "+=" },
            { "op_BitwiseAndAssignment", "&=" },
            { "op_BitwiseOrAssignment", "|=" },
            { "op_DivisionAssignment", "/=" },
            { "op_Decrement", "Dec" },
            { "op_Increment", "Inc" },
            { "op_UnaryNegation", "- (Negate)" },
            { "op_UnaryPlus", "+ (Identity)" },
            { "op_OnesComplement", "~" },
            { "op_Concatentation", "Concat" }
        };

        /// <summary>
        /// Returns the VL node name for a method name, using type only to pick Boolean spellings.
        /// On a bool type, op_BitwiseAnd gives "AND" and op_ExclusiveOr gives "XOR" instead of
        /// "&amp;" and "^". For other types the table applies, so op_Addition gives "+", and a name
        /// missing from the table, such as "Clamp", is returned unchanged.
        /// </summary>
        public static string MethodNameToNodeName(string methodName, Microsoft.CodeAnalysis.ITypeSymbol type = null)
        {
            // Patch binary operators previously named in VL
            if (type != null && type.SpecialType == Microsoft.CodeAnalysis.SpecialType.System_Boolean)
            {
                switch (methodName)
                {
                    case "op_BitwiseAnd": return "AND";
                    case "op_BitwiseOr": return "OR";
                    case "op_ExclusiveOr": return "XOR";
                }
            }

            if (OperatorNames.ContainsKey(methodName))
                methodName = OperatorNames[methodName];
            return methodName;
        }

        /// <summary>
        /// Splits the name at camel-case boundaries and uppercases the first character, so
        /// "minValue" gives "Min Value". A parameter with an empty name gets "NO NAME" plus its
        /// ordinal, e.g. "NO NAME 2", so it still has a distinct pin name.
        /// </summary>
        public static string ParamNameToPinName(IParameterSymbol param)
        {
            var pinName = FCamelCasePattern.Replace(param.Name, (match) => $"{match.Value[0]} {match.Value[1]}");
            if (pinName.Length > 0)
            {
                var first = char.ToUpper(pinName[0]);
                return first + pinName.Substring(1);
            }
            else
            {
                return $"NO NAME {param.Ordinal}";
            }
        }

        /// <summary>
        /// Same conversion for field and property names, e.g. "BackColor" gives "Back Color". The
        /// first character is read directly, so callers must pass a non-empty name.
        /// </summary>
        public static string MemberNameToPinName(string memberName)
        {
            var pinName = FCamelCasePattern.Replace(memberName, (match) => $"{match.Value[0]} {match.Value[1]}");
            var first = char.ToUpper(pinName[0]);
            return first + pinName.Substring(1);
        }

        /// <summary>
        /// Returns the first constructor argument of the first attribute whose class equals the
        /// platform's name attribute under SymbolEqualityComparer.Default. The result is null when
        /// there is no such attribute or that argument is not a string.
        /// </summary>
        public static string GetNameFromAttribute(this Microsoft.CodeAnalysis.ISymbol symbol, Platform platform)
        {
            var comparer = SymbolEqualityComparer.Default;
            foreach (var attributeData in symbol.GetAttributes())
            {
                var attributeDataType = attributeData.AttributeClass;
                if (comparer.Equals(attributeDataType, platform.NameAttribute))
                {
                    return (attributeData.ConstructorArguments[0].Value as string);
                }
            }

            return null;
        }

        /// <summary>
        /// A CategoryAndSmell is built only when the category attribute's first argument is a
        /// string. The smell comes from the smell attribute when present and is
        /// SymbolSmell.Unspecified otherwise. Without a string category the result is null, even
        /// when a smell attribute exists.
        /// </summary>
        public static CategoryAndSmell GetCategoryFromAttribute(this Microsoft.CodeAnalysis.ISymbol symbol, Platform platform)
        {
            if (symbol.GetAttribute(platform.CategoryAttribute)?.ConstructorArguments[0].Value is string category)
            {
                var smell = symbol.GetAttribute(platform.SmellAttribute)?.ConstructorArguments[0].Value as SymbolSmell? ?? SymbolSmell.Unspecified;
                return new CategoryAndSmell(Category.GetCategoryForFullName(category), smell);
            }
            return null;
        }

        /// <summary>
        /// Null means the attribute is absent or not given a bool, so callers can tell "not set"
        /// from false.
        /// </summary>
        public static bool? GetShowCategoryFromAttribute(this Microsoft.CodeAnalysis.ISymbol symbol, Platform platform)
        {
            if (symbol.GetAttribute(platform.ShowCategoryAttribute)?.ConstructorArguments[0].Value is bool show)
            {
                return show;
            }
            return null;
        }

        /// <summary>
        /// Constructors get the Create name part and methods accepted by IsDisposeMethod get the
        /// Destroy name part. Conversion operators become From or To plus a type name, and a
        /// compiler-generated Deconstruct becomes "Split". Other methods go through
        /// MethodNameToNodeName with their containing type, and non-method members keep their Name.
        /// Conversions return before the table lookup, so they never get its "Convert" names here.
        /// </summary>
        public static string GetNodeName(this Microsoft.CodeAnalysis.ISymbol member)
        {
            if (member is IMethodSymbol method)
            {
                if (method.MethodKind == MethodKind.Constructor)
                    return NameAndVersion.Create.NamePart;

                if (method.IsDisposeMethod())
                    return NameAndVersion.Destroy.NamePart;

                if (method.MethodKind == MethodKind.Conversion)
                {
                    // A conversion returning its declaring type is named after its source type,
                    // otherwise after its target type. For example, an operator from float
                    // returning the declaring type gives "FromSingle", and one returning float
                    // gives "ToSingle".
                    if (SymbolEqualityComparer.Default.Equals(method.ReturnType, member.ContainingType))
                        return $"From{method.Parameters.First().Type.Name}";
                    else
                        return $"To{method.ReturnType.Name}";
                }

                if (method.IsCompilerGeneratedDeconstructMethod())
                    return "Split";

                return MethodNameToNodeName(method.Name, method.ContainingType);
            }
            else
            {
                return member.Name;
            }
        }

        /// <summary>
        /// Edits the element in place. Each direct child see element is replaced by the name of the
        /// symbol its cref resolves to in the compilation, with parameters renamed through
        /// parameterNameMap. Failing that, it becomes its href, then its langword, then its inner
        /// text. Each paramref becomes the mapped name of its name attribute, or of its text when
        /// that attribute is missing. Value then joins all remaining text.
        /// </summary>
        public static string ReplaceRefs(this XElement docElement, IReadOnlyDictionary<string, string> parameterNameMap, Compilation compilation)
        {
            // ToArray snapshots the children first, because ReplaceWith detaches each one from the
            // tree a lazy Elements query would still be walking.
            foreach (var see in docElement.Elements("see").ToArray())
            {
                var cref = see.Attribute("cref");
                if (cref != null
                    && DocumentationCommentId.GetFirstSymbolForDeclarationId(cref.Value, compilation) is Microsoft.CodeAnalysis.ISymbol symbol)
                {
                    string name = symbol.Name;
                    if (symbol is IParameterSymbol)
                    {
                        name = ReplaceParameterName(name, parameterNameMap);
                    }

                    see.ReplaceWith(name);
                  
                }
                else
                {
                    var href = see.Attribute("href");
                    if (href != null)
                        see.ReplaceWith(href.Value);
                    else
                    {
                        var langword = see.Attribute("langword");
                        if (langword != null)
                            see.ReplaceWith(langword.Value);
                        else
                            see.ReplaceWith(see.Value);
                    }
                }
            }

            foreach (var paramRef in docElement.Elements("paramref").ToArray())
            {
                var name = paramRef.Value;
                name = paramRef.Attribute("name")?.Value ?? name;
                var newName = name != null ? ReplaceParameterName(name, parameterNameMap) : null;
                paramRef.ReplaceWith(newName ?? name);
            }

            return docElement.Value;
        }

        static string ReplaceParameterName(this string value, IReadOnlyDictionary<string, string> nameMap)
        {
            return nameMap.ValueOrDefault(value, value);
        }

        /// <summary>
        /// Parameters of static operators and conversions get the main input name for their
        /// ordinal, and the first parameter of an extension method is "Input". For instance
        /// members, an in parameter whose converted name is "Input" gets the main input name for
        /// its ordinal instead. Every other parameter goes through ParamNameToPinName.
        /// </summary>
        public static string GetPinName(this IParameterSymbol parameter)
        {
            var containingMethodOrProperty = parameter.ContainingSymbol;
            if (containingMethodOrProperty.IsStatic)
            {
                var method = containingMethodOrProperty as IMethodSymbol;
                if (method != null)
                {
                    if (method.MethodKind == MethodKind.UserDefinedOperator || method.MethodKind == MethodKind.BuiltinOperator || method.MethodKind == MethodKind.Conversion)
                        return Names.GetMainInputName(parameter.Ordinal);

                    if (parameter.Ordinal == 0 && method.IsExtensionMethod)
                        return "Input";

                    // An out parameter named result, in any case, on a static void method: static
                    // void Add(Vector2 a, Vector2 b, out Vector2 result) gives "Output", while
                    // static void TryParse(string s, out int result) gives "Result".
                    if (method.ReturnsVoid && parameter.RefKind == RefKind.Out && string.Equals(parameter.Name, "result", StringComparison.OrdinalIgnoreCase))
                    {
                        return IsSameTypeAsFirstInput(parameter.Type.OriginalDefinition ?? parameter.Type, method) ? "Output" : "Result";
                    }
                }
            }
            else if (parameter.RefKind == RefKind.In)
            {
                var pinName = ParamNameToPinName(parameter);
                return pinName == "Input" ? Names.GetMainInputName(parameter.Ordinal) : pinName;
            }

            return ParamNameToPinName(parameter);
        }

        /// <summary>
        /// The first input is the first parameter type of a static method, its return type when it
        /// has no parameters, or the containing type for an instance method. Both sides are
        /// compared as original definitions, so List&lt;int&gt; and List&lt;float&gt; both compare
        /// as List&lt;T&gt;.
        /// </summary>
        static bool IsSameTypeAsFirstInput(this Microsoft.CodeAnalysis.ITypeSymbol returnType, IMethodSymbol method)
        {
            var inputType = method.IsStatic ? (method.Parameters.Length > 0 ? method.Parameters.First().Type : method.ReturnType) : method.ContainingType;
            inputType = inputType.OriginalDefinition ?? inputType;
            return SymbolEqualityComparer.Default.Equals(inputType, returnType);
        }

        /// <summary>
        /// Requires the name Dispose, a void return and no parameters, declared either on
        /// IDisposable itself or on a type whose interfaces, including inherited ones, contain
        /// IDisposable.
        /// </summary>
        public static bool IsDisposeMethod(this IMethodSymbol methodDefinition)
        {
            // There's no attribute, so we just assume it is some variant of IDisposable's Dispose method
            if (methodDefinition.Name == "Dispose"
                    && methodDefinition.ReturnsVoid
                    && methodDefinition.Parameters.Length == 0)
            {
                // Could be IDisposable's Dispose / public method
                if (methodDefinition.ContainingType.SpecialType == Microsoft.CodeAnalysis.SpecialType.System_IDisposable)
                    return true;

                // DisposableBase, sthg else
                if (methodDefinition.ContainingType.AllInterfaces.Any(i => i.SpecialType == Microsoft.CodeAnalysis.SpecialType.System_IDisposable))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Each pin is named by Names.GetMainInputName from its index, and the same op is returned
        /// so calls can be chained.
        /// </summary>
        public static OperationDefinitionSymbol WithInputs(this OperationDefinitionSymbol op, params VL.Lang.Symbols.ITypeSymbol[] types)
        {
            for (int i = 0; i < types.Length; i++)
            {
                var name = Names.GetMainInputName(i);
                op.AddPin(new PinDefinitionSymbol(op, ElementKind.InputPin, name, types[i]));
            }
            return op;
        }

        /// <summary>
        /// The first output is "Result", or "Output" when the op is not "=" or "!=", already has a
        /// first input, and that input's type equals the first output type. Later outputs are
        /// "Output 2", "Output 3", and so on. Example: "+" with float inputs and a float output
        /// gets "Output", while "=" keeps "Result".
        /// </summary>
        public static OperationDefinitionSymbol WithOutputs(this OperationDefinitionSymbol op, params VL.Lang.Symbols.ITypeSymbol[] types)
        {
            var resultName = "Result";

            if (op.Name != "=" && op.Name != "!=" && op.Inputs.ElementAtOrDefault(0) is { } firstInput)
            {
                // But for operations like a + b => c, a * b => c, etc. also call it Output to allow joining inputs and outputs
                if (types.Length > 0 && firstInput.Type != null && firstInput.Type.Equals(types[0]))
                    resultName = "Output";
            }

            for (int i = 0; i < types.Length; i++)
            {
                var name = i == 0 ? resultName : $"{"Output"} {i + 1}";
                var outputPin = new PinDefinitionSymbol(op, ElementKind.OutputPin, name, types[i]);
                if (i == 0)
                    outputPin.Modifier = ParameterModifier.@return;
                op.AddPin(outputPin);
            }
            return op;
        }

        /// <summary>
        /// A symbol counts as public only if it and every containing symbol up to its namespace are
        /// declared public, and namespaces end the recursion. A public class nested in an internal
        /// class is therefore not public.
        /// </summary>
        public static bool IsPublic(this Microsoft.CodeAnalysis.ISymbol symbol)
        {
            if (symbol is INamespaceSymbol)
                return true;

            return 
                symbol.DeclaredAccessibility == Accessibility.Public
                && symbol.ContainingSymbol.IsPublic();
        }
    }
}
