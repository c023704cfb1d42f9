/*
 * Builds C# source as plain text for code generation, with no syntax trees involved.
 * String-returning helpers join expressions, names, argument lists, parameters, attributes and
 * literals. Extension methods on IndentingStringBuilder write statements, declaration headers and
 * literals into one shared builder. Begin* methods write a header line and return the Block or
 * EnumerationBlock from BeginBlock or BeginEnumeration. Callers wrap that block in a using, as
 * AppendConstructorDeclaration does, so nested writes land between the delimiters. ToSourceText
 * then encodes everything the builder has collected as UTF-8 and wraps it in a Roslyn SourceText.
 */
using System.Buffers;
using System.Text;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using Microsoft.CodeAnalysis.Editing;
using Microsoft.CodeAnalysis.Text;
using VL.Lang.Symbols;
using VL.Core.Utils;

namespace VL.Lang.Platforms.Roslyn
{
    internal static class SyntaxFactoryUtils
    {
        public static string SafeIdentifier(string identifier)
        {
            if (SyntaxFacts.GetKeywordKind(identifier) == default)
                return identifier;

            return "@" + identifier;
        }

        /// <summary>
        /// Plain concatenation with no escaping, so memberName must already be a valid identifier.
        /// For example, ("a", "B") gives "a.B".
        /// </summary>
        public static string MemberAccessExpression(string expression, string memberName)
        {
            return expression + "." + memberName;
        }

        public static string AssignmentExpression(string left, string right)
        {
            return left + " = " + right;
        }

        /// <summary>
        /// Uses the platform line ending from Environment.NewLine, whereas BeginCodeBlock writes
        /// "\r\n" for its braces. Generated text can therefore mix line endings on non-Windows
        /// hosts.
        /// </summary>
        public static string SemicolonWithLineFeed = ";" + System.Environment.NewLine;

        /// <summary>
        /// String form of AppendAssignmentStatement. It carries its own semicolon and line ending
        /// because no builder is there to end the line.
        /// </summary>
        public static string AssignmentStatement(string left, string right)
        {
            return left + " = " + right + SemicolonWithLineFeed;
        }

        public static void AppendAssignmentStatement(this IndentingStringBuilder builder, string left, string right)
        {
            builder.AppendLine($"{left} = {right};");
        }

        public static void AppendExpressionStatement(this IndentingStringBuilder builder, string expression)
        {
            builder.AppendLine($"{expression};");
        }

        /// <summary>
        /// Only null selects the bare "return;". An empty string is still treated as an expression
        /// and produces "return ;".
        /// </summary>
        public static void AppendReturnStatement(this IndentingStringBuilder builder, string? expression = null)
        {
            if (expression != null)
            {
                builder.AppendLine($"return {expression};");
                return;
            }

            builder.AppendLine("return;");
        }

        /// <summary>
        /// The condition goes inside the parentheses as given, with nothing added. The returned
        /// block puts the braces on the lines after "if (...)".
        /// </summary>
        public static IndentingStringBuilder.Block BeginIfStatement(this IndentingStringBuilder builder, string condition)
        {
            builder.AppendLine($"if ({condition})");
            return BeginCodeBlock(builder);
        }

        public static IndentingStringBuilder.Block BeginElseStatement(this IndentingStringBuilder builder)
        {
            builder.AppendLine("else");
            return BeginCodeBlock(builder);
        }

        /// <summary>
        /// Writes the signature piece by piece and then ends the line before the braces. For
        /// example, ("int", "F", ["int a", "int b"]) gives "int F(int a, int b)". A null or empty
        /// parameter list gives "F()". Unlike AppendMethodDeclaration, the name is not passed
        /// through SafeIdentifier.
        /// </summary>
        public static IndentingStringBuilder.Block BeginLocalFunction(this IndentingStringBuilder builder, string returnType, string name, IEnumerable<string>? parameters = null)
        {
            builder.AppendContent(returnType);
            builder.AppendContent(" ");
            builder.AppendContent(name);
            builder.AppendContent("(");
            if (!IsNullOrEmpty(parameters))
            {
                builder.AppendJoin(", ", parameters);
            }
            builder.AppendLine(")");

            return BeginCodeBlock(builder);
        }

        public static IndentingStringBuilder.Block BeginTryStatement(this IndentingStringBuilder builder)
        {
            builder.AppendLine("try");
            return BeginCodeBlock(builder);
        }

        public static IndentingStringBuilder.Block BeginFinallyStatement(this IndentingStringBuilder builder)
        {
            builder.AppendLine("finally");
            return BeginCodeBlock(builder);
        }

