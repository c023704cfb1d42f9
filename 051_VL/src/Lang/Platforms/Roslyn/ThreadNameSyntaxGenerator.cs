/*
 * Turns VL symbols (types, operations, pins, categories, attribute data and serialized values)
 * into C# source text for Roslyn, either as returned strings or appended to an
 * IndentingStringBuilder. Name lookups go through per-instance dictionaries, so a symbol asked for
 * twice yields the same text, and qualified names are built by walking categories up to an extern
 * alias or "global::". Assembly references picked up while resolving qualified names are collected
 * locally and passed to the parent document generator only on Dispose. The later regions assemble
 * whole declarations from these pieces: attributes, parameters, generic constraints, base types,
 * method signatures, and the witness struct and lookup class for adaptive nodes. The bodies of
 * those adaptive methods are compiled by a PatchCompiler over an operation synthesized in
 * CreateOperation.
 */
using ImmutableObjectGraph;
using Microsoft.CodeAnalysis.Editing;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Runtime.CompilerServices;
using VL.AppServices;
using VL.AppServices.CompilerServices;
using VL.AppServices.Hotswap;
using VL.Core;
using VL.Core.CompilerServices;
using VL.Core.Import;
using VL.Core.Utils;
using VL.Lang.Symbols;
using VL.Lang.Symbols.Mutable;
using OperationDefinitionSymbol = VL.Lang.Symbols.Mutable.OperationDefinitionSymbol;
using PatchSymbol = VL.Lang.Symbols.Mutable.PatchSymbol;
using VL.Lib.IO;
using VL.Model;

namespace VL.Lang.Platforms.Roslyn
{
    /// <summary>
    /// Each instance pairs one document generator with the project root generator. None of the
    /// caches below is ever cleared, so an instance keeps returning the text computed the first
    /// time a symbol or type was asked for.
    /// </summary>
    internal class ThreadNameSyntaxGenerator : IDisposable
    {
        /// <summary>
        /// The root supplies the platform, project, compilation, alias provider and asset
        /// management. The parent supplies the document, options, export flag and alias map, and it
        /// receives the collected metadata references.
        /// </summary>
        public readonly ProjectNameSyntaxGenerator Root;
        public readonly DocumentNameSyntaxGenerator Parent;

        /// <summary>
        /// Consulted in GetQualifiedName only when a symbol's source is neither an assembly source
        /// nor compiled symbols wrapping one.
        /// </summary>
        private readonly AliasProvider aliasProvider;
        /// <summary>
        /// Used as the prefix when no extern alias is found, so a root-level name becomes
        /// "global::Name".
        /// </summary>
        private const string globalAlias = "global";

        /// <summary>
        /// Running counter behind out-variable names in GetDefaultExpression. It only ever
        /// increases, so names such as __out_0 and __out_1 stay unique across every method
        /// generated by this instance.
        /// </summary>
        private int outArgs;

        /// <summary>
        /// Documentation text is split on this character alone. A trailing '\r' from CRLF text is
        /// then removed by TrimEnd in EscapeXml.
        /// </summary>
        private const char newLine = '\n';

        /// <summary>
        /// Filled as a side effect of GetQualifiedName whenever a name resolves to an assembly. The
        /// set drops duplicates, and its contents reach the parent only in Dispose.
        /// </summary>
        private readonly HashSet<Microsoft.CodeAnalysis.PortableExecutableReference> referencedMetadata = new HashSet<Microsoft.CodeAnalysis.PortableExecutableReference>();

        /// <summary>
        /// Maps a raw identifier to its SafeIdentifier form.
        /// </summary>
        private readonly Dictionary<string, string> tokenMap = new Dictionary<string, string>();
        /// <summary>
        /// Holds the same value as tokenMap for a given key, because CachedIdentifierName fills it
        /// from CachedIdentifier.
        /// </summary>
        private readonly Dictionary<string, string> identifierMap = new Dictionary<string, string>();
        /// <summary>
        /// Keyed by VL type symbol. Entries are added only after Compute succeeds, so a type that
        /// throws is not cached.
        /// </summary>
        private readonly Dictionary<ITypeSymbol, string> typeSyntaxCache = new Dictionary<ITypeSymbol, string>();
        /// <summary>
        /// Caches CLR types separately, because each CLR type is first mapped to a VL symbol, and
        /// that symbol's text is cached again in typeSyntaxCache.
        /// </summary>
        private readonly Dictionary<Type, string> clrTypeSyntaxCache = new Dictionary<Type, string>();
        /// <summary>
        /// Keyed by the node definition. A node's pins reuse the same containing type text.
        /// </summary>
        private readonly Dictionary<INodeDefinitionSymbol, string> containingTypeCache = new Dictionary<INodeDefinitionSymbol, string>();
        /// <summary>
        /// Stores the raw qualified name together with the alias the parent document assigned to
        /// it. GetQualifiedName prefers the alias when one exists.
        /// </summary>
        private readonly Dictionary<ICategorizableSymbol, (string Alias, string QualifiedName)> qualifiedNames = new Dictionary<ICategorizableSymbol, (string Alias, string QualifiedName)>();

        public ThreadNameSyntaxGenerator(ProjectNameSyntaxGenerator root, DocumentNameSyntaxGenerator parent)
        {
            this.Root = root;
            this.Parent = parent;

            this.aliasProvider = root.ReferenceProvider;
        }

        public Platform Platform => Root.Platform;

        public IProjectSymbol Project => Root.Project;

        public DocSymbols Document => Parent.Document;

        public PreCompilation Compilation => Root.Project.Compilation;

        public Resolver Resolver => Document.Resolver;

        public CompilationOptions Options => Parent.Options;

        public bool IsUserCode => !Parent.IsExport;

        internal SymbolSourceProvider SymbolSourceProvider => Compilation.SymbolSourceProvider;

        /// <summary>
        /// Forwards every collected reference to the parent. Any name resolved after Dispose adds
        /// to a set nobody reads, so disposal has to come after all generation. With no parent the
        /// references are dropped.
        /// </summary>
        public void Dispose()
        {
            if (Parent != null)
            {
                foreach (var r in this.referencedMetadata)
                {
                    Parent.AddMetadataReference(r);
                }
            }
        }

        #region Common

        /// <summary>
        /// Lazily computes and memoizes SyntaxFactoryUtils.SafeIdentifier for a raw name. Repeated
        /// calls with the same name return the same string instance.
        /// </summary>
        public string CachedIdentifier(string identifier)
        {
            if (!tokenMap.TryGetValue(identifier, out var token))
            {
                token = SyntaxFactoryUtils.SafeIdentifier(identifier);
                tokenMap.Add(identifier, token);
            }
            return token;
        }

        /// <summary>
        /// On a first lookup this delegates to CachedIdentifier, so both dictionaries end up
        /// holding the same escaped text for the identifier.
        /// </summary>
        public string CachedIdentifierName(string identifier)
        {
            if (!identifierMap.TryGetValue(identifier, out var name))
            {
                identifierMap.Add(identifier, name = CachedIdentifier(identifier));
            }
            return name;
        }

        #endregion

        #region Attribute and Literals

        /// <summary>
        /// The attribute type is written through GetTypeExpression(Type), so it arrives alias- or
        /// namespace-qualified. Arguments and target are passed through unchanged.
        /// </summary>
        public string GetAttribute(Type attributeType, IEnumerable<string> attributeArguments = null, string target = null)
        {
            return SyntaxFactoryUtils.Attribute(GetTypeExpression(attributeType), attributeArguments, target);
        }

        public IndentingStringBuilder AppendElementAttribute(IndentingStringBuilder builder, IConcreteTypeSymbol type)
        {
            return AppendElementAttribute(builder, Document.UniqueId.DocumentId, type.UniqueId.ElementId, (string)type.Name);
        }

        public IndentingStringBuilder AppendElementAttribute(IndentingStringBuilder builder, IOperationDefinitionSymbol operation)
        {
            return AppendElementAttribute(builder, Document.UniqueId.DocumentId, operation.UniqueId.ElementId, (string)operation.Name);
        }

        /// <summary>
        /// Writes an ElementAttribute with named arguments only for values actually supplied. Null
        /// strings and false flags are skipped, and DocumentId and PersistentId appear only as a
        /// pair. For example, with only userName "Foo" and isManaged true, the output has the form
        /// [&lt;ElementAttribute&gt;(Name = "Foo", IsManaged = true)] followed by a line break.
        /// </summary>
        public IndentingStringBuilder AppendElementAttribute(IndentingStringBuilder builder, string documentId = null, string persistentId = null, string userName = null, bool isManaged = false, bool isAutoGenerated = false, (string nodeName, string category) nameAndCategory = default, string nodePrivateData = null)
        {
            builder.AppendContent($"[{GetTypeExpression(typeof(ElementAttribute))}(");

            // The tracker writes ", " before each argument except the first, so any subset of the
            // optional arguments is comma-separated correctly.
            var separatorTracker = builder.BeginSeparatorTracking(", ");

            if (documentId != null && persistentId != null)
            {
                separatorTracker.AppendSeparator();
                builder.AppendContent("DocumentId = ", false);
                builder.AppendLiteral(documentId);

                separatorTracker.AppendSeparator();
                builder.AppendContent("PersistentId = ", false);
                builder.AppendLiteral(persistentId);
            }

            if (userName != null)
            {
                separatorTracker.AppendSeparator();
                builder.AppendContent("Name = ", false);
                builder.AppendLiteral(userName);
            }

            if (isManaged)
            {
                separatorTracker.AppendSeparator();
                builder.AppendContent("IsManaged = ", false);
                builder.AppendLiteral(isManaged);
            }

            if (isAutoGenerated)
            {
                separatorTracker.AppendSeparator();
                builder.AppendContent("IsAutoGenerated = ", false);
                builder.AppendLiteral(isAutoGenerated);
            }

            // With the default tuple, both parts are null and neither NodeName nor NodeCategory is
            // written. Either part can also be given alone.
            var (nodeName, nodeCategory) = nameAndCategory;
            if (nodeName != null)
            {
                separatorTracker.AppendSeparator();
                builder.AppendContent("NodeName = ", false);
                builder.AppendLiteral(nodeName);
            }

            if (nodeCategory != null)
            {
                separatorTracker.AppendSeparator();
                builder.AppendContent("NodeCategory = ", false);
                builder.AppendLiteral(nodeCategory);
            }

            if (nodePrivateData != null)
            {
                separatorTracker.AppendSeparator();
                builder.AppendContent("NodePrivateData = ", false);
                builder.AppendLiteral(nodePrivateData);
            }

            return builder.AppendLine(")]", false);
        }

        /// <summary>
        /// Rents a pooled builder, delegates to the appending overload and copies the text out
        /// before the using returns the builder to the pool.
        /// </summary>
        [Obsolete("Use non-allocating AppendLiteralExpression")]
        public string GetLiteralExpression(ITypeSymbol type, object value)
        {
            using var builder = IndentingStringBuilderPool.Rent();
            AppendLiteralExpression(builder.Value, type, value);
            return builder.Value.ToString();
        }

