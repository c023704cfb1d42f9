/*
 * Turns a GLSL syntax tree into shader source text by visiting each node and writing its text to
 * an ISourceEmitterOutput, which also keeps the indentation level. Visit(ShaderDefinition) is the
 * entry point: it writes the version line, the global declarations, a fixed header from resources
 * and then each function. Statements start their own line by passing the indent flag on their
 * first write and finish it with WriteLine. Expressions write inline, so nested visits build a
 * statement piece by piece. PlatformTypes is used only to tell float and vector constants apart
 * when literals are formatted.
 */
using CSharpSourceEmitter;
using System.Collections.Generic;
using System.Linq;
using VL.Lang.Platforms.GLSL.Ast;

namespace VL.Lang.Platforms.GLSL
{
    class SourceEmitter : Ast.Visitor
    {
        private readonly ISourceEmitterOutput FSourceEmitterOutput;
        private readonly PlatformTypes FPlatformTypes;

        public SourceEmitter(ISourceEmitterOutput sourceEmitterOutput, PlatformTypes platformTypes)
        {
            FSourceEmitterOutput = sourceEmitterOutput;
            FPlatformTypes = platformTypes;
        }

        /// <summary>
        /// Statement visitors pass true for fIndent only on the first write of a line; inline text
        /// passes false.
        /// </summary>
        void WriteLine(string text = "", bool fIndent = false)
        {
            FSourceEmitterOutput.WriteLine(text, fIndent);
        }

        void Write(string text = "", bool fIndent = false)
        {
            FSourceEmitterOutput.Write(text, fIndent);
        }

        /// <summary>
        /// Writes any value through ToString; a null value throws NullReferenceException.
        /// </summary>
        void Write(object value, bool fIndent = false)
        {
            FSourceEmitterOutput.Write(value.ToString(), fIndent);
        }

        void WriteSpace(bool fIndent = false)
        {
            Write(" ", fIndent);
        }

        void WriteType(Ast.Type type)
        {
            Write(type.Name);
        }

        void IncreaseIndent()
        {
            FSourceEmitterOutput.IncreaseIndent();
        }

        void DecreaseIndent()
        {
            FSourceEmitterOutput.DecreaseIndent();
        }

        public override void Visit(ShaderDefinition shader)
        {
            // #version comes first because GLSL requires it before any other code.
            WriteLine("#version 330");
            foreach (var variable in shader.Variables)
                PrintGlobal(variable);
            WriteLine();

            // The resource header sits after the globals and before every function.
            WriteLine(VL.Lang.Properties.Resources.header_glsl);
            WriteLine();

            foreach (var function in shader.Functions)
                this.Visit(function);
        }

        public override void Visit(FunctionDefinition function)
        {
            // Produces e.g. "vec4 main(out float a, inout vec2 b)" with the body block on the next
            // line; parameters with any other qualifier get no keyword.
            WriteType(function.ReturnType);
            Write(" ");
            Write(function.Name);
            Write("(");
            // sep is empty before the first parameter and ", " after it, so the list has no
            // leading or trailing comma.
            var sep = string.Empty;
            foreach (var parameter in function.Parameters)
            {
                Write(sep);
                switch (parameter.Qualifier)
                {
                    case ParameterQualifier.Out:
                        Write("out ");
                        break;
                    case ParameterQualifier.InOut:
                        Write("inout ");
                        break;
                }
                Write(parameter.Type.Name);
                Write(" ");
                Write(parameter.Name);
                sep = ", ";
            }
            WriteLine(")");
            this.Visit(function.Body);
        }