        /// <summary>
        /// Writes the callee and then opens an enumeration that uses "(" and ")" as delimiters and
        /// ", " as the separator. Arguments written inside the returned block form the argument
        /// list.
        /// </summary>
        public static IndentingStringBuilder.EnumerationBlock BeginInvocationExpression(this IndentingStringBuilder builder, string expression)
        {
            builder.AppendContent(expression);
            return builder.BeginEnumeration(", ", "(", ")");
        }

        /// <summary>
        /// Same enumeration as BeginInvocationExpression but with no callee in front. It suits
        /// callers that have already written the target expression.
        /// </summary>
        public static IndentingStringBuilder.EnumerationBlock BeginArguments(this IndentingStringBuilder builder)
        {
            return builder.BeginEnumeration(", ", "(", ")");
        }

        /// <summary>
        /// A null initializer drops the " = ..." part, so ("int", "x") gives "int x;" followed by
        /// the line ending. An empty string, by contrast, gives "int x = ;".
        /// </summary>
        public static string LocalDeclarationStatement(string type, string name, string? initializer = null)
        {
            if (initializer != null)
            {
                return type + " " + name + " = " + initializer + SemicolonWithLineFeed;
            }

            return type + " " + name + SemicolonWithLineFeed;
        }

        /// <summary>
        /// The overload without a type writes an implicitly typed "var" declaration. The
        /// initializer is required, because "var" cannot stand without one.
        /// </summary>
        public static void AppendLocalDeclarationStatement(this IndentingStringBuilder builder, string name, string initializer)
        {
            builder.AppendLine($"var {name} = {initializer};");
        }

        public static void AppendLocalDeclarationStatement(this IndentingStringBuilder builder, string type, string name, string initializer)
        {
            builder.AppendLine($"{type} {name} = {initializer};");
        }

        /// <summary>
        /// Named with a "2" because its (type, name) signature would otherwise collide with the
        /// (name, initializer) overload above. It writes a declaration with no initializer.
        /// </summary>
        public static void AppendLocalDeclarationStatement2(this IndentingStringBuilder builder, string type, string name)
        {
            builder.AppendLine($"{type} {name};");
        }

        /// <summary>
        /// The string form of the "var" declaration, ending in the platform line ending.
        /// </summary>
        public static string LocalDeclarationStatement(string name, string initializer)
        {
            return $"var {name} = {initializer}{SemicolonWithLineFeed}";
        }

        /// <summary>
        /// GetRefKindToken returns null for kinds without a keyword, and concatenating null in C#
        /// adds nothing. So (RefKind.None, "x") gives "x" and (RefKind.Out, "x") gives "out x".
        /// </summary>
        public static string Argument(RefKind refKind, string expression)
        {
            return GetRefKindToken(refKind) + expression;
        }

        public static string ArgumentList(IEnumerable<string> arguments)
        {
            return string.Join(", ", arguments);
        }

        /// <summary>
        /// Each token includes its trailing space so callers can prepend it directly. Every other
        /// RefKind value, RefKind.None included, yields null rather than an empty string.
        /// </summary>
        public static string? GetRefKindToken(RefKind refKind)
        {
            switch (refKind)
            {
                case RefKind.Ref:
                    return "ref ";
                case RefKind.Out:
                    return "out ";
                case RefKind.In:
                    return "in ";
            }

            return null;
        }

        /// <summary>
        /// The cast is needed because a string[] binds best to this params overload itself. Without
        /// the cast the call would recurse instead of reaching the list overload.
        /// </summary>
        public static string InvocationExpression(string expression, params string[] arguments)
        {
            return InvocationExpression(expression, (IReadOnlyList<string>)arguments);
        }

        /// <summary>
        /// For example, ("Foo", ["a", "b"]) gives "Foo(a, b)", and an empty list gives "Foo()".
        /// </summary>
        public static string InvocationExpression(string expression, IReadOnlyList<string> arguments)
        {
            return expression + "(" + ArgumentList(arguments) + ")";
        }

        /// <summary>
        /// The same params-to-list cast as InvocationExpression, for the same overload-binding
        /// reason.
        /// </summary>
        public static string ObjectCreationExpression(string type, params string[] arguments)
        {
            return ObjectCreationExpression(type, (IReadOnlyList<string>)arguments);
        }

        /// <summary>
        /// For example, ("List&lt;int&gt;", ["4"]) gives "new List&lt;int&gt;(4)". The type text is
        /// not escaped.
        /// </summary>
        public static string ObjectCreationExpression(string type, IReadOnlyList<string> arguments)
        {
            return $"new {type}({ArgumentList(arguments)})";
        }

        public static string ThisExpression()
        {
            return "this";
        }

        public static string TypeOfExpression(string type)
        {
            return "typeof(" + type + ")";
        }

