/*
 * Static helpers that turn CCI metadata for types, methods, parameters and members into the node,
 * pin, type and category names shown in VL, and classify members as conversion operators,
 * extension methods, dispose methods, delegates or immutable types. Operator method names go
 * through a lookup table, with a Boolean override applied first. Parameter and member names are
 * split at camelCase boundaries and capitalized, and GetPinName layers operator, extension and
 * out-"result" rules on top. ReplaceRefs flattens see/paramref elements of XML documentation into
 * plain text. The only shared state is the static readonly regex and operator table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Microsoft.Cci;
using VL.Lang.Symbols;
using VL.Model;

namespace VL.Lang.Platforms.CIL
{
    public static class ImportHelper
    {
        /// <summary>
        /// Matches a lowercase letter followed by an uppercase letter or digit, so the replacers
        /// below put a space between them: "maxValue" becomes "max Value" and "vec2" becomes "vec
        /// 2".
        /// </summary>
        static readonly Regex FCamelCasePattern = new Regex("[a-z][A-Z0-9]", RegexOptions.Compiled);
        /// <summary>
        /// Maps CLR special operator method names to node names; a method whose name is not a key
        /// keeps its own name.
        /// </summary>
        static readonly Dictionary<string, string> OperatorNames = new Dictionary<string, string>
        {
            {"op_Implicit", "Convert"},
            {"op_Explicit", "Convert (Explicit)"},
            {"op_Addition", "+"},
            {"op_Subtraction", "-"},
            {"op_Multiply", "*"},
            {"op_Division", "/"},
            {"op_IntegerDivision", "DIV"},
            {"op_Modulus", "MOD"},
            {"op_ExclusiveOr", "^"},
            {"op_BitwiseAnd", "&"},
            {"op_BitwiseOr", "|"},
            {"op_LogicalAnd", "AND"},
            {"op_LogicalOr", "OR"},
            {"op_LogicalNot", "NOT"},
            {"op_LeftShift", "<<"},
            {"op_RightShift", ">>"},
            {"op_Equality", "="},
            {"op_GreaterThan", ">"},
            {"op_LessThan", "<"},
            {"op_Inequality", "!="},
            {"op_GreaterThanOrEqual", ">="},
            {"op_LessThanOrEqual", "<="},
            {"op_MultiplicationAssignment", "*="},
            {"op_SubtractionAssignment", "-="},
            {"op_ExclusiveOrAssignment", "^="},
            {"op_LeftShiftAssignment", "<<="},
            {"op_RightShiftAssignment", ">>="},
            {"op_ModulusAssignment", "%="},
            {"op_AdditionAssignment", "+="},
            {"op_BitwiseAndAssignment", "&="},
            {"op_BitwiseOrAssignment", "|="},
            {"op_DivisionAssignment", "/="},
            {"op_Decrement", "Dec"},
            {"op_Increment", "Inc"},
            {"op_UnaryNegation", "- (Negate)"},
            {"op_UnaryPlus", "+ (Identity)"},
            {"op_OnesComplement", "~"},
            {"op_Concatentation", "Concat"},
        };

        /// <summary>
        /// Boolean bitwise operators are checked before the table so they read as logic:
        /// op_ExclusiveOr on a Boolean type gives "XOR", while on Int32 the table gives "^".
        /// </summary>
        public static string MethodNameToNodeName(string methodName, ITypeReference/*?*/ type = null)
        {
            if (type != null && type.TypeCode == PrimitiveTypeCode.Boolean)
            {
                switch (methodName)
                {
                    case "op_BitwiseAnd":
                        return "AND";
                    case "op_BitwiseOr":
                        return "OR";
                    case "op_ExclusiveOr":
                        return "XOR";
                }
            }

            // Names that are not operators pass through unchanged, e.g. "Add" stays "Add".
            if (OperatorNames.ContainsKey(methodName))
            {
                methodName = OperatorNames[methodName];
            }

            return methodName;
        }

        /// <summary>
        /// Only the first character is uppercased and the other words keep their case: "inputValue"
        /// becomes "input Value" and then "Input Value".
        /// </summary>
        public static string ParamNameToPinName(IParameterDefinition param)
        {
            // insert spaces
            var seperated = FCamelCasePattern.Replace(param.Name.Value, (match) => string.Format("{0} {1}", match.Value[0], match.Value[1]));

            if (seperated.Length > 0)
            {
                // first letter upper case
                return "" + char.ToUpper(seperated[0]) + seperated.Substring(1);
            }

            // An empty metadata name falls back to its position, e.g. "NO NAME 2" for Index 2.
            return string.Format("NO NAME {0}", param.Index);
        }

        /// <summary>
        /// Applies the same split-and-capitalize transform as ParamNameToPinName, but to a raw
        /// member name.
        /// </summary>
        public static string MemberNameToPinName(string memberName)
        {
            // insert spaces
            var seperated = FCamelCasePattern.Replace(memberName, (match) => string.Format("{0} {1}", match.Value[0], match.Value[1]));

            // first letter upper case
            return "" + char.ToUpper(seperated[0]) + seperated.Substring(1);
        }

        public static string GetTypeStringWithModifier(this IParameterDefinition parameter)
        {
            // The out check comes first because out parameters are also by-reference, and testing
            // ref first would label them "ref ".
            return (parameter.IsOut() ? "out " : (parameter.IsByReference ? "ref " : "")) + parameter.Type.GetTypeString();
        }

        public static string GetTypeString(this ITypeReference type)
        {
            return TypeHelper.GetTypeName(type, NameFormattingOptions.None);
        }

        /// <summary>
        /// Action and Func delegates go into "Primitive"; every other type is filed under the name
        /// of its defining namespace.
        /// </summary>
        public static string GetCategoryName(this INamedTypeDefinition type)
        {
            if (type.IsActionType() || type.IsFuncType())
                return "Primitive";
            else
                return TypeHelper.GetNamespaceName(TypeHelper.GetDefiningNamespace(type), NameFormattingOptions.None);
        }

        /// <summary>
        /// Func's last generic parameter is its return type, so Func&lt;int, float&gt; (two generic
        /// parameters) maps to (1 input, 1 output), while Action&lt;int, float&gt; maps to (2, 0).
        /// Other types drop their namespace and use reflection-style nested names.
        /// </summary>
        public static string GetTypeName(this ITypeDefinition type)
        {
            if (type.IsActionType())
                return NameAndVersion.GetObsoleteNameForDelegate(type.GenericParameterCount, 0);
            
            if (type.IsFuncType())
                return NameAndVersion.GetObsoleteNameForDelegate(type.GenericParameterCount - 1, 1);
            
            return TypeHelper.GetTypeName(type, NameFormattingOptions.OmitContainingNamespace | NameFormattingOptions.UseReflectionStyleForNestedTypeNames);
        }

        /// <summary>
        /// The order of checks decides the name: constructors become Create, then Dispose methods
        /// become Destroy, then conversion operators, then everything else through the operator
        /// table. Non-method members keep their metadata name.
        /// </summary>
        public static string GetNodeName(this ITypeDefinitionMember member, HostEnvironment host)
        {
            var method = member as IMethodDefinition;
            if (method != null)
            {
                if (method.IsConstructor)
                    return NameAndVersion.Create.NamePart;

                if (method.IsDisposeMethod(host))
                    return NameAndVersion.Destroy.NamePart;

                if (method.IsConversionOperator(host))
                {
                    // A conversion operator that returns its own containing type is named after
                    // its source parameter type ("From…"); otherwise it is named after the target
                    // type ("To…").
                    if (method.Type.IsSame(method.ContainingType))
                    {
                        return $"From{method.Parameters.First().Type.TypeName(false)}";
                    }
                    return $"To{method.Type.TypeName(false)}";
                }

                // Passing the containing type lets op_BitwiseAnd declared on a Boolean type become
                // "AND" rather than "&".
                return MethodNameToNodeName(method.Name.Value, method.ContainingType);
            }

            return member.Name.Value;
        }

        public static string GetDocuID(this ITypeReference type)
        {
            return TypeHelper.GetTypeName(type, NameFormattingOptions.DocumentationId);
        }

        public static string GetDocuID(this ITypeDefinitionMember member)
        {
            return MemberHelper.GetMemberSignature(member, NameFormattingOptions.DocumentationId);
        }

        /// <summary>
        /// Turns a documentation element into plain text by replacing its direct see and paramref
        /// children. ToArray snapshots each list first, because ReplaceWith changes the child
        /// collection while it is being walked.
        /// </summary>
        public static string ReplaceRefs(this XElement docElement, IReadOnlyDictionary<string, string> parameterNameMap)
        {
            foreach (var e in docElement.Elements("see").ToArray())
            {
                var value = e.Value;
                value = e.Attribute("cref")?.Value ?? value;
                // Uses the cref if present, else the inner text, and strips "T:" and "M:" wherever
                // they occur: cref "T:System.String" becomes "System.String".
                e.ReplaceWith(value?.Replace("T:", "")?.Replace("M:", "") ?? value);
            }

            foreach (var e in docElement.Elements("paramref").ToArray())
            {
                var value = e.Value;
                value = e.Attribute("name")?.Value ?? value;
                // A paramref becomes its mapped pin name, or its own name when the map has no
                // entry.
                var n = value?.ReplaceParameterName(parameterNameMap) ?? value;
                e.ReplaceWith(n);
            }

            return docElement.Value;
        }

        static string ReplaceParameterName(this string value, IReadOnlyDictionary<String, String> nameMap)
        {
            // The name itself is passed as the default, so unmapped names are kept.
            return nameMap.ValueOrDefault(value, value);
        }

        /// <summary>
        /// Static operators name their parameters "Input", "Input 2", …; the first parameter of an
        /// extension method is "Input"; an out parameter called "result" on a void static method
        /// becomes "Output" or "Result". Any other parameter gets its camelCase-split name.
        /// </summary>
        public static string GetPinName(this IParameterDefinition parameter, HostEnvironment host)
        {
            var method = parameter.ContainingSignature;
            if (method.IsStatic)
            {
                var sig = method as IMethodDefinition;
                if (sig != null)
                {
                    if (sig.IsSpecialName && sig.Name.Value.StartsWith("op_"))
                    {
                        // Index 0 gives "Input" and index 1 gives "Input 2", so numbering starts
                        // at 2.
                        return parameter.Index == 0 ? "Input" : "Input " + (parameter.Index + 1);
                    }
                    else if (parameter.Index == 0 && sig.IsExtensionMethod(host))
                    {
                        return "Input";
                    }
                    else if (sig.Type.TypeCode == PrimitiveTypeCode.Void
                        && parameter.IsOut()
                        && string.Equals(parameter.Name.Value, "result", StringComparison.OrdinalIgnoreCase))
                    {
                        //see if we have a ReturnParameter
                        if (!TypeHelper.UninstantiateAndUnspecialize(parameter.Type).IsSameTypeAsFirstInput(sig, host))
                            return "Result";
                        else
                            return "Output";
                    }
                }
            }
            else if (parameter.IsIn)
            {
                var name = ParamNameToPinName(parameter);
                // Only IsIn parameters of instance methods reach this branch; one whose name
                // converts to exactly "Input" at Index 1 becomes "Input 2", which keeps it
                // distinct.
                return name == "Input" ? "Input " + (parameter.Index + 1) : name;
            }

            return ParamNameToPinName(parameter);
        }

        /// <summary>
        /// Compares the given type with the method's first input: the first parameter type for
        /// static methods (void when there are none), or the containing type for instance methods.
        /// Uninstantiating both sides lets Foo&lt;int&gt; match Foo&lt;T&gt;.
        /// </summary>
        static bool IsSameTypeAsFirstInput(this ITypeReference returnType, IMethodDefinition method, HostEnvironment host)
        {
            ITypeReference type;

            if (method.IsStatic)
            {
                if (method.ParameterCount > 0)
                {
                    type = method.Parameters.First().Type;
                }
                else
                {
                    type = host.PlatformType.SystemVoid;
                }
            }
            else
            {
                type = method.ContainingTypeDefinition;
            }

            type = TypeHelper.UninstantiateAndUnspecialize(type);

            return type.IsSame(returnType);
        }

        public static bool IsConversionOperator(this IMethodDefinition method, HostEnvironment host)
        {
            // Requires static, special-name and an op_Explicit or op_Implicit name from the host's
            // name table.
            return method.IsStatic && method.IsSpecialName && (method.Name == host.NameTable.OpExplicit || method.Name == host.NameTable.OpImplicit);
        }

        public static bool IsExtensionMethod(this IMethodDefinition method, HostEnvironment host)
        {
            // Static and carrying the host's extension attribute type.
            return method.IsStatic && method.Attributes.Any(attribute => attribute.Type.IsSame(host.ExtensionAttributeType));
        }

        /// <summary>
        /// Criteria for immutable ITypeDefinition.
        /// </summary>
        public static bool IsImmutableDefinition(this ITypeDefinition typeDefinition)
        {
            // Least restrictive criteria first
            if (typeDefinition.TypeCode != PrimitiveTypeCode.NotPrimitive)
            {
                // Any type with a primitive TypeCode, including string, counts as immutable.
                return true;
            }

            if (typeDefinition.IsEnum)
            {
                return true;
            }

            if (typeDefinition.IsDelegate)
            {
                return true;
            }

            // The Any check matters because All returns true on an empty sequence; without it, a
            // type with no fields would be reported immutable.
            if (typeDefinition.Fields.Any())
            {
                if (typeDefinition.Fields.All(f => f.IsReadOnly))
                {
                    return true;
                }
            }

            return false;
        }

        public static bool IsDisposeMethod(this IMethodDefinition methodDefinition, HostEnvironment host)
        {
            // Matches a parameterless void method with the host's dispose name, declared on the
            // disposable interface itself or on a type implementing it.
            return methodDefinition.Name == host.DisposeMethodName
                && methodDefinition.Type.IsSame(host.PlatformType.SystemVoid)
                && methodDefinition.ParameterCount == 0
                && (methodDefinition.ContainingTypeDefinition.IsSame(host.DisposableInterfaceType) || TypeHelper.Type1ImplementsType2(methodDefinition.ContainingTypeDefinition, host.DisposableInterfaceType, true));
        }

        public static bool IsActionType(this ITypeDefinition typeDefinition)
        {
            // A prefix match on the full name, so System.Action and every generic System.Action
            // variant qualify, provided the type is a delegate.
            return typeDefinition.IsDelegate && typeDefinition.GetFullname().StartsWith("System.Action");
        }
        
        public static bool IsFuncType(this ITypeDefinition typeDefintion)
        {
            return typeDefintion.IsDelegate && typeDefintion.GetFullname().StartsWith("System.Func");
        }

        public static bool IsTupleType(this ITypeDefinition type)
        {
            // Generic types whose full name starts with "System.Tuple".
            return type.IsGeneric && type.GetFullname().StartsWith("System.Tuple");
        }

        public static bool IsPatchedType(this ITypeDefinition type)
        {
            return type is Cci.PatchedNamedTypeDefinition;
        }

        public static bool IsImmutableType(this ITypeDefinition type)
        {
            var patched = type as Cci.PatchedNamedTypeDefinition;
            // Only patched definitions carry an immutability flag; any other type reports false,
            // whatever IsImmutableDefinition would say.
            return patched != null && patched.IsImmutable;
        }

        public static bool IsInstanceMember(this ITypeDefinitionMember memberInfo, HostEnvironment host)
        {
            // On a static class only extension methods count as instance members, since their
            // first parameter plays the instance.
            if (memberInfo.ContainingTypeDefinition.IsStatic)
            {
                var m = memberInfo as IMethodDefinition;
                return m != null && m.IsExtensionMethod(host);
            }

            if (memberInfo is IFieldDefinition)
            {
                if (!(memberInfo as IFieldDefinition).IsStatic)
                    return true;
                else
                    return false;
            }
            if (memberInfo is IPropertyDefinition)
            {
                if (!(memberInfo as IPropertyDefinition).IsStatic)
                    return true;
                else
                    return false;
            }
            if (memberInfo is IMethodDefinition)
            {
                if (!(memberInfo as IMethodDefinition).IsStatic)
                    return true;
                else
                    return false;
            }
            if (memberInfo is IEventDefinition)
            {
                // An event is judged by its adder's static flag.
                if (!(memberInfo as IEventDefinition).Adder.IsStatic)
                    return true;
                else
                    return false;
            }
            // Member kinds not matched above default to instance.
            return true;
        }

        public static bool IsPublicAndVisible(this ITypeDefinitionMember member)
        {
            // Requires public visibility on the member itself and visibility outside the assembly
            // as a whole.
            return member.Visibility == TypeMemberVisibility.Public && MemberHelper.IsVisibleOutsideAssembly(member);
        }
    }
}
