/*
 * Defines an abstract syntax tree for GLSL shaders and a base visitor that walks it. A
 * ShaderDefinition holds global variables and functions. Functions own their parameters and a
 * block body, and every expression carries a result Type plus an ExpressionType tag. The Visitor
 * visits globals before functions and dispatches statements and expressions on their NodeType tag
 * rather than their runtime class. By default it recurses into children and leaves leaf nodes as
 * empty hooks for subclasses to override. Types are themselves named entities: a vector type
 * builds its own constructor function, and each type can report a GLSL default-value string.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace VL.Lang.Platforms.GLSL.Ast
{
    /// <summary>
    /// Base for every named node. The name is fixed at construction, while SupportedShaders starts
    /// at ShaderType.All and can be narrowed afterwards.
    /// </summary>
    class NamedEntity
    {
        public NamedEntity(string name)
        {
            Name = name;
            SupportedShaders = ShaderType.All;
        }

        public string Name { get; private set; }
        public ShaderType SupportedShaders { get; set; }

        public override string ToString()
        {
            // Formatting through "{0}" turns a null Name into an empty string instead of returning
            // null.
            return string.Format("{0}", Name);
        }
    }

    // Shader definition

    class ShaderDefinition
    {
        /// <summary>
        /// Both lists start empty and cannot be replaced because their setters are private, so
        /// callers fill them in place.
        /// </summary>
        public ShaderDefinition()
        {
            Variables = new List<GlobalDefinition>();
            Functions = new List<FunctionDefinition>();
        }

        public List<GlobalDefinition> Variables { get; private set; }
        public List<FunctionDefinition> Functions { get; private set; }
        /// <summary>
        /// The first function in Functions is taken as the entry point, so it must be added before
        /// any other function. On an empty list, First throws InvalidOperationException.
        /// </summary>
        public FunctionDefinition EntryPoint
        {
            get { return Functions.First(); }
        }

        // Code generation attributes
        public bool NeedsDefaultSampler { get; set; }
    }

    class FunctionDefinition : NamedEntity
    {
        /// <summary>
        /// Delegates to the enumerable overload, so both constructors copy the parameters and start
        /// with a fresh BlockStatement body.
        /// </summary>
        public FunctionDefinition(string name, Type returnType, params ParameterDefinition[] parameters)
            : this(name, returnType, parameters.AsEnumerable())
        {
        }

        public FunctionDefinition(string name, Type returnType, IEnumerable<ParameterDefinition> parameters) : base(name)
        {
            // Copying into a new list keeps later changes to the caller's array or sequence from
            // reaching this definition.
            Parameters = new List<ParameterDefinition>(parameters);
            ReturnType = returnType;
            Body = new BlockStatement();
        }

        public List<ParameterDefinition> Parameters { get; private set; }
        public bool IsInfix { get; set; }
        public Type ReturnType { get; set; }

        // Body of the function
        public BlockStatement Body { get; set; }

        // Code generation attributes
        public bool IsConstructor { get; set; }

        public override string ToString()
        {
            // For example, a vec3 constructor over float prints as "vec3 vec3 (float x, float y,
            // float z)". The return type prints through its Name, and each parameter prints
            // through VariableDefinition.ToString.
            return string.Format("{0} {1} ({2})", ReturnType, Name, string.Join(", ", Parameters));
        }
    }

    // Alias for a function where some arguments are fixed
    class FunctionAlias : FunctionDefinition
    {
        /// <summary>
        /// Calls the base with no parameters, so an alias's own Parameters list is empty. The
        /// target function and the fixed argument texts are kept instead, and the Visitor expands
        /// them when it meets a call to the alias.
        /// </summary>
        public FunctionAlias(string name, FunctionDefinition function, IEnumerable<string> fixedArguments)
            : base(name, function.ReturnType)
        {
            Function = function;
            FixedArguments = new List<string>(fixedArguments);
        }

        public FunctionDefinition Function { get; private set; }
        public List<string> FixedArguments { get; private set; }
    }

    abstract class VariableDefinition : NamedEntity
    {
        public VariableDefinition(string name, Type type) : base(name) { this.Type = type; }
        public Type Type { get; private set; }

        public override string ToString()
        {
            return string.Format("{0} {1}", Type, Name);
        }
    }

    class LocalDefinition : VariableDefinition
    {
        public LocalDefinition(string name, Type type) : base(name, type) { }
    }

    class GlobalDefinition : VariableDefinition
    {
        /// <summary>
        /// The storage qualifier defaults to None and the initializer to null. LayoutQualifiers is
        /// not set here and stays null until a caller assigns a list.
        /// </summary>
        public GlobalDefinition(string name, Type type, StorageQualifier storageQualifier = StorageQualifier.None, ConstantExpression initializer = null)
            : base(name, type)
        {
            StorageQualifier = storageQualifier;
            Initializer = initializer;
        }

        public StorageQualifier StorageQualifier { get; private set; }
        public ConstantExpression Initializer { get; private set; }
        public List<LayoutQualifier> LayoutQualifiers { get; set; }
    }

    class ParameterDefinition : VariableDefinition
    {
        /// <summary>
        /// Parameters default to the In qualifier unless another one is given.
        /// </summary>
        public ParameterDefinition(string name, Type type, ParameterQualifier qualifier = ParameterQualifier.In)
            : base(name, type)
        {
            Qualifier = qualifier;
        }

        public ParameterQualifier Qualifier { get; private set; }
    }

    abstract class Type : NamedEntity
    {
        public Type(string name)
            : base(name)
        {
        }

        /// <summary>
        /// Only subclasses can set a constructor. Of the types defined here, only VectorType does,
        /// so HasConstructor is false for all the others.
        /// </summary>
        public FunctionDefinition Constructor { get; protected set; }
        public bool HasConstructor { get { return Constructor != null; } }

        /// <summary>
        /// Text used to initialise a value of this type. VectorType repeats its component type's
        /// default once per component.
        /// </summary>
        public abstract string DefaultValue { get; }
    }

    class VoidType : Type
    {
        public VoidType()
            : base("void")
        {
        }

        /// <summary>
        /// Void has no value, so asking for a default throws NotSupportedException.
        /// </summary>
        public override string DefaultValue { get { throw new NotSupportedException(); } }
    }

    class ScalarType : Type
    {
        readonly string FDefaultValue;

        /// <summary>
        /// The default text is stored as given and returned unchanged by DefaultValue.
        /// </summary>
        public ScalarType(string name, string defaultValue)
            : base(name)
        {
            FDefaultValue = defaultValue;
        }

        public override string DefaultValue {  get { return FDefaultValue; } }
    }

    class VectorType : Type
    {
        /// <summary>
        /// Names for the vector constructor's parameters. With only four entries, a dimension above
        /// 4 indexes past the end, and the VectorType constructor throws IndexOutOfRangeException.
        /// </summary>
        public static string[] ComponentNames = new string[] { "x", "y", "z", "w" };

        public VectorType(string name, Type componentType, int dimension)
            : base(name)
        {
            ComponentType = componentType;
            Dimension = dimension;
            // Builds a constructor function named like the type and returning it, with one In
            // parameter per component. For example, vec3 over float gets parameters x, y and z of
            // type float.
            var parameters = new ParameterDefinition[dimension];
            for (int i = 0; i < dimension; i++)
            {
                parameters[i] = new ParameterDefinition(ComponentNames[i], componentType, ParameterQualifier.In);
            }
            Constructor = new FunctionDefinition(name, this, parameters) { IsConstructor = true };
        }

        /// <summary>
        /// Repeats the component default once per dimension inside a call to the type. For example,
        /// a vec3 over a float whose default is "0.0" yields "vec3(0.0, 0.0, 0.0)".
        /// </summary>
        public override string DefaultValue { get { return string.Format("{0}({1})", Name, string.Join(", ", Enumerable.Repeat(ComponentType.DefaultValue, Dimension))); } }
        public Type ComponentType { get; private set; }
        public int Dimension { get; private set; }
    }

    class MatrixType : Type
    {
        public MatrixType(string name, VectorType columnType, int columns)
            : base(name)
        {
            ColumnType = columnType;
            Columns = columns;
        }

        public override string DefaultValue
        {
            get { throw new NotImplementedException(); }
        }

        public VectorType ColumnType { get; private set; }
        public int Columns { get; private set; }
        /// <summary>
        /// The row count comes from the column vector's dimension. For example, four columns of a
        /// 3-component vector give 4 columns and 3 rows.
        /// </summary>
        public int Rows { get { return ColumnType.Dimension; } }
    }

    class SamplerType : Type
    {
        public const string DEFAULT_SAMPLER_NAME = "_DEFAULT_SAMPLER_";

        public SamplerType(string name, Type textureType) : base(name)
        {
            TextureType = textureType;
        }

        /// <summary>
        /// A sampler's default is the fixed placeholder name rather than a literal value.
        /// </summary>
        public override string DefaultValue { get { return DEFAULT_SAMPLER_NAME; } }

        public Type TextureType { get; private set; }
    }

    class InterfaceType : Type
    {
        public InterfaceType(string name) : base(name)
        {
            // Members starts empty and is filled in place by callers.
            Members = new List<MemberDefinition>();
        }

        public override string DefaultValue
        {
            get { throw new NotImplementedException(); }
        }

        public List<MemberDefinition> Members { get; private set; }
    }

    class MemberDefinition : NamedEntity
    {
        /// <summary>
        /// A member records both its own type and the type that contains it. Its storage and
        /// initializer defaults are the same as GlobalDefinition's.
        /// </summary>
        public MemberDefinition(string name, Type type, Type containingType, StorageQualifier storageQualifier = StorageQualifier.None, ConstantExpression initializer = null)
            : base(name)
        {
            Type = type;
            ContainingType = containingType;
            StorageQualifier = storageQualifier;
            Initializer = initializer;
        }

        public Type Type { get; private set; }
        public Type ContainingType { get; private set; }
        public StorageQualifier StorageQualifier { get; private set; }
        public ConstantExpression Initializer { get; private set; }

    }

    class ArrayType : Type
    {
        /// <summary>
        /// The name is derived from the element type. For example, float with size 4 becomes
        /// "float[4]", and float with no size becomes "float[]".
        /// </summary>
        public ArrayType(Type elementType, int? size = null) : base(string.Format("{0}[{1}]", elementType.Name, size.HasValue ? size.Value.ToString() : string.Empty))
        {
            ElementType = elementType;
            Size = size;
        }

        public override string DefaultValue
        {
            get { throw new NotImplementedException(); }
        }

        public Type ElementType { get; private set; }
        public int? Size { get; private set; }
    }

    class LayoutQualifier
    {
        /// <summary>
        /// Pairs a layout identifier with an integer value. Both are fixed at construction.
        /// </summary>
        public LayoutQualifier(string id, int value)
        {
            Id = id;
            Value = value;
        }

        public string Id { get; private set; }
        public int Value { get; private set; }
    }

    // Base visitor definition

    abstract class Visitor
    {
        protected Visitor()
        {
        }

        // Top level

        public virtual void Visit(ShaderDefinition shader)
        {
            // Every global is visited before any function, so a subclass has seen all global
            // declarations before it reaches the first function body.
            foreach (var variable in shader.Variables)
            {
                Visit(variable);
            }

            foreach (var function in shader.Functions)
            {
                Visit(function);
            }
        }

        public virtual void Visit(IEnumerable<Statement> statements)
        {
            foreach (var statement in statements)
            {
                Visit(statement);
            }
        }

        // Definitions

        public virtual void Visit(GlobalDefinition global)
        {
        }

        public virtual void Visit(LocalDefinition local)
        {
        }

        public virtual void Visit(ParameterDefinition local)
        {
        }

        public virtual void Visit(FunctionDefinition function)
        {
            // A function's parameters are visited before its body.
            foreach (var argument in function.Parameters)
            {
                Visit(argument);
            }

            Visit(function.Body);
        }

        // Statements

        public virtual void Visit(ExpressionStatement block)
        {
            Visit(block.Expression);
        }

        public virtual void Visit(BlockStatement block)
        {
            foreach (var statement in block.Statements)
            {
                Visit(statement);
            }
        }

        public virtual void Visit(ReturnStatement returnStatement)
        {
        }

        public virtual void Visit(BreakStatement breakStatement)
        {
        }

        public virtual void Visit(LocalDeclarationStatement localDeclaration)
        {
        }

        public virtual void Visit(SwitchCase switchCase)
        {

        }

        public virtual void Visit(SwitchStatement switchStatement)
        {
            // The switch expression is visited first, then each case. The base SwitchCase hook
            // does nothing, so case contents are walked only if a subclass overrides it.
            Visit(switchStatement.Expression);
            foreach (var c in switchStatement.Cases)
                Visit(c);
        }

        public virtual void Visit(ConditionalStatement conditional)
        {
            Visit(conditional.Condition);
            Visit(conditional.TrueBranch);
            Visit(conditional.FalseBranch);
        }

        public virtual void Visit(ForStatement forStatement)
        {
            // Visits the init statements, then the condition, then the increment statements, then
            // the body. This is source order, not execution order.
            Visit(forStatement.InitStatements);
            Visit(forStatement.Condition);
            Visit(forStatement.IncrementStatements);
            Visit(forStatement.Body);
        }

        public virtual void Visit(Statement statement)
        {
            // Dispatch uses the NodeType tag plus a cast. A node whose tag disagrees with its
            // class throws InvalidCastException, and a tag with no case throws an Exception that
            // names the tag.
            switch (statement.NodeType)
            {
                case StatementType.Expression:
                    Visit((ExpressionStatement)statement);
                    break;
                case StatementType.Block:
                    Visit((BlockStatement)statement);
                    break;
                case StatementType.Return:
                    Visit((ReturnStatement)statement);
                    break;
                case StatementType.Break:
                    Visit((BreakStatement)statement);
                    break;
                case StatementType.LocalDeclaration:
                    Visit((LocalDeclarationStatement)statement);
                    break;
                case StatementType.Switch:
                    Visit((SwitchStatement)statement);
                    break;
                case StatementType.Conditional:
                    Visit((ConditionalStatement)statement);
                    break;
                case StatementType.For:
                    Visit((ForStatement)statement);
                    break;
                default:
                    throw new Exception(string.Format("Unhandled statement type: '{0}'", statement.NodeType));
            }
        }

        // Expressions

        protected virtual void Visit(Expression exp)
        {
            // Unlike the other overloads, this dispatcher is protected. Negate, Not and
            // ArrayLength are routed as unary operations, and every arithmetic, bitwise,
            // comparison and shift tag is routed as a binary operation.
            switch (exp.NodeType)
            {
                case ExpressionType.Negate:
                case ExpressionType.Not:
                case ExpressionType.ArrayLength:
                    Visit((UnaryOperation)exp);
                    break;
                case ExpressionType.CreateArray:
                    Visit((CreateArray)exp);
                    break;
                case ExpressionType.Add:
                case ExpressionType.Subtract:
                case ExpressionType.Multiply:
                case ExpressionType.Divide:
                case ExpressionType.Modulo:
                case ExpressionType.And:
                case ExpressionType.Or:
                case ExpressionType.ExclusiveOr:
                case ExpressionType.LessThan:
                case ExpressionType.LessThanOrEqual:
                case ExpressionType.GreaterThan:
                case ExpressionType.GreaterThanOrEqual:
                case ExpressionType.Equal:
                case ExpressionType.NotEqual:
                case ExpressionType.RightShift:
                case ExpressionType.LeftShift:
                    Visit((BinaryOperation)exp);
                    break;
                case ExpressionType.ArrayIndex:
                    Visit((ArrayIndexer)exp);
                    break;
                case ExpressionType.Constant:
                    Visit((ConstantExpression)exp);
                    break;
                case ExpressionType.Parameter:
                    Visit((ParameterExpression)exp);
                    break;
                case ExpressionType.Bound:
                    Visit((BoundExpression)exp);
                    break;
                case ExpressionType.Default:
                    Visit((DefaultValue)exp);
                    break;
                case ExpressionType.Call:
                    var call = (FunctionCall)exp;
                    // A call to a FunctionAlias is rewritten before it is visited. Each fixed
                    // argument text is paired, in order, with the target's parameter type to form
                    // a ConstantExpression, and a call to the target with those constants is
                    // visited instead. Zip stops at the shorter list, so fixed arguments "1" and
                    // "0" against a target taking three floats build only two float constants.
                    var alias = call.Function as FunctionAlias;
                    if (alias != null)
                    {
                        var parameters = alias.Function.Parameters.Select(p => p.Type);
                        var constants = alias.FixedArguments.Zip(parameters, (val, type) => new ConstantExpression(type, val));
                        Visit(new FunctionCall(alias.Function, constants));
                    }
                    else
                        Visit((FunctionCall)exp);
                    break;
                case ExpressionType.Assignment:
                    Visit((Assignment)exp);
                    break;
                case ExpressionType.Swizzle:
                    Visit((Swizzle)exp);
                    break;
                case ExpressionType.Conversion:
                    Visit((Conversion)exp);
                    break;
                default:
                    throw new Exception(string.Format("Unhandled expression type: '{0}'", exp.NodeType));
            }
        }

        public virtual void Visit(UnaryOperation u)
        {
            Visit(u.Operand);
        }

        public virtual void Visit(BinaryOperation b)
        {
            Visit(b.LeftOperand);
            Visit(b.RightOperand);
        }

        public virtual void Visit(ConstantExpression c)
        {
        }

        public virtual void Visit(ParameterExpression p)
        {
        }

        public virtual void Visit(FunctionCall functionCall)
        {
            // The callee is visited first, then each argument in order.
            Visit(functionCall.Function);

            foreach (var argument in functionCall.Arguments)
            {
                Visit(argument);
            }
        }

        public virtual void Visit(BoundExpression boundExpression)
        {
            // Dispatches on the runtime class of the bound definition. None of the three classes
            // derives from another, so at most one check matches, and a definition of any other
            // class is not visited at all.
            var parameterDefinition = boundExpression.Definition as ParameterDefinition;
            if (parameterDefinition != null)
            {
                Visit(parameterDefinition);
            }

            var localDefinition = boundExpression.Definition as LocalDefinition;
            if (localDefinition != null)
            {
                Visit(localDefinition);
            }

            var globalDefinition = boundExpression.Definition as GlobalDefinition;
            if (globalDefinition != null)
            {
                Visit(globalDefinition);
            }
        }

        /// <summary>
        /// Not reached from the BoundExpression dispatch, which always calls one of the more
        /// specific overloads.
        /// </summary>
        public virtual void Visit(VariableDefinition variable)
        {
        }

        public virtual void Visit(DefaultValue defaultValue)
        {
        }

        public virtual void Visit(Assignment assignment)
        {
            // The assignment target is visited before the source.
            Visit(assignment.Target);
            Visit(assignment.Source);
        }

        public virtual void Visit(CreateArray createArray)
        {
        }

        public virtual void Visit(ArrayIndexer arrayIndexer)
        {
        }

        public virtual void Visit(Swizzle swizzle)
        {
        }

        public virtual void Visit(Conversion conversion)
        {
        }
    }

    // Expression

    class Expression
    {
        /// <summary>
        /// Every expression carries its result type and its node tag, both fixed at construction.
        /// The Visitor dispatches on the tag.
        /// </summary>
        public Expression(Type type, ExpressionType nodeType)
        {
            this.Type = type;
            NodeType = nodeType;
        }

        public Type Type { get; private set; }
        public ExpressionType NodeType { get; private set; }
    }

    // Binary operation

    class BinaryOperation : Expression
    {
        public BinaryOperation(Expression leftOperand, Expression rightOperand, Type resultType, ExpressionType nodeType)
            : base(resultType, nodeType)
        {
            LeftOperand = leftOperand;
            RightOperand = rightOperand;
        }

        public Expression LeftOperand { get; set; }
        public Expression RightOperand { get; set; }
    }

    // Unary operation

    class UnaryOperation : Expression
    {
        public UnaryOperation(Expression operand, Type resultType, ExpressionType nodeType) : base(resultType, nodeType)
        {
            Operand = operand;
        }

        public Expression Operand { get; set; }
    }

    // Parameter expression

    class ParameterExpression : Expression
    {
        public ParameterExpression(Type type)
            : base(type, ExpressionType.Parameter)
        {
        }
    }

    // Constant expression

    class ConstantExpression : Expression
    {
        /// <summary>
        /// Value is an untyped object. Alias expansion in the Visitor fills it with the fixed
        /// argument's text, so a constant can hold a string whatever its Type is.
        /// </summary>
        public ConstantExpression(Type type, object value)
            : base(type, ExpressionType.Constant)
        {
            Value = value;
        }

        public object Value { get; private set; }
    }
}