        /// <summary>
        /// A null value becomes default(T) for any kind. Otherwise the boxed value is unboxed to
        /// the exact CLR type for its kind, so a value whose runtime type does not match the kind
        /// fails at the cast. Kinds not listed throw NotImplementedException.
        /// </summary>
        public IndentingStringBuilder AppendLiteralExpression(IndentingStringBuilder builder, ITypeSymbol type, object value)
        {
            if (value == null)
                return builder.AppendContent($"default({GetTypeExpression(type)})");

            switch (type.Kind)
            {
                case ElementKind.BooleanType:
                    return builder.AppendLiteral((bool)value);
                case ElementKind.Float32Type:
                    return builder.AppendLiteral((float)value);
                case ElementKind.Float64Type:
                    return builder.AppendLiteral((double)value);
                case ElementKind.CharType:
                    return builder.AppendLiteral((char)value);
                case ElementKind.StringType:
                    return builder.AppendLiteral((string)value);
                case ElementKind.EnumType:
                    // The enum value's ToString supplies the member name, giving for example
                    // SomeEnum.Member with SomeEnum qualified by GetTypeExpression.
                    return builder.AppendContent($"{GetTypeExpression(type)}.{value}");
                case ElementKind.UInt8Type:
                case ElementKind.Int8Type:
                case ElementKind.Int16Type:
                case ElementKind.UInt16Type:
                case ElementKind.Int32Type:
                    // These small integer kinds are written with plain ToString formatting, so no
                    // cast is needed, and the boxed value may be any of these integer types.
                    return builder.AppendContent($"{value}");
                case ElementKind.UInt32Type:
                    return builder.AppendLiteral((uint)value);
                case ElementKind.UInt64Type:
                    return builder.AppendLiteral((ulong)value);
                case ElementKind.Int64Type:
                    return builder.AppendLiteral((long)value);
                default:
                    throw new NotImplementedException();
            }
        }

        public string GetMemberAccessExpression(string expression, string name)
        {
            return expression + "." + name;
        }

        /// <summary>
        /// Maps a Roslyn named type back to its VL symbol without forcing a compilation, then
        /// qualifies the member with that symbol's type expression.
        /// </summary>
        public string GetMemberAccessExpression(Microsoft.CodeAnalysis.INamedTypeSymbol type, string name)
        {
            var nodeType = this.SymbolSourceProvider.GetTypeSymbol(type, forceCompilation: false);

            return GetMemberAccessExpression(nodeType, name);
        }

        public string GetMemberAccessExpression(IConcreteTypeSymbol type, string name)
        {
            var context = GetTypeExpression(type);
            return GetMemberAccessExpression(context, name);
        }

        /// <summary>
        /// The modifier text from GetModifier is placed directly before the type, for example "ref
        /// T value" when the modifier is ref. A pin without a modifier yields "T value".
        /// </summary>
        public string GetParameterExpression(IPinDefinitionSymbol pin)
        {
            if (pin.Modifier == ParameterModifier.None)
                return $"{GetTypeExpression(pin.Type)} {pin.MetadataName}";
            else
                return $"{SyntaxFactoryUtils.GetModifier(pin.Modifier)}{GetTypeExpression(pin.Type)} {pin.MetadataName}";
        }

        /// <summary>
        /// Dispatches between type parameters and concrete types through the private overloads and
        /// memoizes the result. Any other ITypeSymbol implementation throws ArgumentException, and
        /// nothing is cached for it.
        /// </summary>
        public string GetTypeExpression(ITypeSymbol type)
        {
            string Compute(ITypeSymbol t)
            {
                switch (t)
                {
                    case ITypeParameterSymbol typeParameter:
                        return GetTypeExpression(typeParameter);
                    case IConcreteTypeSymbol otherType:
                        return GetTypeExpression(otherType);
                    default:
                        throw new ArgumentException($"{t.GetType()} is not a recognized type", nameof(type));
                }
            }

            if (!typeSyntaxCache.TryGetValue(type, out string o))
            {
                typeSyntaxCache.Add(type, o = Compute(type));
            }
            return o;
        }

        /// <summary>
        /// Resolves the CLR type to a VL symbol through SymbolSourceProvider and formats it like
        /// any other symbol. The result lands both in this cache and, for the symbol, in
        /// typeSyntaxCache.
        /// </summary>
        public string GetTypeExpression(Type type)
        {
            if (!clrTypeSyntaxCache.TryGetValue(type, out string h))
            {
                var s = SymbolSourceProvider.GetTypeSymbol(type);
                clrTypeSyntaxCache.Add(type, h = GetTypeExpression(s));
            }
            return h;
        }

