/*
 * Supplies CCI metadata definitions for members that are built in memory rather than read from an
 * assembly: operator-style methods on a given containing type, and properties that wrap given
 * accessor methods. BuiltInMethodDefinition derives most of its signature from its name. Names
 * starting with op_ are static, and for recognised operator names the parameter list and return
 * type are computed on first access and then kept in fields. Callers may pass the return type to
 * the constructor and append extra parameters through AddParameter. BuiltInPropertyDefinition
 * takes everything through its constructor and borrows its parameters and calling convention from
 * its accessors.
 */
using Microsoft.Cci;
using Microsoft.Cci.MutableCodeModel;
using System;
using System.Collections.Generic;
using System.Linq;
using VL.Model;

namespace VL.Lang.Platforms.CIL
{
    /// <summary>
    /// Common base of the two built-in member classes below; it holds no state or behaviour of its
    /// own.
    /// </summary>
    class BuiltInMember
    {
        public BuiltInMember()
        {
        }
    }

    /// <summary>
    /// A method whose signature is inferred from its name and containing type. Nothing about
    /// parameters or return type is computed at construction, so an unsupported operator name only
    /// throws when Parameters or Type is first read.
    /// </summary>
    class BuiltInMethodDefinition : BuiltInMember, IMethodDefinition
    {
        readonly HostEnvironment host;
        private readonly ITypeDefinition containingType;
        private readonly IName name;
        /// <summary>
        /// When null, the Type getter derives the return type from the operator name and stores it
        /// here; a non-null value from the constructor is returned as is.
        /// </summary>
        private ITypeReference returnType;
        private readonly List<IMetadataNamedArgument> namedArguments;
        /// <summary>
        /// Null until InternedKey is first read, then holds the key obtained from the host.
        /// </summary>
        private uint? internedKey;
        /// <summary>
        /// Null until Parameters is first read; CreateParameters fills it, and AddParameter appends
        /// to the same list.
        /// </summary>
        private List<IParameterDefinition> parameters;

        public BuiltInMethodDefinition(HostEnvironment host, ITypeDefinition containingTypeDefinition, IName name, ITypeReference returnType = null, List<IMetadataNamedArgument> namedArguments = null)
        {
            this.host = host;
            this.containingType = containingTypeDefinition;
            this.name = name;
            this.returnType = returnType;
            this.namedArguments = namedArguments;
        }

        /// <summary>
        /// The method has no IL body of its own; CCI's Dummy placeholders stand in for the body and
        /// other absent metadata.
        /// </summary>
        public IMethodBody Body => Dummy.MethodBody;
        public bool HasDeclarativeSecurity => false;
        public bool HasExplicitThisParameter => false;
        public bool IsAbstract => false;
        public bool IsAccessCheckedOnOverride => false;
        public bool IsAggressivelyInlined => false;
        public bool IsCil => true;
        public bool IsConstructor => false;
        public bool IsExternal => false;
        public bool IsForwardReference => false;
        public bool IsHiddenBySignature => false;
        public bool IsNativeCode => false;
        public bool IsNeverInlined => false;
        public bool IsNeverOptimized => false;
        public bool IsNewSlot => false;
        public bool IsPlatformInvoke => false;
        public bool IsRuntimeImplemented => false;
        public bool IsRuntimeInternal => false;
        public bool IsRuntimeSpecial => false;
        public bool IsSealed => false;
        /// <summary>
        /// Accessor-style names such as get_Foo or set_Foo are flagged as special names; operator
        /// names are not.
        /// </summary>
        public bool IsSpecialName => Name.Value.StartsWith("get_") || Name.Value.StartsWith("set_");
        public bool IsStaticConstructor => false;
        public bool IsSynchronized => false;
        public bool IsUnmanaged => false;
        public bool IsVirtual => false;
        /// <summary>
        /// Reading Parameters, ParameterCount or calling AddParameter triggers CreateParameters on
        /// first use.
        /// </summary>
        public IEnumerable<IParameterDefinition> Parameters => InterlockedHelper.CacheNoLock(ref parameters, () => CreateParameters());