        void PrintGlobal(GlobalDefinition global)
        {
            // A qualifier with Id location and Value 0 gives "layout(location = 0) "; a non-null
            // but empty list writes "layout() ".
            if (global.LayoutQualifiers != null)
            {
                Write("layout(");
                var separator = string.Empty;
                foreach (var l in global.LayoutQualifiers)
                {
                    Write(separator);
                    Write(l.Id);
                    Write(" = ");
                    Write(l.Value);
                    separator = ", ";
                }
                Write(") ");
            }

            // None writes no keyword and, through the check below, no space either.
            switch (global.StorageQualifier)
            {
                case StorageQualifier.Const:
                    Write("const");
                    break;
                case StorageQualifier.In:
                    Write("in");
                    break;
                case StorageQualifier.CentroidIn:
                    Write("centroid in");
                    break;
                case StorageQualifier.Out:
                    Write("out");
                    break;
                case StorageQualifier.CentroidOut:
                    Write("centroid out");
                    break;
                case StorageQualifier.Uniform:
                    Write("uniform");
                    break;
            }

            if (global.StorageQualifier != StorageQualifier.None)
                WriteSpace();

            WriteType(global.Type);
            WriteSpace();
            Write(global.Name);

            // Example: a uniform vec4 named color with no initializer comes out as "uniform vec4
            // color;".
            if (global.Initializer != null)
            {
                Write(" = ");
                Visit(global.Initializer);
            }

            WriteLine(";");
        }

        #region Expressions

        public override void Visit(UnaryOperation u)
        {
            // The operand is always wrapped in parentheses, e.g. -(x) or !(flag); any other node
            // type writes no operator, only the parenthesised operand.
            switch (u.NodeType)
            {
                case ExpressionType.Negate:
                    // Negate is written as arithmetic minus.
                    Write("-");
                    break;
                case ExpressionType.Not:
                    Write("!");
                    break;
                default:
                    break;
            }
            Write("(");
            this.Visit(u.Operand);
            Write(")");
        }

        /// <summary>
        /// Writes the left operand, the operator and the right operand separated by single spaces,
        /// e.g. "a &lt;= b"; a node type not listed below throws.
        /// </summary>
        public override void Visit(BinaryOperation b)
        {
            this.Visit(b.LeftOperand);
            Write(" ");
            switch (b.NodeType)
            {
                case ExpressionType.Add:
                    Write("+");
                    break;
                case ExpressionType.Subtract:
                    Write("-");
                    break;
                case ExpressionType.Multiply:
                    Write("*");
                    break;
                case ExpressionType.Divide:
                    Write("/");
                    break;
                case ExpressionType.Modulo:
                    Write("%");
                    break;
                case ExpressionType.And:
                    Write("&&");
                    break;
                case ExpressionType.Or:
                    Write("||");
                    break;
                case ExpressionType.LessThan:
                    Write("<");
                    break;
                case ExpressionType.LessThanOrEqual:
                    Write("<=");
                    break;
                case ExpressionType.GreaterThan:
                    Write(">");
                    break;
                case ExpressionType.GreaterThanOrEqual:
                    Write(">=");
                    break;
                case ExpressionType.Equal:
                    Write("==");
                    break;
                case ExpressionType.NotEqual:
                    Write("!=");
                    break;
                case ExpressionType.RightShift:
                    Write(">>");
                    break;
                case ExpressionType.LeftShift:
                    Write("<<");
                    break;
                case ExpressionType.ExclusiveOr:
                    // Maps to GLSL's logical exclusive-or operator ^^, not the bitwise ^.
                    Write("^^");
                    break;
                default:
                    throw new System.Exception(string.Format("Unknown node type {0}.", b.NodeType));
            }
            Write(" ");
            this.Visit(b.RightOperand);
        }
        #endregion

        public override void Visit(BlockStatement block)
        {
            // Braces are written at the current indentation and the block's contents one level
            // deeper; the base visitor handles the contents between them.
            WriteLine("{", true);
            IncreaseIndent();
            base.Visit(block);
            DecreaseIndent();
            WriteLine("}", true);
        }

        public override void Visit(ExpressionStatement block)
        {
            // The empty indented write starts the line at the current indentation before the
            // expression is written inline.
            Write("", true);
            base.Visit(block);
            WriteLine(";");
        }