        /// <summary>
        /// Chooses the emitted class name for each target shape. With MetadataName "Foo", Class and
        /// AbstractClass give "Foo", ProgramClass gives "Foo" followed by "Program_", and
        /// AbstractProgramClass gives "Foo" followed by "Program". Other kinds throw
        /// NotImplementedException.
        /// </summary>
        internal string GetTypeName(IConcreteTypeSymbol type, TargetTypeKind targetTypeKind)
        {
            switch (targetTypeKind)
            {
                case TargetTypeKind.Class:
                    return type.MetadataName;
                case TargetTypeKind.AbstractClass:
                    return type.MetadataName;
                case TargetTypeKind.ProgramClass:
                    return type.MetadataName + "Program_";
                case TargetTypeKind.AbstractProgramClass:
                    return type.MetadataName + "Program";
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Nested types are returned without a namespace prefix. Otherwise the type name is
        /// prefixed with GetQualifiedName and a dot.
        /// </summary>
        internal string GetQualifiedTypeExpression(IConcreteTypeSymbol type, TargetTypeKind targetTypeKind, bool omitTypeArguments = false, string adaptiveParameterName = "AdC")
        {
            var result = GetTypeExpression(type, targetTypeKind, omitTypeArguments, adaptiveParameterName);
            if (type.IsNested)
                return result;
            else
                return GetQualifiedName(type) + "." + result;
        }

        /// <summary>
        /// Type parameter names come first. For every kind except Class, an adaptive parameter
        /// (default "AdC") is appended when the type has node parameters. For example, Foo&lt;T&gt;
        /// with node parameters as ProgramClass gets the arguments T and AdC. With
        /// omitTypeArguments the arguments are replaced by an omitted list of the same count (one
        /// comma for two parameters).
        /// </summary>
        internal string GetTypeExpression(IConcreteTypeSymbol type, TargetTypeKind targetTypeKind, bool omitTypeArguments = false, string adaptiveParameterName = "AdC")
        {
            var typeName = GetTypeName(type, targetTypeKind);

            var parameters = type.Parameters.Select(t => t.MetadataName);

            if (targetTypeKind != TargetTypeKind.Class && type.NodeParameters.Any())
                parameters = parameters.Append(adaptiveParameterName);

            // Without parameters the bare escaped name is returned, and omitTypeArguments has no
            // effect.
            if (parameters.Any())
            {
                if (omitTypeArguments)
                    return GetOpenTypeNameSyntax(typeName, parameters.Count());
                else
                    return SyntaxFactoryUtils.GenericName(typeName, parameters.Select(p => CachedIdentifierName(p)));
            }

            return CachedIdentifierName(typeName);
        }

        /// <summary>
        /// Builds the reflection-style name. Generic definitions get a backtick and arity, for
        /// example "Bar`2". Nested types are joined to their container with "+", and the outermost
        /// type is prefixed with its namespace and a dot. Generic instances are rejected, because
        /// an arity suffix describes only the open definition.
        /// </summary>
        public string GetFullMetadataName(IConcreteTypeSymbol type)
        {
            if (type.IsTypeInstance)
                throw new ArgumentException("The type must not be a generic instance", nameof(type));

            var metadataName = type.MetadataName;
            if (type.IsGeneric)
            {
                metadataName += $"`{type.Parameters.Length}"; // https://docs.microsoft.com/en-us/dotnet/framework/reflection-and-codedom/specifying-fully-qualified-type-names
            }

            if (type.IsNested)
            {
                return GetFullMetadataName(type.ContainingType) + "+" + metadataName;
            }

            var ns = GetNamespaceSyntax(type.MetadataCategory)?.ToString();
            if (ns != null)
            {
                return ns + "." + metadataName;
            }

            return metadataName;
        }

        [Obsolete("Use non-allocating AppendEnumExpression")]
        public string GetEnumExpression<TEnum>(TEnum value, bool flags = false)
            where TEnum : Enum
        {
            using var builder = IndentingStringBuilderPool.Rent();
            AppendEnumExpression(builder.Value, value, flags);
            return builder.Value.ToString();
        }

        /// <summary>
        /// Writes the enum member through the CLR enum type's expression. With flags set, each
        /// defined non-zero member whose bits are all present in the value is joined with " | ".
        /// For example, 1|4 in an enum with A=1, B=2, C=4 gives E.A | E.C. A composite member whose
        /// bits are all set is listed as well.
        /// </summary>
        public IndentingStringBuilder AppendEnumExpression<TEnum>(IndentingStringBuilder builder, TEnum value, bool flags = false)
            where TEnum : Enum
        {
            var enumType = GetTypeExpression(typeof(TEnum));
            // A member's own name: Mono writes a [Flags] member together with the enum's zero-valued names ("None, Unspecified, X").
            string Name(TEnum v) => Enum.GetName(typeof(TEnum), v) ?? v.ToString();
            if (flags)
            {
                int c = 0;
                foreach (TEnum f in Enum.GetValues(typeof(TEnum)))
                {
                    TEnum none = default;
                    if (!none.Equals(f) && value.HasFlag(f))
                    {
                        if (c++ > 0)
                            builder.AppendContent(" | ", false);
                        builder.AppendContent($"{enumType}.{Name(f)}");
                    }
                }

                // No member matched, which happens for zero or for bits not covered by any defined
                // member. In that case the single name of the whole value is written instead.
                if (c <= 0)
                    return builder.AppendContent($"{enumType}.{Name(value)}");
                else
                    return builder;
            }
            else
            {
                return builder.AppendContent($"{enumType}.{Name(value)}");
            }
        }

        #endregion

        #region Names

        /// <summary>
        /// A missing or unused type parameter is written as "object", so generated code still
        /// compiles where the parameter was never bound. Otherwise its escaped metadata name is
        /// used.
        /// </summary>
        private string GetTypeExpression(ITypeParameterSymbol type)
        {
            if (type == null || type.IsUnused)
                return "object";

            return CachedIdentifierName(type.MetadataName);
        }

        private string GetTypeExpression(IConcreteTypeSymbol type)
        {
            // A type instance counts as an error when its definition is unused. It also counts as
            // one when the instance itself is unused and some definition parameter demands a value
            // type or carries type constraints, since "object" would then not satisfy the generic
            // declaration. Non-instances count as errors only when unused.
            bool IsErrorType(IConcreteTypeSymbol t)
            {
                if (t is ConcreteTypeInstanceSymbol instance)
                {
                    var definition = instance.Definition;
                    if (definition.IsUnused)
                        return true;

                    if (instance.IsUnused && definition.Parameters.Any(p => p.MustBeValueType || p.TypeConstraints.Any()))
                        return true;

                    return false;
                }
                return t.IsUnused;
            }

            // Error and missing types degrade to "object" rather than stopping generation.
            if (type == null || IsErrorType(type))
                return "object";

            if (type.IsArray())
            {
                // Only a generic instance carries an element type argument. For any other array
                // symbol the element is written as object, giving object[].
                var element = type is GenericTypeInstanceSymbol ? GetTypeExpression(type.GetElementType()) : GetTypeExpression(typeof(object));
                // A rank 1 array is written as []; a rank 2 array is written as [,]; etc
                var rank = System.Linq.Enumerable.Repeat(',', Math.Max((int)type.Rank - 1, 0));
                return $"{element}[{string.Concat(rank)}]";
            }

            // Kinds with a C# keyword, such as Int32 giving "int", return before any
            // qualification, so they never need an alias or namespace.
            var predefined = GetPredefinedType(type.Kind);
            if (predefined != null)
                return predefined;

            var name = type.MetadataName;

            string typeArguments;
            // A closed instance gets its argument list, for example List<int>. An open generic
            // definition gets an omitted list, so two parameters give a single comma. A
            // non-generic type uses the bare metadata name.
            if (type is GenericTypeInstanceSymbol)
                typeArguments = SyntaxFactoryUtils.GenericName(name, GetTypeArgumentList(type.Arguments));
            else if (type.IsGeneric)
                typeArguments = SyntaxFactoryUtils.GenericName(name, GetOmittedTypeArgumentList(type.Parameters));
            else
                typeArguments = name;

            // Nested patched types are written unqualified.
            if (type.IsNested && type.IsPatched)
                return typeArguments;

            var containingType = type.ContainingType;
            // Types bound to a containing type are qualified through that container's own
            // expression, recursively. If the container yields no text, the result degrades to
            // "object".
            if (containingType != null && type.IsBoundToType)
            {
                var prefix = GetTypeExpression(containingType);
                if (prefix != null)
                    return SyntaxFactoryUtils.QualifiedName(prefix, typeArguments);
                else
                    return "object";
            }

            var qualifiedName = GetQualifiedName(type);
            if (qualifiedName != null)
            {
                return SyntaxFactoryUtils.QualifiedName(qualifiedName, typeArguments);
            }

            // Reached when the type has no category path. The name is then prefixed directly with
            // the assembly alias or "global" and "::".
            return GetQualifiedName(type, null, typeArguments);
        }

        /// <summary>
        /// Returns null for every kind without a C# keyword. GetTypeExpression treats that null as
        /// the signal to build a named type instead.
        /// </summary>
        static string GetPredefinedType(ElementKind kind)
        {
            switch (kind)
            {
                case ElementKind.VoidType:
                    return "void";
                case ElementKind.BooleanType:
                    return "bool";
                case ElementKind.Int8Type:
                    return "sbyte";
                case ElementKind.UInt8Type:
                    return "byte";
                case ElementKind.Int16Type:
                    return "short";
                case ElementKind.UInt16Type:
                    return "ushort";
                case ElementKind.Int32Type:
                    return "int";
                case ElementKind.UInt32Type:
                    return "uint";
                case ElementKind.Int64Type:
                    return "long";
                case ElementKind.UInt64Type:
                    return "ulong";
                case ElementKind.Float32Type:
                    return "float";
                case ElementKind.Float64Type:
                    return "double";
                case ElementKind.CharType:
                    return "char";
                case ElementKind.StringType:
                    return "string";
                default:
                    return null;
            }
        }

        /// <summary>
        /// Patched, type-bound nodes live in their containing type. Other patched nodes live in the
        /// static operations class under their category's qualified name. Imported nodes use their
        /// containing type's expression. The result is cached per node.
        /// </summary>
        public string GetContainingTypeExpression(INodeDefinitionSymbol operation)
        {
            string Compute(INodeDefinitionSymbol o)
            {
                var containingType = o.ContainingType;

                // Exposed nodes and exposed nodes are in a static class
                if (o.IsPatched)
                {
                    if (containingType != null && o.IsBoundToType) // Only type bound nodes are in an instance class
                        return GetTypeExpression(containingType);

                    // Exposed nodes in a class with their name
                    return SyntaxFactoryUtils.QualifiedName(GetQualifiedName(o), ProjectNameSyntaxGenerator.OperationsNameSyntax);
                }

                return GetTypeExpression(containingType);
            }

            // Cache results because we might use the containing type for several pins of the node
            if (!containingTypeCache.TryGetValue(operation, out string expression))
            {
                containingTypeCache.Add(operation, expression = Compute(operation));
            }
            return expression;
        }

        /// <summary>
        /// Forms IAdaptive&lt;Name&gt;&lt;args&gt; qualified by the node's category. The node's own
        /// type arguments are used first, then its containing type's arguments. If both are empty
        /// the call throws, because the adaptive interface is always generic.
        /// </summary>
        public string GetAdaptiveInterfaceExpression(INodeDefinitionSymbol adaptiveNode)
        {
            if (!adaptiveNode.IsAdaptiveLeave)
                throw new ArgumentException("The operation must be an adaptive leave.", nameof(adaptiveNode));

            var qualifiedName = GetQualifiedName(adaptiveNode);
            var typeArguments = adaptiveNode.TypeArguments;
            if (typeArguments.Length == 0)
                typeArguments = adaptiveNode.ContainingType.Arguments;
            if (typeArguments.Length == 0)
                throw new InvalidOperationException($"No type arguments found for {adaptiveNode}");

            var interfaceTypeName = GetTypeArgumentList(typeArguments);
            var generic = SyntaxFactoryUtils.GenericName("IAdaptive" + adaptiveNode.MetadataName, interfaceTypeName);

            return SyntaxFactoryUtils.QualifiedName(qualifiedName, generic);
        }

        /// <summary>
        /// Builds the namespace text recursively from the category's parents. A category with a
        /// null or empty metadata name ends the chain, so a two-level category A under root gives
        /// "A", and B under A gives A and B joined by QualifiedName.
        /// </summary>
        public string GetNamespaceSyntax(Category category)
        {
            var metadataName = category?.MetadataName;
            if (string.IsNullOrEmpty(metadataName))
                return null;

            var name = CachedIdentifierName(metadataName);
            var parent = GetNamespaceSyntax(category.ParentCategory);

            if (parent != null)
                return SyntaxFactoryUtils.QualifiedName(parent, name);
            else
                return name;
        }

        /// <summary>
        /// Formats each argument through GetTypeExpression and joins them with ", ". The pooled
        /// StringBuilder is returned in finally, even if formatting an argument throws.
        /// </summary>
        private string GetTypeArgumentList(ImmutableArray<ITypeSymbol> typeArguments)
        {
            var pool = StringBuilderPool.Default;
            var sb = pool.Get();
            try
            {
                for (int i = 0; i < typeArguments.Length; i++)
                {
                    if (i > 0)
                        sb.Append(", ");
                    sb.Append(GetTypeExpression(typeArguments[i]));
                }
                return sb.ToString();
            }
            finally
            {
                pool.Return(sb);
            }
        }

        /// <summary>
        /// With a positive count the escaped name is combined with an omitted argument list. With
        /// zero the plain name is returned.
        /// </summary>
        public string GetOpenTypeNameSyntax(string typeName, int typeParameterCount)
        {
            if (typeParameterCount > 0)
                return SyntaxFactoryUtils.GenericName(CachedIdentifier(typeName), GetOmittedTypeArgumentList(typeParameterCount));
            else
                return CachedIdentifierName(typeName);
        }

        // A one dimensional array with eleven omitted type arguments is written as Dictionary<,,,,,,,,,,>.
        // The number of commas in the brackets is one less than the number of type parameters.
        public string GetOmittedTypeArgumentList(ImmutableArray<ITypeParameterSymbol> typeParameters)
        {
            return GetOmittedTypeArgumentList(typeParameters.Length);
        }

        /// <summary>
        /// Commas equal the count minus one, floored at zero: 3 gives ",,", while 1 and 0 both give
        /// an empty string.
        /// </summary>
        public string GetOmittedTypeArgumentList(int typeParameterCount)
        {
            return String.Concat(System.Linq.Enumerable.Repeat(',', Math.Max(typeParameterCount - 1, 0)));
        }

        /// <summary>
        /// Walks from the innermost category outward, wrapping each name around the child name
        /// passed down. For category B under A under an unnamed root, the call for B recurses with
        /// "B", the call for A recurses with "A", and the root level returns the alias or "global"
        /// plus "::A". Qualifying then adds "B", so the result has the form global::A.B. With no
        /// named category and no member name it returns null.
        /// </summary>
        private string GetQualifiedName(ICategorizableSymbol symbol, Category category, string memberName)
        {
            var metadataName = category?.MetadataName;

            if (!string.IsNullOrEmpty(metadataName))
            {
                var parentName = GetQualifiedName(symbol, category.ParentCategory, CachedIdentifierName(metadataName));
                if (memberName != null)
                    return SyntaxFactoryUtils.QualifiedName(parentName, memberName);
                else
                    return parentName;
            }
            else if (memberName != null)
            {
                // An assembly-backed symbol supplies its metadata reference and alias directly.
                // Anything else asks the shared alias provider, which may leave both null.
                Microsoft.CodeAnalysis.PortableExecutableReference reference;
                string alias;

                if (TryGetAssembly(symbol, out var assembly))
                {
                    reference = assembly.MetadataReference;
                    alias = assembly.Alias;
                }
                else
                {
                    aliasProvider.TryGetAlias(symbol, out reference, out alias);
                }

                if (reference != null)
                {
                    this.referencedMetadata.Add(reference);
                }

                // A null alias falls back to "global", so root-level names stay fully qualified
                // even without an extern alias.
                return (alias ?? globalAlias) + "::" + memberName;
            }

            return null;
        }

        /// <summary>
        /// Computes the category-qualified name once per symbol, asks the parent document for a
        /// shorter alias for it, and caches both. Later calls return the alias when one was
        /// assigned, else the full name. Without a document only the full name is kept.
        /// </summary>
        public string GetQualifiedName(ICategorizableSymbol symbol)
        {
            if (!qualifiedNames.TryGetValue(symbol, out var tuple))
            {
                var qualifiedName = GetQualifiedName(symbol, symbol.MetadataCategory, null);
                if (Document == null)
                {
                    tuple = (null, qualifiedName);
                }
                else if (qualifiedName != null)
                {
                    tuple = (alias: Parent.GetAliasFor(qualifiedName), qualifiedName);
                }
                else
                {
                    tuple = (null, null);
                }

                qualifiedNames.Add(symbol, tuple);
            }

            return tuple.Alias ?? tuple.QualifiedName;
        }

        /// <summary>
        /// Static types call operations by their metadata name. Instance types use the instance
        /// form from GetInstanceMethodName.
        /// </summary>
        internal string GetMethodName(IConcreteTypeSymbol type, IOperationDefinitionSymbol operation)
        {
            if (type.IsStatic)
                return operation.MetadataName;
            else
                return GetInstanceMethodName(operation);
        }

        /// <summary>
        /// A static operation called on an instance is renamed to __Name__, so that it does not
        /// clash with the static method of the same name. Non-static operations keep their name.
        /// </summary>
        internal string GetInstanceMethodName(IOperationDefinitionSymbol operation)
        {
            var name = operation.MetadataName;
            if (operation.IsStatic)
                name = "__" + operation.MetadataName + "__"; // Method is part of static type but we want to use it as instance method
            return name;
        }

        [Obsolete("Use non-allocating AppendMemberAccess")]
        internal string GetMemberAccess(IOperationDefinitionSymbol op, WitnessParameter witness, string instanceExpression)
        {
            using var builder = IndentingStringBuilderPool.Rent();
            AppendMemberAccess(builder.Value, op, witness, instanceExpression);
            return builder.Value.ToString();
        }

        /// <summary>
        /// Adaptive leaves reached through a witness are called on the witness, for example
        /// AdM.Add. Otherwise static operations are called on their containing type expression and
        /// instance operations on the given instance expression.
        /// </summary>
        internal void AppendMemberAccess(IndentingStringBuilder builder, IOperationDefinitionSymbol op, WitnessParameter witness, string instanceExpression)
        {
            var methodName = op.MetadataName;

            // Use the provided witness parameter if available, do it also for static usage of adaptive methods
            if (witness != null && op.IsAdaptiveLeave)
            {
                // Eg. obj.AdC.Add() instead of IObjWitness<IAdC>.Add()
                builder.AppendContent($"{witness.Name}.{methodName}");
                return;
            }

            var target = op.IsStatic ? GetContainingTypeExpression(op) : instanceExpression;

            builder.AppendContent($"{target}.{methodName}");
            // Explicit type arguments are written when present. Node parameters add one more
            // argument: the document's adaptive target type when all node parameters are closed,
            // otherwise the witness name. The open case therefore expects a witness to be
            // supplied.
            if (op.TypeArguments.Any() || op.NodeParameters.Any())
            {
                builder.AppendContent("<", false);

                var separatorTracker = builder.BeginSeparatorTracking(", ");
                foreach (var typeArg in op.TypeArguments)
                {
                    separatorTracker.AppendSeparator();
                    builder.AppendContent(GetTypeExpression(typeArg), false);
                }

                if (op.NodeParameters.Any())
                {
                    separatorTracker.AppendSeparator();
                    if (op.AllNodeParamsAreClosed())
                    {
                        builder.AppendContent(GetTypeExpression(Document.AdaptivePairs.TargetType), false);
                    }
                    else
                    {
                        // Pass the interface type as type argument for the type parameter
                        builder.AppendContent(witness.Name, false);
                    }
                }

                builder.AppendContent(">", false);
            }
        }

        /// <summary>
        /// Produces the expression for a type's default value. The returned ValueExpr carries true
        /// for literal and default forms and false for calls, member accesses and out-variables.
        /// </summary>
        internal ValueExpr GetDefaultExpression(ITypeSymbol t, WitnessParameter witness, IndentingStringBuilder builder, bool omitType = false)
        {
            object DefaultClrValue(ITypeSymbol type)
            {
                switch (type.Kind)
                {
                    case ElementKind.BooleanType:
                        return false;
                    case ElementKind.UInt8Type:
                        return (byte)0;
                    case ElementKind.Int8Type:
                        return (sbyte)0;
                    case ElementKind.Int16Type:
                        return (short)0;
                    case ElementKind.UInt16Type:
                        return (ushort)0;
                    case ElementKind.Int32Type:
                        return (int)0;
                    case ElementKind.UInt32Type:
                        return (uint)0;
                    case ElementKind.Int64Type:
                        return (long)0;
                    case ElementKind.UInt64Type:
                        return (ulong)0;
                    case ElementKind.Float32Type:
                        return 0.0f;
                    case ElementKind.Float64Type:
                        return (double)0.0;
                    case ElementKind.CharType:
                        return (Char)0;
                    case ElementKind.StringType:
                        return "";
                    default:
                        throw new NotSupportedException();
                }
            }

            // Primitives get a typed zero literal, for example 0.0f for Float32 or an empty string
            // literal for String. Unused types become default(object), because their type
            // expression degrades to object.
            if (t.IsPrimitive())
            {
                return new ValueExpr(GetLiteralExpression(t, DefaultClrValue(t)), true);
            }
            else if (t.IsUnused)
            {
                return new ValueExpr(SyntaxFactoryUtils.DefaultExpression(GetTypeExpression(t)), true);
            }

            // get the default constructor of the node
            var op = Resolver.GetCreateDefault(t);
            // Looks for the type's CreateDefault operation. Without a usable one, the whole method
            // falls back to the plain default expression at the end.
            if (op != null && !op.IsUnused)
            {
                // return immediatly when we cannot use static naming 
                if (witness == null && (op.IsAdaptiveLeave || !op.AllNodeParamsAreClosed()))
                    return GetInstanceDefaultExpression(t);

                // if the op is static and 'possible' we go there
                if (op.IsClosed())
                {
                    // A closed operation still needs every node parameter to be resolvable by the
                    // document's adaptive resolver. Otherwise the generic argument for the call
                    // could not be written.
                    var adaptiveRes = Document.AdaptiveResolver;
                    if (op.NodeParameters.Any(n => !adaptiveRes.CanResolve(n)))
                        return GetInstanceDefaultExpression(t);
                }

                // Dummy operations fall through to the plain default.
                if (op.IsNotDummy())
                {
                    if (op.MemberType == MemberType.Constructor)
                    {
                        // use new Instance()
                        return new ValueExpr(SyntaxFactoryUtils.ObjectCreationExpression(GetTypeExpression(op.ContainingType)), false);
                    }
                    // The member access is built with no instance expression, since a
                    // CreateDefault used here is reached statically or through the witness.
                    var methodName = GetMemberAccess(op, witness, null);
                    if (op.MemberType == MemberType.Method)
                    {
                        // A method returning through its return pin is simply invoked. Methods
                        // that deliver the value through an out pin need a separate statement
                        // instead.
                        if (op.Outputs[0].Modifier == ParameterModifier.@return)
                        {
                            return new ValueExpr(SyntaxFactoryUtils.InvocationExpression(methodName), false);
                        }
                        else
                        {
                            // use new out var()
                            if (builder != null)
                            {
                                // Emits M(out T __out_N); into the caller's builder ahead of the
                                // current expression and uses the out-variable as the value. If no
                                // builder was passed, the code drops through to the plain default
                                // expression.
                                string ide = $"__out_{outArgs++}";
                                builder.AppendLine($"{methodName}(out {GetTypeExpression(t)} {ide});");
                                return new ValueExpr(ide, false);
                            }
                        }
                    }
                    else
                    {
                        return new ValueExpr(methodName, false);
                    }
                }
            }

            return GetInstanceDefaultExpression(t);

            // With omitType the target-typed "default" literal is written. Otherwise it is
            // default(T) with the type spelled out.
            ValueExpr GetInstanceDefaultExpression(ITypeSymbol t)
            {
                // Best that we can do at this time
                if (omitType)
                    return new ValueExpr(SyntaxFactoryUtils.DefaultLiteralExpression(), true);

                var typeExpression = GetTypeExpression(t);
                return new ValueExpr(SyntaxFactoryUtils.DefaultExpression(typeExpression), true);
            }
        }

        /// <summary>
        /// Chooses the initializer for a pin or field value. A missing value uses
        /// GetDefaultExpression without a builder, so the out-variable form is never taken. A
        /// missing serialized value, or one that deserialization would reject for this type,
        /// becomes default(T). Primitives are deserialized now and written as literals. A
        /// System.Type value becomes typeof(...). Everything else is deserialized at runtime.
        /// </summary>
        internal ValueExpr GetInitializerForValueOrType(CompileTimeValue value, ITypeSymbol t, WitnessParameter witness, UniqueId id)
        {
            if (value == null)
                return GetDefaultExpression(t, witness, null);

            var serializedValue = value.SerializedValue;

            if (serializedValue == null)
                return new ValueExpr(SyntaxFactoryUtils.DefaultExpression(GetTypeExpression(t)), true); // default value

            else if (value.DeserializeWillFailAtRuntime(t, out var errorText))
                return new ValueExpr(SyntaxFactoryUtils.DefaultExpression(GetTypeExpression(t)), true); // default value

            else if (t.IsPrimitive())
                return new ValueExpr(GetLiteralExpression(t, value.GetClrValue(t, AppHost.Global, id)), true);

            else if (t.Equals(this.SymbolSourceProvider.PlatformTypes.SystemType))
            {
                // If the deserialized value is not a Type, no typeof is written, and the value
                // continues to the runtime deserialization call below.
                var type = value.GetClrValue(t, AppHost.Global, id) as Type;
                if (type != null)
                    return new ValueExpr(SyntaxFactoryUtils.TypeOfExpression(GetTypeExpression(type)), true);
            }

            // The serialized form is either an XElement, written as XML text, or a plain string.
            var serializedString = (serializedValue as System.Xml.Linq.XElement)?.ToString() ?? (string)serializedValue;
            var literal = serializedString;

            // With asset management on, path values are rewritten relative to the asset base path
            // and recorded in FoundAssets, so the emitted literal does not keep the absolute
            // location.
            if (Root.AssetManagement != null && t.Equals(this.SymbolSourceProvider.PlatformTypes.Path))
            {
                var fileNameOrFolderName = CompilationHelper.Deserialize<VL.Lib.IO.Path>(serializedString, false, id.DocumentId, id.ElementId);
                literal = (string)fileNameOrFolderName.MakeRelative(new VL.Lib.IO.Path(Root.AssetManagement.BasePath));
                // MakeRelative may end a folder with a backslash. It is removed when the original
                // text did not end with one, so the literal keeps the original form.
                if (!serializedString.EndsWith("\\") && literal.EndsWith("\\"))
                {
                    literal = literal.Substring(0, literal.Length - 1);
                }
                Root.AssetManagement.FoundAssets.Add(fileNameOrFolderName);
            }

            var deserialize = nameof(CompilationHelper.Deserialize);

            // Emits CompilationHelper.Deserialize<T>(literal, isXml, documentId, elementId). The
            // boolean tells the runtime whether the literal is XML, and the ids give it the
            // element's identity.
            return new ValueExpr(
                SyntaxFactoryUtils.InvocationExpression(
                    SyntaxFactoryUtils.MemberAccessExpression(
                        GetTypeExpression(typeof(CompilationHelper)),
                        SyntaxFactoryUtils.GenericName(deserialize, GetTypeExpression(t))
                    ),
                    SyntaxFactoryUtils.LiteralExpression(literal),
                    SyntaxFactoryUtils.LiteralExpression(serializedValue is System.Xml.Linq.XElement),
                    SyntaxFactoryUtils.LiteralExpression(id.DocumentId),
                    SyntaxFactoryUtils.LiteralExpression(id.ElementId)
                ), 
                false);
        }

        /// <summary>
        /// Builds a per-element key of the form __v_&lt;elementId&gt;. Symbols without an element
        /// id get null.
        /// </summary>
        internal string GetKeyForInputValue(INamedSymbol symbol)
        {
            var elementId = symbol.UniqueId.ElementId;
            if (elementId == null)
                return null;

            return "__v_" + elementId;
        }

        /// <summary>
        /// Returns the source expression adapted to the sink type, checking the cases in order. A
        /// concrete source into a type parameter is cast to that parameter. Monadic sinks wrap a
        /// matching value. Interface or object sources into an optional sink are wrapped with new.
        /// Interface sinks get a cast. Finally the Roslyn conversion decides between a cast,
        /// System.Convert or no change.
        /// </summary>
        internal string Convert(ITypeSymbol sourceVLType, ITypeSymbol sinkVLType, string sourceExpr, IDataHubSymbol sink = null, PatchState state = null, bool isTypeDefault = false)
        {
            if (!(sourceVLType is ITypeParameterSymbol) && sinkVLType is ITypeParameterSymbol sinkTypeParameter)
            {
                return SyntaxFactoryUtils.CastExpression(CachedIdentifierName(sinkTypeParameter.MetadataName), sourceExpr);
            }

            if (sinkVLType is IConcreteTypeSymbol sinkConcreteVLType && 
                sourceVLType is IConcreteTypeSymbol sourceConcreteType)
            {
                // Only a source whose type equals the sink's first type argument is wrapped. Any
                // other accepted source continues to the later checks.
                if (sinkConcreteVLType.IsMonadicValueAndAccepts(sourceConcreteType))
                {
                    if (sourceVLType.Equals(sinkConcreteVLType.Arguments[0]))
                    {
                        return ToMonadicValue(sourceVLType, sinkConcreteVLType, sourceExpr, sink, state, isTypeDefault);
                    }
                }
            }

            if (sourceVLType.IsInterface() ||
                sourceVLType.IsObject())
            {
                if (sinkVLType.IsOptional())
                {
                    return SyntaxFactoryUtils.ObjectCreationExpression(
                        GetTypeExpression(sinkVLType),
                        SyntaxFactoryUtils.Argument(sourceExpr));
                }
            }

            if (sinkVLType.IsInterface())
            {
                return SyntaxFactoryUtils.CastExpression(
                    GetTypeExpression(sinkVLType),
                    sourceExpr);
            }

            // Both VL types are mapped to Roslyn types so that the current compilation can
            // classify the conversion.
            var sourceType = Platform.GetRoslynType(sourceVLType);
            var sinkType = Platform.GetRoslynType(sinkVLType);
            var conversion = Platform.CurrentRoslynCompilation.ClassifyConversion(sourceType, sinkType);
            // Explicit conversions must be written as a cast, and implicit numeric, user-defined
            // and boxing conversions are cast as well. For example, int to float is classified as
            // implicit numeric and becomes a cast to float. Identity and implicit reference
            // conversions are left unchanged.
            if (conversion.IsExplicit || (conversion.IsImplicit && (conversion.IsNumeric || conversion.IsUserDefined || conversion.IsBoxing)))
            {
                sourceExpr = SyntaxFactoryUtils.CastExpression(GetTypeExpression(sinkVLType), sourceExpr);
            }
            else if (!conversion.Exists && sourceType.IsNumericType() && sinkType.IsNumericType())
            {
                // There are some implicit conversion between numeric types in VL (i.e. Int8 to Int32), but not in C#, use Convert
                sourceExpr = SyntaxFactoryUtils.InvocationExpression(
                    GetMemberAccessExpression(GetTypeExpression(typeof(System.Convert)), CachedIdentifierName(sinkType.GetSystemConvertMethod())),
                    SyntaxFactoryUtils.Argument(sourceExpr));
            }

            return sourceExpr;
        }

        /// <summary>
        /// Writes the value into a state slot created for the sink, using
        /// CompilationHelper.SetAndReturn, and returns the slot. This needs a non-null PatchState
        /// and the sink whose slot is used.
        /// </summary>
        private string ToMonadicValue(ITypeSymbol sourceVLType, IConcreteTypeSymbol sinkVLType, string sourceExpr, IDataHubSymbol sink, PatchState state, bool isTypeDefault)
        {
            var s = state.GetOrCreateSlotForMonadicInput(sink);
            var slotGet = state.ReadSlot(s);

            // Copy the value over to the internal value type so that we're not references to user owned variables
            return SyntaxFactoryUtils.InvocationExpression(
                GetMemberAccessExpression(GetTypeExpression(typeof(CompilationHelper)), nameof(CompilationHelper.SetAndReturn)),
                SyntaxFactoryUtils.Argument(slotGet),
                SyntaxFactoryUtils.Argument(sourceExpr));
        }

        /// <summary>
        /// Emits CompilationHelper.CreateMonadicValue&lt;TMonadic, TValue&gt;(nodeContext). The
        /// second type argument is the value type the monadic type wraps.
        /// </summary>
        internal string CreateMonadicValue(IConcreteTypeSymbol type, string nodeContext)
        {
            return SyntaxFactoryUtils.InvocationExpression(
                SyntaxFactoryUtils.MemberAccessExpression(
                    GetTypeExpression(typeof(CompilationHelper)),
                    SyntaxFactoryUtils.GenericName(nameof(CompilationHelper.CreateMonadicValue), GetTypeExpression(type), GetTypeExpression(type.GetMonadicValueType()))),
                SyntaxFactoryUtils.Argument(nodeContext));
        }

        /// <summary>
        /// Emits CompilationHelper.CopyAndReturn&lt;TMonadic, TValue&gt;(src, dst), with the same
        /// type arguments as CreateMonadicValue.
        /// </summary>
        internal string CopyMonadicValue(IConcreteTypeSymbol type, string src, string dst)
        {
            return SyntaxFactoryUtils.InvocationExpression(
                SyntaxFactoryUtils.MemberAccessExpression(
                    GetTypeExpression(typeof(CompilationHelper)),
                    SyntaxFactoryUtils.GenericName(nameof(CompilationHelper.CopyAndReturn), GetTypeExpression(type), GetTypeExpression(type.GetMonadicValueType()))),
                SyntaxFactoryUtils.Argument(src),
                SyntaxFactoryUtils.Argument(dst));
        }

        /// <summary>
        /// For a non-default id the output has the form context.CreateSubContext("docId",
        /// "elementId"), optionally followed by .WithPrivateData("data"). A default id returns the
        /// given context unchanged.
        /// </summary>
        public string GetContextFor(string context, UniqueId id, string privateData = null)
        {
            if (!id.IsDefault)
            {
                var nodeContext = SyntaxFactoryUtils.InvocationExpression(
                        SyntaxFactoryUtils.MemberAccessExpression(context, nameof(NodeContext.CreateSubContext)),
                        SyntaxFactoryUtils.Argument(SyntaxFactoryUtils.LiteralExpression(id.DocumentId)),
                        SyntaxFactoryUtils.Argument(SyntaxFactoryUtils.LiteralExpression(id.ElementId))
                    );

                if (privateData != null) // C# does not permit null literals
                    nodeContext = SyntaxFactoryUtils.InvocationExpression(
                        SyntaxFactoryUtils.MemberAccessExpression(nodeContext, nameof(NodeContext.WithPrivateData)),
                        SyntaxFactoryUtils.Argument(SyntaxFactoryUtils.LiteralExpression(privateData))
                    );

                return nodeContext;
            }
            else
            {
                return context;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Only the first return-modified output counts. With none, both the type and the
        /// expression are null, which callers treat as void.
        /// </summary>
        public (ITypeSymbol type, string expression) GetReturnType(IOperationDefinitionSymbol operation)
        {
            var firstReturn = operation.Outputs.FirstOrDefault(p => p.Modifier == ParameterModifier.@return);
            var returnType = firstReturn?.Type;
            var retExpr = returnType != null ? GetTypeExpression(returnType) : null;
            return (returnType, retExpr);
        }

        /// <summary>
        /// Operation type parameters keep their order. The adaptive parameter AdM is appended last
        /// only when the operation has node parameters.
        /// </summary>
        public IEnumerable<string> GetTypeParameters(IOperationDefinitionSymbol operation)
        {
            var operationTypeParameters = operation.TypeParameters.Select(p => p.MetadataName);
            if (operation.NodeParameters.Any())
                operationTypeParameters = operationTypeParameters.Append("AdM"); // Generic type parameter for the adaptive implementation
            return operationTypeParameters;
        }

        /// <summary>
        /// Lazily yields one parameter string per pin chosen by
        /// PatchAndDataflowHelpers.GetParameterPins, in that order.
        /// </summary>
        public IEnumerable<string> GetParameters(IOperationDefinitionSymbol op, bool attachAttributes = true)
        {
            foreach (var pin in PatchAndDataflowHelpers.GetParameterPins(op))
            {
                yield return GetParameter(pin, attachAttributes);
            }
        }

        public string GetParameter(IPinDefinitionSymbol pin, bool attachAttributes = true)
        {
            using var attributes = Pooled.GetList<string>();
            if (attachAttributes)
            {
                // Inputs with a default value get a SerializedDefaultValueAttribute holding the
                // serialized text and whether that text is XML.
                if (pin.IsInput && pin.DefaultValue != null)
                {
                    var value = pin.DefaultValue.SerializedValue;

                    var attribute =
                        SyntaxFactoryUtils.Attribute(
                            GetTypeExpression(typeof(SerializedDefaultValueAttribute)),
                            new[]
                            {
                                SyntaxFactoryUtils.AttributeArgument(
                                    SyntaxFactoryUtils.LiteralExpression(value?.ToString() ?? null)),
                                SyntaxFactoryUtils.AttributeArgument(
                                    SyntaxFactoryUtils.LiteralExpression(value is System.Xml.Linq.XElement)
                                )
                            },
                            null
                        );
                    attributes.Add(attribute);
                }

                // Then the PinAttribute, which is empty text when the pin needs none and so is
                // still added, followed by the symbol's custom attributes.
                var pinAttribute = GetPinAttribute(pin);
                if (pinAttribute != null)
                {
                    attributes.Add(pinAttribute);
                }
                attributes.Value.AddRange(GetCustomAttributes(pin));
            }
            // The pin's modifier becomes the parameter's ref kind. The pooled attribute list is
            // released after the text is built.
            return SyntaxFactoryUtils.Parameter(pin.MetadataName, GetTypeExpression(pin.Type), Helpers.GetRefKind(pin.Modifier), null, attributes.Value);
        }

        [Obsolete("Use non-allocating AppendPinAttribute")]
        public string GetPinAttribute(IPinDefinitionSymbol pin)
        {
            using var builder = IndentingStringBuilderPool.Rent();
            AppendPinAttribute(builder.Value, pin);
            return builder.Value.ToString();
        }

        /// <summary>
        /// Writes a PinAttribute only when the pin differs from the plain case: a display name
        /// different from the metadata name, non-observable visibility, state, a pin group, or
        /// non-exposed exposition. Otherwise nothing is written and the builder comes back
        /// unchanged.
        /// </summary>
        public IndentingStringBuilder AppendPinAttribute(IndentingStringBuilder builder, IPinDefinitionSymbol pin)
        {
            if (pin.MetadataName != pin.Name || pin.Visibility != PinVisibility.Observable || pin.IsState || pin.PinGroupKind != VL.Model.PinGroupKind.None || pin.Exposition != PinExpositionMode.Expose)
            {
                builder.AppendContent($"[", false);

                // Return pins are attributed from above the method, so the attribute is given the
                // "return:" target.
                if (pin.Modifier == ParameterModifier.@return)
                    builder.AppendContent("return: ", false);

                builder.AppendContent($"{GetTypeExpression(typeof(PinAttribute))}(", false);

                var separatorTracker = builder.BeginSeparatorTracking(", ");

                if (pin.MetadataName != pin.Name)
                {
                    separatorTracker.AppendSeparator();
                    builder.AppendContent("Name = ", false);
                    builder.AppendLiteral(pin.Name);
                }

                if (pin.Visibility != PinVisibility.Observable)
                {
                    separatorTracker.AppendSeparator();
                    builder.AppendContent("Visibility = ", false);
                    AppendEnumExpression(builder, pin.Visibility);
                }

                if (pin.IsState)
                {
                    separatorTracker.AppendSeparator();
                    builder.AppendContent("IsState = ", false);
                    builder.AppendLiteral(pin.IsState);
                }

                // A pin group always writes its kind together with the default count.
                if (pin.PinGroupKind != 0)
                {
                    separatorTracker.AppendSeparator();
                    builder.AppendContent("PinGroupKind = ", false);
                    AppendEnumExpression(builder, pin.PinGroupKind);

                    separatorTracker.AppendSeparator();
                    builder.AppendContent("PinGroupDefaultCount = ", false);
                    builder.AppendLiteral(pin.PinGroupDefaultCount);
                }

                if (pin.Exposition != PinExpositionMode.Expose)
                {
                    separatorTracker.AppendSeparator();
                    builder.AppendContent("Exposition = ", false);
                    AppendEnumExpression(builder, pin.Exposition);
                }

                // The edit mode is written only for pin groups, and only when it has a value.
                if (pin.PinGroupKind != PinGroupKind.None)
                {
                    if (pin.PinGroupEditMode.HasValue)
                    {
                        separatorTracker.AppendSeparator();
                        builder.AppendContent($"{nameof(PinAttribute.PinGroupEditMode)} = {GetTypeExpression(typeof(PinGroupEditModes))}.{pin.PinGroupEditMode.Value}");
                    }
                }

                builder.AppendContent(")]", false);

                // The return-targeted attribute stands on its own line above the method. Parameter
                // attributes stay inline with their parameter.
                if (pin.Modifier == ParameterModifier.@return)
                    builder.AppendLine("", false);
            }

            return builder;
        }

        /// <summary>
        /// Yields lazily. The pooled argument list is cleared for each attribute and reused, and it
        /// is released only when enumeration finishes or the enumerator is disposed.
        /// </summary>
        [Obsolete("Use non-allocating AppendCustomAttributes")]
        public IEnumerable<string> GetCustomAttributes(ISymbol symbol)
        {
            using var args = Pooled.GetList<string>();
            foreach (var attr in symbol.Attributes)
            {
                args.Value.Clear();
                foreach (var arg in attr.ConstructorArguments)
                {
                    args.Add(SyntaxFactoryUtils.AttributeArgument(GetExpression(arg)));
                }
                
                foreach (var (name, arg) in attr.NamedArguments)
                {
                    args.Add(SyntaxFactoryUtils.NamedAttributeArgument(name, GetExpression(arg)));
                }

                yield return SyntaxFactoryUtils.Attribute(GetTypeExpression(attr.AttributeClass), args.Value, null);
            }

            // Type arguments become typeof expressions, and arrays recurse into implicitly typed
            // array creation. Enum and all other kinds become literals through
            // GetLiteralExpression.
            string GetExpression(AttributeArgument arg)
            {
                switch (arg.Kind)
                {
                    case AttributeArgumentKind.Type:
                        return SyntaxFactoryUtils.TypeOfExpression(GetTypeExpression((IConcreteTypeSymbol)arg.Value));
                    case AttributeArgumentKind.Array:
                        return SyntaxFactoryUtils.ImplicitArrayCreationExpression(arg.Values.Select(GetExpression));
                    case AttributeArgumentKind.Enum:
                        return GetLiteralExpression(arg.Type, arg.Value);
                    default:
                        return GetLiteralExpression(arg.Type, arg.Value);
                }
            }
        }

        /// <summary>
        /// Streams each attribute of the symbol on its own line: constructor arguments first, then
        /// named arguments as name = value, all separated by the tracker.
        /// </summary>
        public IndentingStringBuilder AppendCustomAttributes(IndentingStringBuilder builder, ISymbol symbol)
        {
            foreach (var attr in symbol.Attributes)
            {
                builder.AppendContent($"[{GetTypeExpression(attr.AttributeClass)}(");

                var separatorTracker = builder.BeginSeparatorTracking(", ");
                foreach (var arg in attr.ConstructorArguments)
                {
                    separatorTracker.AppendSeparator();
                    AppendExpression(builder, arg);
                }

                foreach (var (name, arg) in attr.NamedArguments)
                {
                    separatorTracker.AppendSeparator();
                    builder.AppendContent($"{name} = ");
                    
                    AppendExpression(builder, arg);
                }

                builder.AppendLine(")]", false);
            }

            return builder;

            // Mirrors GetExpression in the obsolete version, but writes directly into the builder.
            IndentingStringBuilder AppendExpression(IndentingStringBuilder s, AttributeArgument arg)
            {
                switch (arg.Kind)
                {
                    case AttributeArgumentKind.Type:
                        return s.AppendContent($"typeof({GetTypeExpression((IConcreteTypeSymbol)arg.Value)})");
                    case AttributeArgumentKind.Array:
                        // Arrays are written as new [] { a, b } using a fresh separator tracker,
                        // so nested arrays recurse with their own commas.
                        s.AppendContent("new [] {", false);
                        var separatorTracker = s.BeginSeparatorTracking(", ");
                        foreach (var item in arg.Values)
                        {
                            separatorTracker.AppendSeparator();
                            AppendExpression(s, item);
                        }
                        s.AppendContent("}", false);
                        return s;
                    case AttributeArgumentKind.Enum:
                        return AppendLiteralExpression(s, arg.Type, arg.Value);
                    default:
                        return AppendLiteralExpression(s, arg.Type, arg.Value);
                }
            }
        }

        /// <summary>
        /// Writes ShowCategoryAttribute with the flag as a literal on its own line.
        /// </summary>
        public IndentingStringBuilder AppendShowCategoryAttribute(IndentingStringBuilder builder, bool showCategory)
        {
            builder.AppendContent($"[{GetTypeExpression(typeof(ShowCategoryAttribute))}(");

            builder.AppendLiteral(showCategory);

            return builder.AppendLine(")]", false);
        }

        /// <summary>
        /// Writes the name, category and smell attributes in that order. Each one is skipped unless
        /// forced or the symbol differs from the default.
        /// </summary>
        public IndentingStringBuilder AppendNamingAttributes(IndentingStringBuilder builder, ICategorizableSymbol symbol, bool force = false)
        {
            AppendNameAttribute(builder, symbol, force);
            AppendCategoryAttribute(builder, symbol, force);
            AppendSmellAttribute(builder, symbol, force);
            return builder;
        }

        public IndentingStringBuilder AppendNameAttribute(IndentingStringBuilder builder, ICategorizableSymbol symbol, bool force)
        {
            var name = symbol.Name.FullName;
            // The attribute is needed only when the full display name differs from the metadata
            // name.
            if (force || name != symbol.MetadataName)
            {
                builder.AppendContent($"[{GetTypeExpression(typeof(NameAttribute))}(");

                builder.AppendLiteral(name);

                builder.AppendLine(")]", false);
            }
            return builder;
        }

        public IndentingStringBuilder AppendCategoryAttribute(IndentingStringBuilder builder, ICategorizableSymbol symbol, bool force)
        {
            var category = symbol.ParentCategory.Category;
            // The category is written when it is not the same instance as the nearest
            // categorizable ancestor's default node category. The cast to object compares
            // references, and a missing ancestor never matches.
            if (force || (object)category != symbol.GetAncestor<ICategorizableSymbol>()?.DefaultCategoryForNodes.Category)
            {
                builder.AppendContent($"[{GetTypeExpression(typeof(CategoryAttribute))}(");

                builder.AppendLiteral(category.FullName);

                builder.AppendLine(")]", false);
            }
            return builder;
        }

        public IndentingStringBuilder AppendSmellAttribute(IndentingStringBuilder builder, ICategorizableSymbol symbol, bool force)
        {
            var smell = symbol.Smell;
            if (force || smell != SymbolSmell.None)
            {
                builder.AppendContent($"[{GetTypeExpression(typeof(SmellAttribute))}(");

                // Smells are written as flags, so combined smells come out as E.A | E.B.
                AppendEnumExpression(builder, smell, true);

                builder.AppendLine(")]", false);
            }

            return builder;
        }

        /// <summary>
        /// Produces "where W : struct, ..." with one adaptive interface per node parameter. C#
        /// requires struct to come first, which is why it is added before the interfaces.
        /// </summary>
        public string GetAdaptiveInterfaceConstraint(string witnessName, ImmutableArray<INodeDefinitionSymbol> nodeParameters)
        {
            using var constraints = Pooled.GetList<string>();
            constraints.Add("struct");
            foreach (var n in nodeParameters)
            {
                constraints.Add(GetAdaptiveInterfaceExpression(n));
            }
            return $"where {witnessName} : {SyntaxFactoryUtils.ArgumentList(constraints.Value)}";
        }

        /// <summary>
        /// The streaming form writes the same clause directly into the builder.
        /// </summary>
        public IndentingStringBuilder AppendAdaptiveInterfaceConstraint(IndentingStringBuilder builder, string witnessName, ImmutableArray<INodeDefinitionSymbol> nodeParameters)
        {
            builder.AppendContent($"where {witnessName} : struct, ");

            using var interfaceList = builder.BeginEnumeration(", ");
            foreach (var n in nodeParameters)
            {
                interfaceList.Append(GetAdaptiveInterfaceExpression(n));
            }

            return builder;
        }

        #endregion

        #region Types

        /// <summary>
        /// Type parameters used for the <paramref name="type"/> declaration.
        /// </summary>
        public IEnumerable<string> GetTypeParameters(IConcreteTypeSymbol type, bool includeNodeParameters = true)
        {
            // Type parameter names in declaration order. When requested and the type has node
            // parameters, the extra parameter AdC is yielded last.
            foreach (var p in type.Parameters)
            {
                yield return p.MetadataName;
            }

            // Hotswap support - types get a parameter bound to an adaptive interface.
            if (includeNodeParameters && type.NodeParameters.Any())
            {
                yield return "AdC";
            }
        }

        public IEnumerable<string> GetBaseTypes(IConcreteTypeSymbol type, string abstractBaseType = null, bool emitWithIndirection = false, bool emitWithTypeTracking = false)
        {
            // An explicit abstract base replaces everything, so no interfaces are yielded in that
            // case. Static types yield nothing.
            if (abstractBaseType != null)
            {
                yield return abstractBaseType;
            }
            else if (!type.IsStatic)
            {
                // The base is the instance type wrapped in SwappableVLObject, TrackedVLObject or
                // PatchedObject. Indirection wins when both flags are set. Interfaces follow the
                // base, as C# requires for a class base list.
                var instanceType = type.GetInstanceType();

                // Use the hotswap aware type instead of the regular PatchedObject
                var baseType = emitWithIndirection
                    ? ((IConcreteTypeSymbol)this.SymbolSourceProvider.GetTypeSymbol(typeof(SwappableVLObject<>))).CreateInstance(instanceType)
                    : emitWithTypeTracking
                        ? ((IConcreteTypeSymbol)this.SymbolSourceProvider.GetTypeSymbol(typeof(TrackedVLObject<>))).CreateInstance(instanceType)
                        : ((IConcreteTypeSymbol)this.SymbolSourceProvider.GetTypeSymbol(typeof(PatchedObject<>))).CreateInstance(instanceType);
                yield return GetTypeExpression((IConcreteTypeSymbol)baseType);
                foreach (var i in this.GetInterfaces(type))
                {
                    yield return GetTypeExpression(i);
                }
            }
        }

        /// <summary>
        /// Unused interfaces are skipped. IVLObject is skipped for classes but kept on interfaces.
        /// A Disposable seen in the list marks that it is already present.
        /// </summary>
        public IEnumerable<IConcreteTypeSymbol> GetInterfaces(IConcreteTypeSymbol type)
        {
            bool hasDispose = false;
            foreach (var i in type.Interfaces)
            {
                if (type.IsInterface || !i.Equals(Document.PlatformTypes.IVLObject))
                {
                    if (!i.IsUnused)
                    {
                        if (!hasDispose && i.Equals(Document.PlatformTypes.Disposable))
                            hasDispose = true;
                        yield return i;
                    }
                }
            }
            // Interfaces themselves never get it added.
            if (!hasDispose && type.IsPatched && !type.IsInterface)
            {
                yield return Document.PlatformTypes.Disposable; // Our patches do dispose resources so we generally implement IDisposable on all types.
            }
        }

        #endregion

        #region Constraints
        
        /// <summary>
        /// The adaptive AdC clause comes before the per-parameter clauses, and only for types with
        /// node parameters.
        /// </summary>
        public IEnumerable<string> GetTypeConstraints(IConcreteTypeSymbol type)
        {
            if (type.NodeParameters.Any())
            {
                yield return GetAdaptiveInterfaceConstraint("AdC", type.NodeParameters);
            }

            foreach (var t in GetTypeConstraints(type.Parameters))
            {
                yield return t;
            }
        }

        /// <summary>
        /// One pooled list is cleared and reused for each parameter. Parameters with no constraints
        /// yield no clause.
        /// </summary>
        public IEnumerable<string> GetTypeConstraints(IEnumerable<ITypeParameterSymbol> typeParameters)
        {
            using var constraints = Pooled.GetList<string>();

            foreach (var p in typeParameters)
            {
                constraints.Value.Clear();

                // At most one primary constraint is written, in the order unmanaged, struct,
                // class. C# allows only one of them, and it has to come first.
                if (p.MustBeUnmanaged)
                {
                    constraints.Add("unmanaged");
                }
                else if (p.MustBeValueType)
                {
                    constraints.Add("struct");
                }
                else if (p.MustBeReferenceType)
                {
                    constraints.Add("class");
                }

                // https://docs.microsoft.com/en-us/dotnet/csharp/programming-guide/generics/constraints-on-type-parameters
                foreach (var t in p.TypeConstraints)
                {
                    if (t.SourceType == p) // The constraint must be defined on the type parameter
                    {
                        constraints.Add(GetTypeExpression(t.SinkType));
                    }
                }

                // new() goes last, after the type constraints, matching C#'s required order.
                if (p.MustHaveDefaultConstructor)
                {
                    constraints.Add("new()");
                }

                if (constraints.Value.Count > 0)
                {
                    yield return $"where {p.MetadataName} : {SyntaxFactoryUtils.ArgumentList(constraints.Value)}";
                }
            }
        }
        
        #endregion

        #region Method declaration

        /// <summary>
        /// Writes the attributes and then the signature. Parameters come in this order: self,
        /// tracer, inputs, out outputs. Return outputs contribute only their attribute. Overrides
        /// get no constraint clauses, because C# does not let an override restate constraints.
        /// </summary>
        public void AppendMethodDeclaration(IndentingStringBuilder builder, IOperationDefinitionSymbol operation, string methodName, DeclarationModifiers modifiers = default, string tracerParameterName = null, string selfParameterName = null, string selfType = null, bool attachAttributes = true, bool attachAggressiveInliningAttribute = false)
        {
            // XML doc comments are emitted only for export builds with GenerateXmlComments set.
            if (Parent.IsExport)
            {
                if (Options.GenerateXmlComments)
                {
                    AppendXmlComment(builder, operation);
                }
            }

            SyntaxFactoryUtils.AppendAnnotation(builder, operation);

            var retExpr = GetReturnType(operation).expression;
            var operationTypeParameters = GetTypeParameters(operation);

            using var parameters = Pooled.GetList<string>();
            if (selfParameterName != null)
            {
                parameters.Add(SyntaxFactoryUtils.Parameter(selfParameterName, selfType));
            }
            if (tracerParameterName != null)
            {
                parameters.Add(SyntaxFactoryUtils.Parameter(tracerParameterName, GetTypeExpression(typeof(PatchTracer))));
            }

            // Add input pins
            foreach (var p in operation.GetInputs())
            {
                var parameterExpression = GetParameter(p, attachAttributes);
                parameters.Add(parameterExpression);
            }

            // Add output pins
            foreach (var outputPin in operation.Outputs)
            {
                if (outputPin.Modifier == ParameterModifier.@return)
                {
                    if (attachAttributes)
                    {
                        // pin attributes
                        this.AppendPinAttribute(builder, outputPin);
                    }
                }
                else if (outputPin.Modifier == ParameterModifier.@out)
                {
                    var parameterExpression = GetParameter(outputPin, attachAttributes);
                    parameters.Add(parameterExpression);
                }
            }

            using var constraints = Pooled.GetList<string>();
            if (!modifiers.IsOverride)
            {
                constraints.Value.AddRange(GetTypeConstraints(operation.TypeParameters));

                if (operation.NodeParameters.Any())
                {
                    constraints.Add(GetAdaptiveInterfaceConstraint("AdM", operation.NodeParameters));
                }
            }

            // Most attributes depend on attachAttributes. The AggressiveInlining attribute below
            // is controlled separately.
            if (attachAttributes)
            {
                // Roslyn fails to convert plain old functions left on their own, so we have to manually attach the templating attribute
                if (modifiers.IsStatic)
                {
                    if (operation.IsCreateNew())
                    {
                        builder.AppendLine($"[{GetTypeExpression(typeof(CreateNewAttribute))}]");
                    }
                    else if (operation.IsCreateDefault())
                    {
                        builder.AppendLine($"[{GetTypeExpression(typeof(CreateDefaultAttribute))}]");
                    }
                }

                // patch the method per hand
                if (operation.IsPatched && operation.MetadataName == methodName) // Update methods are not tracked
                {
                    AppendElementAttribute(builder, operation);
                    AppendShowCategoryAttribute(builder, operation.ShowCategory);
                }

                AppendNamingAttributes(builder, operation, false);
                AppendCustomAttributes(builder, operation);
            }

            if (attachAggressiveInliningAttribute)
            {
                builder.AppendContent($"[{GetTypeExpression(typeof(System.Runtime.CompilerServices.MethodImplAttribute))}(");
                AppendEnumExpression(builder, System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining);
                builder.AppendLine(")]", false);
            }

            // Methods with a tracer parameter are written with NotApplicable accessibility. All
            // others are public.
            SyntaxFactoryUtils.AppendMethodDeclaration(
                builder,
                methodName,
                parameters.Value,
                operationTypeParameters,
                retExpr,
                tracerParameterName == null ? Microsoft.CodeAnalysis.Accessibility.Public : Microsoft.CodeAnalysis.Accessibility.NotApplicable,
                modifiers,
                null,
                constraints.Value,
                null
                );
        }

        #endregion

        #region Witness and adaptive lookup class

        ///<summary>
        ///Generates the witness struct.
        ///</summary>
        internal void AppendWitnessDeclaration(IndentingStringBuilder builder, AdaptivePairs adaptivePairs)
        {
            // Writes the witness struct named after the adaptive target type. It implements one
            // adaptive interface per entry, and the body holds one generated method per entry.
            SyntaxFactoryUtils.AppendStructDeclaration(
              builder,
              adaptivePairs.TargetType.MetadataName,
              null,
              Microsoft.CodeAnalysis.Accessibility.Public,
              default,
              adaptivePairs.Entries.Select(e => GetAdaptiveInterfaceExpression(e.Key)),
              null,
              null
            );

            // The code block scope closes the braces after the methods are written.
            using (builder.BeginCodeBlock())
            {
                foreach (var m in adaptivePairs.Entries)
                {
                    AppendAdaptiveMethod(builder, m.Key, m.Value, false);
                }
            }
        }

        /// <summary>
        /// The lookup class is static. Its methods are generated with isForLookupClass, so they
        /// keep the implementation's type parameters and open node parameters.
        /// </summary>
        internal void AppendAdaptiveNodeLookupClass(IndentingStringBuilder builder, AdaptiveNodeLookup adaptiveNodeLookup)
        {
            SyntaxFactoryUtils.AppendClassDeclaration(
                builder,
                adaptiveNodeLookup.TargetType.MetadataName,
                null,
                Microsoft.CodeAnalysis.Accessibility.Public,
                DeclarationModifiers.Static,
                null,
                null,
                null
            );

            using (builder.BeginCodeBlock())
            {
                foreach (var m in adaptiveNodeLookup.Pairs)
                {
                    AppendAdaptiveMethod(builder, m.Key, m.Value, true);
                }
            }
        }

        /// <summary>
        /// Returns the text NodeContext.CurrentRoot, qualified like any other CLR type.
        /// </summary>
        internal string GetRootNodeContext()
        {
            return GetMemberAccessExpression(
                GetTypeExpression(typeof(NodeContext)),
                nameof(NodeContext.CurrentRoot));
        }

        /// <summary>
        /// A parameter matches only if both its name is "Node Context" and its type is the platform
        /// NodeContext. The parameter's escaped metadata name is returned.
        /// </summary>
        public bool TryGetNodeContextParameter(IOperationDefinitionSymbol operation, out string parameter)
        {
            var firstNodeContext = operation.Inputs
                .FirstOrDefault(p => p.Name == "Node Context" &&
                                     SymbolSourceProvider.PlatformTypes.NodeContext.Equals(p.Type));
            if (firstNodeContext != null)
            {
                parameter = CachedIdentifierName(firstNodeContext.MetadataName);
                return true;
            }
            parameter = null;
            return false;
        }

        public IndentingStringBuilder AppendNodeContext(IndentingStringBuilder builder, IOperationDefinitionSymbol operation, string selfLocal = null)
        {
            // Does the operation already provide a node context?
            if (TryGetNodeContextParameter(operation, out var parameter))
                return builder.AppendContent(parameter, false);

            // Instance operations call __GetContext__(), through the given local when one is
            // passed. Static ones fall back to NodeContext.CurrentRoot.
            if (!operation.IsStatic)
            {
                if (selfLocal != null)
                    builder.AppendContent($"{selfLocal}.");
                builder.AppendContent("__GetContext__", false);

                return builder.AppendContent("()", false);
            }
            else
            {
                return builder.AppendContent($"{GetTypeExpression(typeof(NodeContext))}.{nameof(NodeContext.CurrentRoot)}");
            }
        }

        /// <summary>
        /// The body is compiled into a separate pooled builder first, because the compiler learns
        /// which locals it needs only while generating. The declaration, those locals and then the
        /// body are written afterwards.
        /// </summary>
        void AppendAdaptiveMethod(IndentingStringBuilder builder, INodeDefinitionSymbol adaptiveInstance, INodeDefinitionSymbol adaptiveImplementation, bool isForLookupClass)
        {
            var method = CreateOperation(adaptiveInstance, adaptiveImplementation, isForLookupClass);
            var retExpr = GetReturnType(method).expression;

            // Inputs are handed to the compiler as shared expressions, so the compiled body reads
            // the method parameters directly instead of new locals.
            using var argumentNames = Pooled.GetDictionary<INamedSymbol, string>();
            foreach (var p in method.GetInputs())
            {
                argumentNames.Add(p, CachedIdentifierName(p.MetadataName));
            }

            using var outputNames = Pooled.GetDictionary<IPinDefinitionSymbol, string>();
            foreach (var p in method.GetOutputs())
            {
                outputNames.Add(p, p.MetadataName);
            }

            using var b = IndentingStringBuilderPool.Rent();
            // The compiler gets no patch state and no child contexts. It gets a witness named AdM
            // only when the synthesized operation kept node parameters.
            var compiler = new PatchCompiler(
                this,
                b.Value, 
                state: null, 
                sharedExpressions: argumentNames.Value, 
                witness: method.NodeParameters.Any() 
                    ? new WitnessParameter("AdM") 
                    : null, 
                createChildContexts: false, 
                path: default);

            // Push down all operations
            compiler.GeneratePatchStatements(method.Body, annotate: false);

            // Assign to output
            foreach (var (pin, identifier) in outputNames.Value)
            {
                // Each output parameter is assigned whatever expression the compiler produced for
                // that pin.
                var pinSymbol = (IPinSymbol)pin;
                var externalPinVariableExpr = compiler.GetExpression(pinSymbol);
                SyntaxFactoryUtils.AppendAssignmentStatement(b.Value, CachedIdentifierName(identifier), externalPinVariableExpr);
            }

            // Return
            if (retExpr != null)
            {
                // The return statement uses the shared expression recorded for the return pin if
                // there is one. Otherwise it uses the type's default, whose out-variable form can
                // add a statement to the body builder.
                var retPin = method.Outputs.FirstOrDefault(p => p.Modifier == ParameterModifier.@return);
                SyntaxFactoryUtils.AppendReturnStatement(b.Value, 
                    argumentNames.Value.ValueOrDefault(retPin) ?? GetDefaultExpression(retPin.Type, null, b.Value).Expression);
            }
            else
            {
                SyntaxFactoryUtils.AppendReturnStatement(b.Value, null);
            }

            // Written as a static method without attributes, because these methods are internal
            // plumbing.
            AppendMethodDeclaration(builder, method, method.MetadataName, DeclarationModifiers.Static, attachAttributes: false);
            using (builder.BeginCodeBlock())
            {
                // Locals are written before the body text, since the body refers to them.
                compiler.AppendNeededLocalVariables(builder, null);
                builder.AppendContent(b.Value, true);
            }
        }

        /// <summary>
        /// Builds an in-memory operation whose patch holds one pin definition per adaptive instance
        /// pin, plus one node calling the implementation with its pins wired to those definitions.
        /// The operation is static, patched and bound to a type, and lives in the root category.
        /// </summary>
        OperationDefinitionSymbol CreateOperation(INodeDefinitionSymbol adaptiveInstance, INodeDefinitionSymbol adaptiveImplementation, bool isForLookupClass)
        {
            var m = new OperationDefinitionSymbol(Document, adaptiveInstance.Name, CategoryAndSmell.Root)
            {
                IsPatched = true,
                IsBoundToType = true,
                IsStatic = true
            };
            // Only the lookup class brings back the implementation's type variables. It keeps node
            // parameters only when they are not all closed, so the method gets its own AdM
            // witness.
            if (isForLookupClass)
            {
                // Hotswap required that the generic type parameters are back
                m.TypeParameters = adaptiveImplementation.GetAllTypeVars().ToImmutableArray();

                // Use the witness if we have a closed operation - so the actual operation will make use of existing witnesses
                if (!adaptiveImplementation.AllNodeParamsAreClosed())
                {
                    m.NodeParameters = adaptiveImplementation.NodeParameters;
                }
            }
            var p = new PatchSymbol(ElementKind.IndependentPatchFlag, m, m.Name);
            m.Body = p;

            // Copies each instance pin's kind, name, type, modifier and metadata name, so the
            // method signature matches the adaptive interface.
            foreach (var pin in adaptiveInstance.GetPins())
            {
                var pinDef = new PinDefinitionSymbol(p, pin.Kind, pin.Name, pin.Type)
                {
                    Modifier = pin.Modifier,
                    MetadataName = pin.MetadataName
                };

                m.AddPin(pinDef);
                p.Symbols.Add(pinDef);
            }

            var impl = new NodeSymbol(p, adaptiveImplementation);
            foreach (var pin in adaptiveImplementation.GetPins())
            {
                var implPin = new PinSymbol(impl, pin);
                impl.Symbols.Add(implPin);

                var pinCollection = implPin.IsInput ? m.Inputs : m.Outputs;
                // An implementation pin is matched by name. Failing that, it is matched to the
                // only pin of the same direction when exactly one exists. A pin that still has no
                // match stays unconnected.
                var pinDefMatch = pinCollection.FirstOrDefault(p => p.Name == implPin.Name) 
                                  // The patched pin in the implementation might have a different name in case of UIs "Do"
                                  ?? (pinCollection.Length == 1 ? pinCollection[0] : null);

                // Links run from the method's input to the implementation input, and from the
                // implementation output to the method's output.
                if (pinDefMatch is PinDefinitionSymbol pinDef)
                {
                    if (implPin.IsInput)
                        MutableSymbolHelpers.Connect(p, pinDef, implPin);
                    else
                        MutableSymbolHelpers.Connect(p, implPin, pinDef);
                }
            }

            // The implementation node is added only after its pins are wired.
            p.Symbols.Add(impl);

            return m;
        }

        #endregion

        #region Helper methods

        /// <summary>
        /// Only types carrying tagged info produce summary, remarks and tags. Other types add
        /// nothing.
        /// </summary>
        public IndentingStringBuilder AppendXmlComment(IndentingStringBuilder sb, IConcreteTypeSymbol type)
        {
            // Patched types carry their summary, remarks and tags (ITaggedInfo).
            if (type is ITaggedInfo info)
            {
                AppendSummaryAndRemarks(sb, info);
                AppendTags(sb, info);
            }
            return sb;
        }

        /// <summary>
        /// After the summary, remarks and tags, pins with a non-empty summary become &lt;param&gt;
        /// entries under their metadata name. The return pin's summary is held back and written
        /// last as &lt;returns&gt;.
        /// </summary>
        public IndentingStringBuilder AppendXmlComment(IndentingStringBuilder sb, IOperationDefinitionSymbol operation)
        {
            // Write meta data
            if (operation is ITaggedInfo info)
            {
                AppendSummaryAndRemarks(sb, info);
                AppendTags(sb, info);
            }

            IPinDefinitionSymbol returnValue = null;
            foreach (var p in operation.GetPins())
            {
                var description = (p as IInfo)?.Summary;
                if (description != null && description != "")
                {
                    if (p.Modifier == ParameterModifier.@return)
                    {
                        returnValue = p;
                    }
                    else
                    {
                        AppendParam(sb, p.MetadataName, description);
                    }
                }
            }

            if (returnValue != null)
            {
                Append(sb, "returns", (returnValue as IInfo)?.Summary);
            }

            return sb; 
        }

        /// <summary>
        /// Empty or null summary and remarks are skipped, so no empty tags are written.
        /// </summary>
        private static void AppendSummaryAndRemarks(IndentingStringBuilder sb, IInfo info)
        {
            if (!string.IsNullOrEmpty(info.Summary))
            {
                Append(sb, "summary", info.Summary);
            }
            if (!string.IsNullOrEmpty(info.Remarks))
            {
                Append(sb, "remarks", info.Remarks);
            }
        }

        /// <summary>
        /// Tags are joined with a comma, with no space, into a single &lt;tags&gt; element.
        /// </summary>
        private static void AppendTags(IndentingStringBuilder sb, ITaggedInfo info)
        {
            if (info.Tags.Any())
            {
                Append(sb, "tags", string.Join(",", info.Tags));
            }
        }

        /// <summary>
        /// Single-line text is written inline, for example /// &lt;summary&gt;Adds&lt;/summary&gt;.
        /// Text containing '\n' is written with the opening tag, one line per text line, and the
        /// closing tag, each line with its own /// prefix.
        /// </summary>
        private static void Append(IndentingStringBuilder sb, string tag, string text)
        {
            if (text.Contains(newLine))
            {
                sb.AppendLine($"/// <{tag}>");
                foreach (var line in text.Split(newLine))
                {
                    sb.AppendLine($"/// {EscapeXml(line)}");
                }
                sb.AppendLine($"/// </{tag}>");
            }
            else
            {
                sb.AppendLine($"/// <{tag}>{EscapeXml(text)}</{tag}>");
            }
        }

        /// <summary>
        /// Same layout as Append, but with a &lt;param name="..."&gt; element for the given
        /// parameter name.
        /// </summary>
        private static void AppendParam(IndentingStringBuilder sb, string name, string text)
        {
            if (text.Contains(newLine))
            {
                sb.AppendLine($"/// <param name=\"{name}\">");
                foreach (var line in text.Split(newLine))
                {
                    sb.AppendLine($"/// {EscapeXml(line)}");
                }
                sb.AppendLine("/// </param>", false);
            }
            else
            {
                sb.AppendLine($"/// <param name=\"{name}\">{EscapeXml(text)}</param>");
            }
        }

        /// <summary>
        /// Drops trailing whitespace, including '\r' left after splitting CRLF text. Then
        /// SecurityElement.Escape replaces the XML special characters with entities.
        /// </summary>
        static string EscapeXml(string line) => System.Security.SecurityElement.Escape(line.TrimEnd());

        /// <summary>
        /// Finds the assembly behind a symbol: either its source is an assembly directly, or it
        /// comes from compiled symbols wrapping one. Any other source yields false and null.
        /// </summary>
        internal static bool TryGetAssembly(ISymbol symbol, out AssemblySymbolSource assembly)
        {
            switch (symbol.SymbolSource)
            {
                case AssemblySymbolSource a:
                    assembly = a;
                    return true;
                case CompiledSymbols c:
                    assembly = c.AssemblySymbolSource;
                    return true;
            }

            assembly = null;
            return false;
        }
        #endregion
    }
}