        /// <summary>
        /// Builds the parameter list in two passes: the first switch chooses the operator's arity,
        /// the second attaches default values to some of those parameters. Names outside both
        /// lists, such as get_X, yield an empty list that AddParameter can extend.
        /// </summary>
        List<IParameterDefinition> CreateParameters()
        {
            var parameters = new List<IParameterDefinition>(1);

            // Binary operators get two parameters and unary operators one, each typed as the
            // containing type.
            switch (name.Value)
            {
                // http://msdn.microsoft.com/en-us/library/4w7c1tfc.aspx
                // binary
                case "op_Addition":
                case "op_BitwiseAnd":
                case "op_BitwiseOr":
                case "op_Concatentation":
                case "op_Division":
                case "op_Equality":
                case "op_ExclusiveOr":
                case "op_GreaterThan":
                case "op_GreaterThanOrEqual":
                case "op_Inequality":
                case "op_IntegerDivision":
                case "op_LeftShift":
                case "op_LessThan":
                case "op_LessThanOrEqual":
                case "op_LogicalOr":
                case "op_Modulus":
                case "op_Multiply":
                case "op_RightShift":
                case "op_Subtraction":
                case "op_Exponentiation":
                    parameters.AddRange(GetOperatorParameters(2));
                    break;
                // unary
                case "op_Decrement":
                case "op_Explicit":
                case "op_LogicalNot":
                case "op_Implicit":
                case "op_Increment":
                case "op_OnesComplement":
                case "op_UnaryNegation":
                case "op_UnaryPlus":
                    parameters.AddRange(GetOperatorParameters(1));
                    break;
                // These four operator names are rejected outright, so reading Parameters on such a
                // method throws.
                case "op_Comma":
                case "op_False":
                case "op_Like":
                case "op_True":
                    throw new NotImplementedException("No idea");
            }

            // For multiplicative operators the second input defaults to one, so the operation
            // leaves the first input unchanged when the second is left out. Every name here is
            // also in the binary list above, so parameters[1] exists.
            switch (name.Value)
            {
                case "op_Division":
                case "op_IntegerDivision":
                case "op_Multiply":
                case "op_Modulus":
                    // GetOperatorParameters creates ParameterDefinition instances, so this cast
                    // gives a mutable parameter whose DefaultValue can be set.
                    var csharpParam = parameters[1] as ParameterDefinition;
                    // Declared dynamic so that each branch can store a constant of its own CLR
                    // type (float, double or int).
                    dynamic def = null;
                    switch (containingType.TypeCode)
                    {
                        case PrimitiveTypeCode.Float32:
                            // Float32 gets a float constant of 1.0 and Float64 a double constant
                            // of 1.0, matching the containing type.
                            def = 1.0F;
                            break;
                        case PrimitiveTypeCode.Float64:
                            def = 1.0;
                            break;
                        case PrimitiveTypeCode.Char:
                        case PrimitiveTypeCode.Int8:
                        case PrimitiveTypeCode.Int16:
                        case PrimitiveTypeCode.Int32:
                        case PrimitiveTypeCode.Int64:
                        case PrimitiveTypeCode.UInt16:
                        case PrimitiveTypeCode.UInt32:
                        case PrimitiveTypeCode.UInt64:
                        case PrimitiveTypeCode.UIntPtr:
                            // Integer-like type codes get the int constant 1. For example,
                            // op_Division on Int32 gives "Input 2" a default of 1.
                            def = 1;
                            break;
                    }
                    // Type codes not listed above, for example a non-primitive type, leave def
                    // null, and no defaults are set.
                    if (def != null)
                    {
                        csharpParam.DefaultValue = new MetadataConstant { Type = containingType, Value = (object)def };

                        // Multiplication is the only case where the first input also gets the
                        // default. On Float64, for example, both "Input" and "Input 2" default to
                        // 1.0.
                        if (name.Value == "op_Multiply")
                        {
                            var csharpParam2 = parameters[0] as ParameterDefinition;
                            csharpParam2.DefaultValue = new MetadataConstant { Type = containingType, Value = (object)def };
                        }
                    }
                    break;
            }


            return parameters;
        }

        /// <summary>
        /// Appends after any operator parameters CreateParameters produced, so the new parameter's
        /// Index should follow theirs.
        /// </summary>
        public void AddParameter(IParameterDefinition parameter)
        {
            ((Parameters as List<IParameterDefinition>)).Add(parameter);
        }