        public override void Visit(FunctionCall functionCall)
        {
            // A this-argument gives a method-style call such as "v.length()". An infix call reads
            // exactly Arguments[0] and Arguments[1] and puts the function name between them as an
            // operator, e.g. "a name b".
            if (functionCall.ThisArgument != null)
            {
                this.Visit(functionCall.ThisArgument);
                Write(".");
            }
            if (functionCall.IsInfix)
            {
                Visit(functionCall.Arguments[0]);
                Write(" " + functionCall.Function.Name + " ");
                Visit(functionCall.Arguments[1]);
            }
            else
            {
                Write(functionCall.Function.Name);
                Write("(");
                string separator = string.Empty;
                foreach (var arg in functionCall.Arguments)
                {
                    Write(separator);
                    this.Visit(arg);
                    separator = ", ";
                }
                Write(")");
            }
        }

        public override void Visit(BoundExpression boundExpression)
        {
            // Only the definition's name is written, e.g. var_0.
            Write(boundExpression.Definition.Name);
        }

        public override void Visit(LocalDeclarationStatement localDeclaration)
        {
            Write("", true);

            // Always print variable declaration with type regardless of variable scope
            PrintType(localDeclaration.LocalVariable.Type);
            Write(" ");
            Write(localDeclaration.LocalVariable.Name);

            // With no initial value the line is just the type and the name, e.g. "float var_0;".
            if (localDeclaration.InitialValue != null)
            {
                Write(" = ");
                Visit(localDeclaration.InitialValue);
            }

            WriteLine(";");
        }

        void PrintType(Ast.Type type)
        {
            Write(type.Name);
        }

        public override void Visit(DefaultValue defaultValue)
        {
            // The type's DefaultValue is written through its ToString text.
            Write(defaultValue.Type.DefaultValue);
        }

        /// <summary>
        /// Case labels sit one level inside the braces and case bodies one level further; the body
        /// statements are written as given, with nothing added after them.
        /// </summary>
        public override void Visit(SwitchStatement switchStatement)
        {
            Write("switch (", true);
            Visit(switchStatement.Expression);
            WriteLine(")");

            WriteLine("{", true);
            IncreaseIndent();

            foreach (var c in switchStatement.Cases)
            {
                if (c.IsDefault)
                {
                    WriteLine("default:", true);
                }
                else
                {
                    Write("case ", true);
                    Visit(c.Expression);
                    WriteLine(":");
                }

                IncreaseIndent();

                foreach (Statement stmt in c.Body)
                    Visit(stmt);

                DecreaseIndent();
            }

            DecreaseIndent();
            WriteLine("}", true);
        }

        /// <summary>
        /// else is always written, so a conditional comes out as "if (...)", the true block, "else"
        /// and the false block, even when the false branch has no statements.
        /// </summary>
        public override void Visit(ConditionalStatement conditional)
        {
            Write("if (", true);
            Visit(conditional.Condition);
            WriteLine(")");
            Visit(conditional.TrueBranch);
            WriteLine("else", true);
            Visit(conditional.FalseBranch);
        }

        public override void Visit(Assignment assignment)
        {
            Visit(assignment.Target);
            Write(" = ");
            Visit(assignment.Source);
        }