        /// <summary>
        /// Returns the expression unchanged. The ref-kind overload above covers arguments that need
        /// a prefix.
        /// </summary>
        public static string Argument(string expr)
        {
            return expr;
        }

        /// <summary>
        /// The operand is not parenthesized. For example, ("int", "a + b") gives "(int)a + b",
        /// which casts only a, so callers pass ParenthesizedExpression output when the operand is
        /// compound.
        /// </summary>
        public static string CastExpression(string type, string expression)
        {
            return "(" + type + ")" + expression;
        }

        public static string ParenthesizedExpression(string expression)
        {
            return "(" + expression + ")";
        }

        /// <summary>
        /// With a single element the result is "(x)". C# reads that as a parenthesized expression,
        /// not a tuple, so tuples need at least two arguments.
        /// </summary>
        public static string TupleExpression(IReadOnlyList<string> args)
        {
            return "(" + ArgumentList(args) + ")";
        }

        /// <summary>
        /// The params overload, with the same cast as InvocationExpression to reach the list
        /// overload. For example, ("arr", "0") gives "arr[0]".
        /// </summary>
        public static string ElementAccessExpression(string expression, params string[] arguments)
        {
            return ElementAccessExpression(expression, (IReadOnlyList<string>)arguments);
        }

        public static string ElementAccessExpression(string expression, IReadOnlyList<string> arguments)
        {
            return expression + "[" + ArgumentList(arguments) + "]";
        }

        /// <summary>
        /// Joins the two parts with a dot and escapes neither part.
        /// </summary>
        public static string QualifiedName(string left, string right)
        {
            return left + "." + right;
        }

        public static string GenericName(string type, params string[] args)
        {
            return GenericName(type, (IReadOnlyList<string>)args);
        }

        /// <summary>
        /// ToPooledList copies the sequence into a list so the IReadOnlyList overload can read
        /// Count and index into it. The using declaration disposes that list only after the
        /// returned string has been built.
        /// </summary>
        public static string GenericName(string type, IEnumerable<string> args)
        {
            using var list = args.ToPooledList();
            return GenericName(type, (IReadOnlyList<string>)list.Value);
        }

        /// <summary>
        /// The single-argument branch skips string.Join, and both branches produce the same shape.
        /// Only the type name goes through SafeIdentifier, not the arguments. For example,
        /// ("Dictionary", ["string", "int"]) gives "Dictionary&lt;string, int&gt;", and an empty
        /// list gives "Dictionary&lt;&gt;".
        /// </summary>
        public static string GenericName(string type, IReadOnlyList<string> args)
        {
            if (args.Count == 1)
            {
                return SafeIdentifier(type) + "<" + args[0] + ">";
            }

            return SafeIdentifier(type) + "<" + string.Join(", ", args) + ">";
        }