        public IPlatformInvokeInformation PlatformInvokeData => Dummy.PlatformInvokeInformation;
        public bool PreserveSignature => false;
        public bool RequiresSecurityObject => false;
        public IEnumerable<ICustomAttribute> ReturnValueAttributes => Enumerable.Empty<ICustomAttribute>();
        public bool ReturnValueIsMarshalledExplicitly => false;
        public IMarshallingInformation ReturnValueMarshallingInformation => Dummy.MarshallingInformation;
        public IName ReturnValueName => Dummy.Name;
        public IEnumerable<ISecurityAttribute> SecurityAttributes => Enumerable.Empty<ISecurityAttribute>();
        public ITypeDefinition ContainingTypeDefinition => containingType;
        public TypeMemberVisibility Visibility => TypeMemberVisibility.Public;
        public ITypeReference ContainingType => ContainingTypeDefinition;
        public ITypeDefinitionMember ResolvedTypeDefinitionMember => this;
        public IEnumerable<ICustomAttribute> Attributes => Enumerable.Empty<ICustomAttribute>();
        /// <summary>
        /// Dispatch visits this object as a method definition, while DispatchAsReference visits the
        /// same object as a method reference.
        /// </summary>
        public void Dispatch(IMetadataVisitor visitor) { visitor.Visit((IMethodDefinition)this); }
        public void DispatchAsReference(IMetadataVisitor visitor) { visitor.Visit((IMethodReference)this); }
        /// <summary>
        /// Yields exactly one placeholder location.
        /// </summary>
        public IEnumerable<ILocation> Locations { get { yield return Dummy.Location; } }
        public IName Name => name;
        public ITypeDefinition Container => containingType;
        public IScope<ITypeDefinitionMember> ContainingScope => containingType;
        public bool AcceptsExtraArguments => false;
        public IEnumerable<IParameterTypeInformation> ExtraParameters => Enumerable.Empty<IParameterTypeInformation>();
        public ushort GenericParameterCount => 0;
        public IEnumerable<IGenericMethodParameter> GenericParameters => Enumerable.Empty<IGenericMethodParameter>();
        /// <summary>
        /// Asks the host's intern factory for this method's key once and reuses the stored value
        /// afterwards.
        /// </summary>
        public uint InternedKey => InterlockedHelper.CacheNoLock(ref internedKey, () => host.InternFactory.GetMethodInternedKey(this));
        public bool IsGeneric => false;
        /// <summary>
        /// Counting forces the parameter list to be built if it has not been yet.
        /// </summary>
        public ushort ParameterCount => (ushort)Parameters.Count();
        public IMethodDefinition ResolvedMethod => this;
        public CallingConvention CallingConvention => CallingConvention.Default;
        /// <summary>
        /// Every operator name counts as static; all other names are instance methods.
        /// </summary>
        public bool IsStatic => name.Value.StartsWith("op_");
        public IEnumerable<ICustomModifier> ReturnValueCustomModifiers => Enumerable.Empty<ICustomModifier>();
        public bool ReturnValueIsByRef => false;
        public bool ReturnValueIsModified => false;
        IEnumerable<IParameterTypeInformation> ISignature.Parameters => Parameters;

        /// <summary>
        /// Return type resolution: a constructor-supplied type wins; otherwise the operator name
        /// selects one, and the result is stored in returnType for later reads.
        /// </summary>
        public ITypeReference Type
        {
            get
            {
                if (returnType == null)
                {
                    // Only needed for the comparison and logical operators, which return
                    // System.Boolean.
                    var platformType = containingType.PlatformType;

                    switch (name.Value)
                    {
                        // http://msdn.microsoft.com/en-us/library/4w7c1tfc.aspx
                        case "op_Addition":
                        case "op_Concatentation":
                        case "op_Decrement":
                        case "op_Division":
                        case "op_Exponentiation":
                        case "op_Increment":
                        case "op_IntegerDivision":
                        case "op_LeftShift":
                        case "op_Modulus":
                        case "op_Multiply":
                        case "op_OnesComplement":
                        case "op_RightShift":
                        case "op_Subtraction":
                        case "op_UnaryNegation":
                        case "op_UnaryPlus":
                        case "op_BitwiseAnd":
                        case "op_BitwiseOr":
                        case "op_ExclusiveOr":
                            // Arithmetic, shift and bitwise operators return the containing type.
                            // For example, op_Addition on Int32 returns Int32.
                            returnType = containingType;
                            break;
                        case "op_Equality":
                        case "op_Inequality":
                        case "op_LessThan":
                        case "op_LessThanOrEqual":
                        case "op_LogicalNot":
                        case "op_LogicalOr":
                        case "op_GreaterThan":
                        case "op_GreaterThanOrEqual":
                            returnType = platformType.SystemBoolean;
                            break;
                        // Conversion operators have no derivable target type, so their return type
                        // must be passed to the constructor.
                        case "op_Explicit":
                        case "op_Implicit":
                            throw new InvalidOperationException("Return type must be set from outside.");
                        case "op_Comma":
                        case "op_False":
                        case "op_Like":
                        case "op_True":
                            throw new NotImplementedException("No idea");
                        // Any name not listed, including accessor names, throws when no return
                        // type was supplied.
                        default:
                            throw new NotImplementedException();
                    }
                }

                return returnType;
            }
        }