        /// <summary>
        /// Invariant culture keeps the dot as decimal separator whatever the locale. Example: 1
        /// formats as "1", gains ".0" and becomes "1.0f"; 2.5 becomes "2.5f"; 1E-05 keeps its
        /// exponent and becomes "1E-05f".
        /// </summary>
        public override void Visit(ConstantExpression c)
        {
            if (c.Type == FPlatformTypes.Float)
            {
                var s = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}", c.Value);
                if (s.IndexOf('.') < 0 && s.IndexOf('E') < 0 && s.IndexOf('e') < 0)
                    s += ".0";
                Write(s + "f");
            }
            else if (c.Type == FPlatformTypes.Vec2)
            {
                // Vector constants have to hold SharpDX vectors of the matching size, or the cast
                // throws InvalidCastException. Components are printed in invariant culture without
                // the float suffix handling, e.g. "vec2(1, 0.5)".
                var v = (SharpDX.Vector2)c.Value;

                Write(string.Format(System.Globalization.CultureInfo.InvariantCulture, "vec2({0}, {1})", v.X, v.Y));
            }
            else if (c.Type == FPlatformTypes.Vec3)
            {
                var v = (SharpDX.Vector3)c.Value;
                Write(string.Format(System.Globalization.CultureInfo.InvariantCulture, "vec3({0}, {1}, {2})", v.X, v.Y, v.Z));
            }
            else if (c.Type == FPlatformTypes.Vec4)
            {
                var v = (SharpDX.Vector4)c.Value;
                Write(string.Format(System.Globalization.CultureInfo.InvariantCulture, "vec4({0}, {1}, {2}, {3})", v.X, v.Y, v.Z, v.W));
            }
            else if (c.Value is bool)
            {
                Write((bool)c.Value ? "true" : "false");
            }
            else
            {
                // Other constants such as int use their invariant ToString text.
                Write(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}", c.Value));
            }
        }

        /// <summary>
        /// Example: init "int i = 0", condition "i &lt; 4" and increment "i = i + 1" give "for (int
        /// i = 0; i &lt; 4; i = i + 1)", followed by the body on the next line.
        /// </summary>
        public override void Visit(ForStatement forStatement)
        {
            Write("for (", true);
            VisitInitializersOrIncrementers(forStatement.InitStatements);
            Write("; ");
            Visit(forStatement.Condition);
            Write("; ");
            VisitInitializersOrIncrementers(forStatement.IncrementStatements);
            WriteLine(")");
            Visit(forStatement.Body);
        }

        /// <summary>
        /// Only the first declaration prints its type, so init declarations i = 0 and j = 1 come
        /// out as "int i = 0, j = 1", one type for the whole list. Expression statements after the
        /// first get their ", " from the check below.
        /// </summary>
        void VisitInitializersOrIncrementers(IEnumerable<Statement> statements)
        {
            bool first = true;
            foreach (var statement in statements)
            {
                // Declarations after the first write their comma below.
                if (!first && !(statement is LocalDeclarationStatement))
                    Write(", ");

                var exprStatement = statement as ExpressionStatement;
                if (exprStatement != null)
                {
                    this.Visit(exprStatement.Expression);
                    first = false;
                    continue;
                }
                var declarationStatement = statement as LocalDeclarationStatement;
                if (declarationStatement != null)
                {
                    if (first)
                    {
                        PrintType(declarationStatement.LocalVariable.Type);
                        Write(" ");
                    }
                    else
                    {
                        Write(", ");
                    }

                    Write(declarationStatement.LocalVariable.Name);

                    if (declarationStatement.InitialValue != null)
                    {
                        Write(" = ");
                        this.Visit(declarationStatement.InitialValue);
                    }

                    first = false;
                    continue;
                }

                // Any other kind of statement goes through its full visitor.
                this.Visit(statement);

                first = false;
            }
        }

        public override void Visit(ArrayIndexer arrayIndexer)
        {
            Visit(arrayIndexer.Array);
            Write("[");
            Visit(arrayIndexer.Index);
            Write("]");
        }

        /// <summary>
        /// Access is written as is after the dot, e.g. "v.xy".
        /// </summary>
        public override void Visit(Swizzle swizzle)
        {
            Visit(swizzle.Vector);
            Write(".");
            Write(swizzle.Access);
        }

        /// <summary>
        /// Conversions use GLSL constructor syntax, e.g. "float(i)".
        /// </summary>
        public override void Visit(Conversion conversion)
        {
            PrintType(conversion.Type);
            Write("(");
            Visit(conversion.InnerExpression);
            Write(")");
        }
    }
}