        /// <summary>
        /// Maps the symbol-layer ParameterModifier to its keyword, with a trailing space. It is the
        /// only helper that produces "ref readonly ". Any unlisted value maps to an empty string,
        /// so the result can always be concatenated.
        /// </summary>
        public static string GetModifier(ParameterModifier p)
        {
            switch (p)
            {
                case ParameterModifier.@in:
                    return "in ";
                case ParameterModifier.@out:
                    return "out ";
                case ParameterModifier.@ref:
                    return "ref ";
                case ParameterModifier.refreadonly:
                    return "ref readonly ";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Parts are written in this order: attributes separated by spaces, ref keyword, type,
        /// name, default. For example, ("x", "int", RefKind.Ref, "0") gives "ref int x = 0". When
        /// type is null, StringBuilder.Append adds nothing for it, so the result starts with a
        /// space, as in " x". The name is written without SafeIdentifier.
        /// </summary>
        public static string Parameter(string name, string? type = null, RefKind refKind = RefKind.None, string? @default = null, IEnumerable<string>? attributes = null)
        {
            using var _ = StringBuilderPool.Rent();
            if (!IsNullOrEmpty(attributes))
            {
                _.Value.AppendJoin(" ", attributes);
                _.Value.Append(" ");
            }

            var refKindToken = GetRefKindToken(refKind);
            if (refKindToken != null)
            {
                _.Value.Append(refKindToken);
            }

            _.Value.Append(type);
            _.Value.Append(" ");
            _.Value.Append(name);

            if (@default != null)
            {
                _.Value.Append(" = ");
                _.Value.Append(@default);
            }

            // ToString produces the result before the using declaration disposes the rented
            // builder.
            return _.Value.ToString();
        }

        /// <summary>
        /// Casting to IEnumerable&lt;string&gt; selects the sequence overload, so this call does
        /// not bind back to itself.
        /// </summary>
        public static IndentingStringBuilder AppendInvocation(this IndentingStringBuilder builder, string expression, params string[] arguments)
            => AppendInvocation(builder, expression, (IEnumerable<string>)arguments);

        /// <summary>
        /// The arguments are copied into a pooled list before anything is written. No semicolon or
        /// line ending follows the closing parenthesis, and the builder is returned so calls can be
        /// chained.
        /// </summary>
        public static IndentingStringBuilder AppendInvocation(this IndentingStringBuilder builder, string expression, IEnumerable<string> arguments)
        {
            using var args = arguments.ToPooledList();

            builder.AppendContent(expression);
            builder.AppendContent("(");
            builder.AppendJoin(", ", args.Value);
            builder.AppendContent(")");

            return builder;
        }

        /// <summary>
        /// Each keyword is followed by a space so the next token can be written directly.
        /// NotApplicable and any other unlisted value write nothing.
        /// </summary>
        public static IndentingStringBuilder AppendAccessibility(this IndentingStringBuilder builder, Accessibility accessibility)
        {
            switch (accessibility)
            {
                case Accessibility.Private:
                    builder.AppendContent("private ");
                    break;
                // ProtectedAndInternal is written as "private protected" and ProtectedOrInternal
                // as "protected internal". NotApplicable emits nothing, so the default
                // NotApplicable leaves the member without an access keyword.
                case Accessibility.ProtectedAndInternal:
                    builder.AppendContent("private protected ");
                    break;
                case Accessibility.ProtectedOrInternal:
                    builder.AppendContent("protected internal ");
                    break;
                case Accessibility.Protected:
                    builder.AppendContent("protected ");
                    break;
                case Accessibility.Internal:
                    builder.AppendContent("internal ");
                    break;
                case Accessibility.Public:
                    builder.AppendContent("public ");
                    break;
            }

            return builder;
        }

        /// <summary>
        /// Writes the flags in a fixed order that does not depend on how they were set. For
        /// example, IsStatic and IsReadOnly together always give "static readonly ". Every set flag
        /// is written, with no check on whether the combination is legal.
        /// </summary>
        public static IndentingStringBuilder AppendModifiers(this IndentingStringBuilder builder, DeclarationModifiers modifiers)
        {
            if (modifiers.IsStatic)
            {
                builder.AppendContent("static ");
            }

            if (modifiers.IsVirtual)
            {
                builder.AppendContent("virtual ");
            }

            if (modifiers.IsOverride)
            {
                builder.AppendContent("override ");
            }

            if (modifiers.IsAbstract)
            {
                builder.AppendContent("abstract ");
            }

            if (modifiers.IsSealed)
            {
                builder.AppendContent("sealed ");
            }

            if (modifiers.IsNew)
            {
                builder.AppendContent("new ");
            }

            if (modifiers.IsAsync)
            {
                builder.AppendContent("async ");
            }

            if (modifiers.IsReadOnly)
            {
                builder.AppendContent("readonly ");
            }

            if (modifiers.IsRef)
            {
                builder.AppendContent("ref ");
            }

            if (modifiers.IsConst)
            {
                builder.AppendContent("const ");
            }

            if (modifiers.IsPartial)
            {
                builder.AppendContent("partial ");
            }

            return builder;
        }

        /// <summary>
        /// There are four shapes, depending on whether arguments and target are present. For
        /// example, ("Obsolete", ["\"x\""], "return") gives [return: Obsolete("x")]. A non-empty
        /// argument sequence can be enumerated twice: once by the emptiness check and once by
        /// string.Join.
        /// </summary>
        public static string Attribute(string name, IEnumerable<string>? arguments = null, string? target = null)
        {
            if (IsNullOrEmpty(arguments))
            {
                if (target == null)
                {
                    return $"[{name}]";
                }

                return $"[{target}: {name}]";
            }

            if (target == null)
            {
                return $"[{name}({string.Join(", ", arguments)})]";
            }

            return $"[{target}: {name}({string.Join(", ", arguments)})]";
        }

        public static string NamedAttributeArgument(string name, string value)
        {
            return name + " = " + value;
        }

        public static string AttributeArgument(string value)
        {
            return value;
        }

        /// <summary>
        /// Writes only the header line: attributes each on their own line, then accessibility,
        /// "interface", the escaped name, type parameters, base list and constraint clauses.
        /// AppendNewLine ends the header, and the caller opens the body with BeginCodeBlock. Unlike
        /// the class and struct forms, this one takes no modifiers.
        /// </summary>
        public static IndentingStringBuilder AppendInterfaceDeclaration(this IndentingStringBuilder builder, string name, IEnumerable<string>? typeParameters = null, Accessibility accessibility = Accessibility.NotApplicable, IEnumerable<string>? baseTypes = null, IEnumerable<string>? attributes = null, IEnumerable<string>? constraintClauses = null)
        {
            if (!IsNullOrEmpty(attributes))
            {
                builder.AppendLines(attributes);
            }

            AppendAccessibility(builder, accessibility);

            builder.AppendContent("interface ");
            builder.AppendContent(SafeIdentifier(name));

            if (!IsNullOrEmpty(typeParameters))
            {
                AppendTypeParameters(builder, typeParameters);
            }

            if (!IsNullOrEmpty(baseTypes))
            {
                builder.AppendContent(" : ");
                builder.AppendJoin(", ", baseTypes);
            }

            if (!IsNullOrEmpty(constraintClauses))
            {
                AppendConstraints(builder, constraintClauses);
            }

            return builder.AppendNewLine();
        }

        /// <summary>
        /// Follows the same order as AppendInterfaceDeclaration, with modifiers written after
        /// accessibility. For example, name "Foo", Public, IsSealed and baseTypes ["Bar"] give
        /// "public sealed class Foo : Bar", followed by a new line.
        /// </summary>
        public static IndentingStringBuilder AppendClassDeclaration(this IndentingStringBuilder builder, string name, IEnumerable<string>? typeParameters = null, Accessibility accessibility = Accessibility.NotApplicable, DeclarationModifiers modifiers = default, IEnumerable<string>? baseTypes = null, IEnumerable<string>? attributes = null, IEnumerable<string>? constraintClauses = null)
        {
            if (!IsNullOrEmpty(attributes))
            {
                builder.AppendLines(attributes);
            }

            AppendAccessibility(builder, accessibility);
            AppendModifiers(builder, modifiers);

            builder.AppendContent("class ");
            builder.AppendContent(SafeIdentifier(name));

            if (!IsNullOrEmpty(typeParameters))
            {
                AppendTypeParameters(builder, typeParameters);
            }

            if (!IsNullOrEmpty(baseTypes))
            {
                builder.AppendContent(" : ");
                builder.AppendJoin(", ", baseTypes);
            }

            if (!IsNullOrEmpty(constraintClauses))
            {
                AppendConstraints(builder, constraintClauses);
            }

            return builder.AppendNewLine();
        }

        /// <summary>
        /// Identical to AppendClassDeclaration apart from the "struct" keyword, so changes to the
        /// header layout need to be made in both.
        /// </summary>
        public static IndentingStringBuilder AppendStructDeclaration(this IndentingStringBuilder builder, string name, IEnumerable<string>? typeParameters = null, Accessibility accessibility = Accessibility.NotApplicable, DeclarationModifiers modifiers = default, IEnumerable<string>? baseTypes = null, IEnumerable<string>? attributes = null, IEnumerable<string>? constraintClauses = null)
        {
            if (!IsNullOrEmpty(attributes))
            {
                builder.AppendLines(attributes);
            }

            AppendAccessibility(builder, accessibility);
            AppendModifiers(builder, modifiers);

            builder.AppendContent("struct ");
            builder.AppendContent(SafeIdentifier(name));

            if (!IsNullOrEmpty(typeParameters))
            {
                AppendTypeParameters(builder, typeParameters);
            }

            if (!IsNullOrEmpty(baseTypes))
            {
                builder.AppendContent(" : ");
                builder.AppendJoin(", ", baseTypes);
            }

            if (!IsNullOrEmpty(constraintClauses))
            {
                AppendConstraints(builder, constraintClauses);
            }

            return builder.AppendNewLine();
        }

        /// <summary>
        /// The declaration line is complete with its semicolon through AppendLine, and
        /// AppendNewLine is then called after that finished line. Neither name nor type goes
        /// through SafeIdentifier.
        /// </summary>
        public static IndentingStringBuilder AppendFieldDeclaration(this IndentingStringBuilder builder, string name, string type, Accessibility accessibility = Accessibility.NotApplicable, DeclarationModifiers modifiers = default, string? initializer = null, IEnumerable<string>? attributes = null)
        {
            if (!IsNullOrEmpty(attributes))
            {
                builder.AppendLines(attributes);
            }

            AppendAccessibility(builder, accessibility);
            AppendModifiers(builder, modifiers);

            if (initializer != null)
            {
                builder.AppendLine($"{type} {name} = {initializer};");
            }
            else
            {
                builder.AppendLine($"{type} {name};");
            }

            return builder.AppendNewLine();
        }

        public static IndentingStringBuilder.Block BeginNamespaceDeclaration(this IndentingStringBuilder builder, string name)
        {
            // The namespace name is written as given; dotted names such as "A.B" pass through
            // unchanged.
            builder.AppendLine($"namespace {name}");
            return BeginCodeBlock(builder);
        }

        /// <summary>
        /// Only the type name is escaped. An initializer such as "base(x)" is written after " : "
        /// on the same line. AppendLine with an empty string ends the header line, so the braces
        /// from BeginCodeBlock start on the next line.
        /// </summary>
        public static IndentingStringBuilder.Block BeginConstructorDeclaration(this IndentingStringBuilder builder, string containingTypeName, IEnumerable<string>? parameters = null, Accessibility accessibility = Accessibility.NotApplicable, DeclarationModifiers modifiers = default, IEnumerable<string>? attributes = null, string? initializer = null)
        {
            if (!IsNullOrEmpty(attributes))
            {
                builder.AppendLines(attributes);
            }

            AppendAccessibility(builder, accessibility);
            AppendModifiers(builder, modifiers);

            builder.AppendContent(SafeIdentifier(containingTypeName));

            builder.AppendContent("(");
            if (!IsNullOrEmpty(parameters))
            {
                builder.AppendJoin(", ", parameters);
            }
            builder.AppendContent(")");

            if (initializer != null)
            {
                builder.AppendContent(" : ");
                builder.AppendContent(initializer);
            }

            builder.AppendLine(string.Empty);

            return BeginCodeBlock(builder);
        }

        /// <summary>
        /// The using body is empty, so the block is disposed at once and the constructor gets an
        /// empty body.
        /// </summary>
        public static IndentingStringBuilder AppendConstructorDeclaration(this IndentingStringBuilder builder, string containingTypeName, IEnumerable<string>? parameters = null, Accessibility accessibility = Accessibility.NotApplicable, DeclarationModifiers modifiers = default, IEnumerable<string>? attributes = null, string? initializer = null)
        {
            using (BeginConstructorDeclaration(builder, containingTypeName, parameters, accessibility, modifiers, attributes, initializer))
            {
            }

            return builder;
        }

        /// <summary>
        /// An optional header line is written first. The braces use a fixed "\r\n" rather than
        /// Environment.NewLine.
        /// </summary>
        public static IndentingStringBuilder.Block BeginCodeBlock(this IndentingStringBuilder builder, string? name = null)
        {
            if (name != null)
            {
                builder.AppendLine(name);
            }

            return builder.BeginBlock("{\r\n", "}\r\n");
        }

        public static void AppendSemicolonAndNewLine(this IndentingStringBuilder builder)
        {
            builder.AppendLine(";");
        }

        /// <summary>
        /// Nothing is injected when the symbol's UniqueId has no ElementId. The kind comes from the
        /// symbol's Element when there is one and from the symbol otherwise, and its enum value is
        /// passed as a ulong.
        /// </summary>
        public static IndentingStringBuilder AppendAnnotation(this IndentingStringBuilder builder, VL.Lang.Symbols.ISymbol symbol)
        {
            var id = symbol.UniqueId.ElementId;
            if (id != null)
            {
                var kind = symbol.Element?.Kind ?? symbol.Kind;
                builder.InjectAnnotation(id, (ulong)kind);
            }
            return builder;
        }

        /// <summary>
        /// Writes only the signature: no body, semicolon or line ending, and nothing is returned
        /// for chaining. The caller follows with BeginCodeBlock or AppendSemicolonAndNewLine. A
        /// null returnType writes "void", and only the method name is escaped. For example, ("Run",
        /// ["int x"], accessibility: Public) gives "public void Run(int x)".
        /// </summary>
        public static void AppendMethodDeclaration(this IndentingStringBuilder builder, string name, IEnumerable<string>? parameters = null, IEnumerable<string>? typeParameters = null, string? returnType = null, Accessibility accessibility = Accessibility.NotApplicable, DeclarationModifiers modifiers = default, IEnumerable<string>? attributes = null, IEnumerable<string>? constraintClauses = null, string? explicitInterface = null)
        {
            if (!IsNullOrEmpty(attributes))
            {
                builder.AppendLines(attributes);
            }

            AppendAccessibility(builder, accessibility);
            AppendModifiers(builder, modifiers);

            if (returnType == null)
            {
                builder.AppendContent("void");
            }
            else
            {
                builder.AppendContent(returnType);
            }

            builder.AppendContent(" ");

            // An explicit interface prefix such as "IFoo" gives "IFoo.Run". The prefix text itself
            // is not escaped.
            if (explicitInterface != null)
            {
                builder.AppendContent(explicitInterface);
                builder.AppendContent(".");
            }

            builder.AppendContent(SafeIdentifier(name));

            if (!IsNullOrEmpty(typeParameters))
            {
                AppendTypeParameters(builder, typeParameters);
            }

            builder.AppendContent("(");

            if (!IsNullOrEmpty(parameters))
            {
                builder.AppendJoin(", ", parameters);
            }

            builder.AppendContent(")");

            if (!IsNullOrEmpty(constraintClauses))
            {
                AppendConstraints(builder, constraintClauses);
            }
        }

        /// <summary>
        /// Writes the type and escaped name but no accessor list, leaving the line open. The caller
        /// appends accessors or an expression body next.
        /// </summary>
        public static IndentingStringBuilder AppendPropertyDeclaration(this IndentingStringBuilder builder, string name, string type, Accessibility accessibility = Accessibility.NotApplicable, DeclarationModifiers modifiers = default, IEnumerable<string>? attributes = null, string? explicitInterface = null)
        {
            if (!IsNullOrEmpty(attributes))
            {
                builder.AppendLines(attributes);
            }

            AppendAccessibility(builder, accessibility);
            AppendModifiers(builder, modifiers);

            builder.AppendContent(type);
            builder.AppendContent(" ");

            if (explicitInterface != null)
            {
                builder.AppendContent(explicitInterface);
                builder.AppendContent(".");
            }

            builder.AppendContent(SafeIdentifier(name));
            return builder;
        }

        /// <summary>
        /// Starts the clauses on a new line and raises the indent only while they are written. The
        /// clauses are separated by Environment.NewLine, and no line ending follows the last one,
        /// because the calling declaration supplies it.
        /// </summary>
        private static void AppendConstraints(this IndentingStringBuilder builder, IEnumerable<string> constraintClauses)
        {
            builder.AppendNewLine();
            builder.IncreaseIndent();
            builder.AppendJoin(Environment.NewLine, constraintClauses);
            builder.DecreaseIndent();
        }

        /// <summary>
        /// Called only when the list is non-empty, so "&lt;&gt;" is never written. The type
        /// parameter names are not escaped.
        /// </summary>
        private static void AppendTypeParameters(this IndentingStringBuilder builder, IEnumerable<string> typeParameters)
        {
            builder.AppendContent("<");
            builder.AppendJoin(", ", typeParameters);
            builder.AppendContent(">");
        }

        public static string NullLiteralExpression()
        {
            return "null";
        }

        /// <summary>
        /// Needs an explicit type, unlike DefaultLiteralExpression, whose bare "default" depends on
        /// the target type being inferable.
        /// </summary>
        public static string DefaultExpression(string type)
        {
            return "default(" + type + ")";
        }

        public static string DefaultLiteralExpression()
        {
            return "default";
        }

        /// <summary>
        /// Produces a verbatim string, where doubling the quote is the only escape needed.
        /// Backslashes and line breaks stay raw. For example, He said "hi" becomes @"He said
        /// ""hi""". A null value gives the null literal instead.
        /// </summary>
        public static string LiteralExpression(string? value)
        {
            if (value == null)
            {
                return NullLiteralExpression();
            }

            return @"@""" + value.Replace(@"""", @"""""") + @"""";
        }

        public static string LiteralExpression(int value)
        {
            return value.ToString();
        }

        /// <summary>
        /// Writes no "u" suffix, unlike AppendLiteral(uint), so the literal's type is inferred from
        /// its value and context.
        /// </summary>
        public static string LiteralExpression(uint value)
        {
            return value.ToString();
        }

        public static string LiteralExpression(bool value)
        {
            return value ? "true" : "false";
        }

        /// <summary>
        /// The element type is left for the compiler to infer from the values. For example, ["1",
        /// "2"] gives "new [] { 1, 2 }".
        /// </summary>
        public static string ImplicitArrayCreationExpression(IEnumerable<string> values)
        {
            return "new [] { " + ArgumentList(values) + " }";
        }

        /// <summary>
        /// Uses the same verbatim escaping as LiteralExpression. A null value writes the null
        /// literal even though the parameter is declared non-nullable.
        /// </summary>
        public static IndentingStringBuilder AppendLiteral(this IndentingStringBuilder builder, string value)
        {
            if (value == null)
                return builder.AppendContent("null");
            return builder.AppendContent($"@\"{value.Replace(@"""", @"""""")}\"");
        }

        public static IndentingStringBuilder AppendLiteral(this IndentingStringBuilder builder, char value)
        {
            // The quote and the backslash are escaped, and control characters and line
            // separators are written as \u escapes. Any other char is written raw between the quotes.
            if (value == '\'')
            {
                // The C# literal here spells the four characters ', \, ', and ', which together
                // form a quote char literal.
                return builder.AppendContent("'\\\''");
            }

            if (value == '\\')
            {
                return builder.AppendContent("'\\\\'");
            }

            if (char.IsControl(value) || value == '\u2028' || value == '\u2029')
            {
                return builder.AppendContent("'\\u" + ((int)value).ToString("X4") + "'");
            }

            return builder.AppendContent($"'{value}'");
        }

        /// <summary>
        /// Infinity and NaN have no numeric literal form, so they are written as float members.
        /// Other values use the round-trip "R" format under the invariant culture, so the decimal
        /// separator is always '.'. For example, 0.1f gives "0.1f" and 1e20f gives "1E+20f", both
        /// valid C# literals.
        /// </summary>
        public static IndentingStringBuilder AppendLiteral(this IndentingStringBuilder b, float v)
        {
            if (float.IsPositiveInfinity(v))
                b.AppendContent("float.PositiveInfinity");
            else if (float.IsNegativeInfinity(v))
                b.AppendContent("float.NegativeInfinity");
            else if (float.IsNaN(v))
                b.AppendContent("float.NaN");
            else
                b.AppendContent(FormattableString.Invariant($"{v:R}f"));

            return b;
        }

        /// <summary>
        /// Follows the same scheme as the float overload but with double members and the "d"
        /// suffix. For example, 0.5 gives "0.5d".
        /// </summary>
        public static IndentingStringBuilder AppendLiteral(this IndentingStringBuilder b, double v)
        {
            if (double.IsPositiveInfinity(v))
                b.AppendContent("double.PositiveInfinity");
            else if (double.IsNegativeInfinity(v))
                b.AppendContent("double.NegativeInfinity");
            else if (double.IsNaN(v))
                b.AppendContent("double.NaN");
            else
                b.AppendContent(FormattableString.Invariant($"{v:R}d"));

            return b;
        }

        public static IndentingStringBuilder AppendLiteral(this IndentingStringBuilder builder, int value)
        {
            return builder.AppendContent($"{value}");
        }

        /// <summary>
        /// The suffixes pin the literal's type: "u" here, "L" for long and "ul" for ulong. For
        /// example, 5u gives "5u". The int overload has no suffix.
        /// </summary>
        public static IndentingStringBuilder AppendLiteral(this IndentingStringBuilder builder, uint value)
        {
            return builder.AppendContent($"{value}u");
        }

        public static IndentingStringBuilder AppendLiteral(this IndentingStringBuilder builder, long value)
        {
            return builder.AppendContent($"{value}L");
        }

        public static IndentingStringBuilder AppendLiteral(this IndentingStringBuilder builder, ulong value)
        {
            return builder.AppendContent($"{value}ul");
        }

        public static IndentingStringBuilder AppendLiteral(this IndentingStringBuilder builder, bool value)
        {
            if (value)
                return builder.AppendContent("true");
            else
                return builder.AppendContent("false");
        }

        /// <summary>
        /// Treats null and an empty sequence alike. Every optional collection parameter in this
        /// class is guarded by this check, so both inputs skip the matching part of the output.
        /// </summary>
        private static bool IsNullOrEmpty<T>(IEnumerable<T>? items)
        {
            return items == null || items.None();
        }

        /// <summary>
        /// Encodes the builder's underlying StringBuilder, so everything appended so far is
        /// included.
        /// </summary>
        public static SourceText ToSourceText(this IndentingStringBuilder builder)
        {
            return ToSourceText(builder.Builder);
        }

        public static SourceText ToSourceText(this StringBuilder builder)
        {
            // UTF-8 needs at most three bytes per UTF-16 char, and GetMaxByteCount also leaves
            // room for the three-byte preamble. The MemoryStream over a rented array cannot grow,
            // so the rented size must cover all output. ArrayPool may hand back a larger array
            // than requested.
            var buffer = ArrayPool<byte>.Shared.Rent(System.Text.Encoding.UTF8.GetMaxByteCount(builder.Length));

            try
            {
                using (var memoryStream = new MemoryStream(buffer))
                {
                    var encoding = System.Text.Encoding.UTF8;
                    // leaveOpen keeps the memory stream usable after the writer is disposed,
                    // because Position is read afterwards. Disposing the writer flushes it, so
                    // Position counts every written byte. (1024 is the writer's default size; net48 takes no -1 for it.)
                    using (var streamWriter = new StreamWriter(memoryStream, encoding, bufferSize: 1024, leaveOpen: true))
                    {
                        streamWriter.Write(builder);
                    }

                    // Passing Position as the length limits the text to the bytes actually
                    // written, since the rented array can be longer. Those bytes include any
                    // preamble the writer emitted. SourceText.From also receives a SHA-1 checksum
                    // algorithm, the option not to reject binary-looking content, and permission
                    // to be embedded.
                    return SourceText.From(buffer, (int)memoryStream.Position, encoding, SourceHashAlgorithm.Sha1, throwIfBinaryDetected: false, canBeEmbedded: true);
                }
            }
            finally
            {
                // The finally block returns the rented array to the shared pool whether encoding
                // succeeds or throws.
                ArrayPool<byte>.Shared.Return(buffer);
            }
        }
    }
}