        /// <summary>
        /// Lazily yields count parameters typed as the containing type and bound to this method.
        /// Index runs from 0, and the names are "Input", "Input 2", "Input 3" and so on, so index i
        /// &gt; 0 is named "Input " followed by i + 1.
        /// </summary>
        IEnumerable<ParameterDefinition> GetOperatorParameters(int count)
        {
            var host = this.host;
            for (ushort i = 0; i < count; i++)
            {
                yield return new ParameterDefinition
                {
                    ContainingSignature = this,
                    Index = i,
                    Name = i == 0 ?
                        host.NameTable.GetNameFor("Input") : host.NameTable.GetNameFor(string.Format("Input {0}", i + 1)),
                    Type = containingType
                };
            }
        }

    }

    /// <summary>
    /// A property built entirely from constructor arguments; its accessors are supplied by the
    /// caller rather than derived.
    /// </summary>
    class BuiltInPropertyDefinition : BuiltInMember, IPropertyDefinition
    {
        public BuiltInPropertyDefinition(
            ITypeDefinition containingType,
            IName name,
            ITypeReference type, IMethodReference getter, IMethodReference setter)
        {
            ContainingTypeDefinition = containingType;
            Name = name;
            Type = type;
            Getter = getter;
            Setter = setter;
        }

        /// <summary>
        /// Yields the getter, then the setter, skipping whichever is null, so the result has zero,
        /// one or two items.
        /// </summary>
        public IEnumerable<IMethodReference> Accessors
        {
            get
            {
                if (Getter != null) yield return Getter;
                if (Setter != null) yield return Setter;
            }
        }

        public IMetadataConstant DefaultValue => Dummy.Constant;
        public IMethodReference Getter { get; private set; }
        public bool HasDefaultValue => false;
        public bool IsRuntimeSpecial => false;
        public bool IsSpecialName => false;
        /// <summary>
        /// Taken from the getter's resolved method when a getter exists, otherwise from the
        /// setter's, so at least one accessor must be non-null when this is read.
        /// </summary>
        public IEnumerable<IParameterDefinition> Parameters => Getter != null ? Getter.ResolvedMethod.Parameters : Setter.ResolvedMethod.Parameters;
        public IMethodReference Setter { get; private set; }

        /// <summary>
        /// Follows the getter, then the setter, and falls back to Default when neither exists.
        /// </summary>
        public CallingConvention CallingConvention =>
            Getter != null ? Getter.CallingConvention :
            Setter != null ? Setter.CallingConvention :
            CallingConvention.Default;
        public bool IsStatic => false;
        IEnumerable<IParameterTypeInformation> ISignature.Parameters => Parameters;
        public IEnumerable<ICustomModifier> ReturnValueCustomModifiers => Enumerable.Empty<ICustomModifier>();
        public bool ReturnValueIsByRef => false;
        public bool ReturnValueIsModified => false;
        public ITypeReference Type { get; private set; }
        public ITypeDefinition ContainingTypeDefinition { get; private set; }
        public TypeMemberVisibility Visibility => TypeMemberVisibility.Public;
        public ITypeReference ContainingType => ContainingTypeDefinition;
        public ITypeDefinitionMember ResolvedTypeDefinitionMember => this;
        public IEnumerable<ICustomAttribute> Attributes => Enumerable.Empty<ICustomAttribute>();
        public void Dispatch(IMetadataVisitor visitor) { visitor.Visit((IPropertyDefinition)this); }
        /// <summary>
        /// Unlike the method class, this property supports only dispatch as a definition; dispatch
        /// as a reference throws.
        /// </summary>
        public void DispatchAsReference(IMetadataVisitor visitor) { throw new InvalidOperationException(); }
        public IEnumerable<ILocation> Locations => Enumerable.Empty<ILocation>();
        public IName Name { get; private set; }
        public ITypeDefinition Container => ContainingTypeDefinition;
        public IScope<ITypeDefinitionMember> ContainingScope => ContainingTypeDefinition;
        public IMetadataConstant Constant => Dummy.Constant;
    }
}
