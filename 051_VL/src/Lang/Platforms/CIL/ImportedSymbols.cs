/*
 * Wraps imported CIL type definitions as language type symbols, with separate classes for
 * primitive, numeric, string, delegate and all other ("foreign") types.
 * ImportedPrimitiveTypeSymbol maps the definition's primitive type code to an ElementKind and
 * builds a set of built-in operator definitions, then appends the operations its base class
 * produces. ImportedNumericTypeSymbol adds value ranges and a fixed list of types each number type
 * declares as its direct supertypes. ImportedFuncTypeSymbol gives delegate definitions a pin
 * layout of inputs followed by at most one output, and a name built from those counts. Every class
 * overrides both Dispatch methods, so visitors reach the overload for the most specific symbol
 * class.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.Immutable;
using Microsoft.Cci;
using VL.Core;
using VL.Lang.Symbols;
using VL.Model;
using VL.TypeImporter;

namespace VL.Lang.Platforms.CIL
{
    /// <summary>
    /// Symbol for a primitive CIL type. It always reports itself as built in with an immutable
    /// definition, and it cannot be instantiated with type arguments.
    /// </summary>
    internal class ImportedPrimitiveTypeSymbol : ImportedNamedTypeSymbol, IPrimitiveTypeSymbol
    {
        public ImportedPrimitiveTypeSymbol(ModuleSymbolSource symbolSource, INamespaceTypeDefinition typeDefinition, TIType importDescription)
            : base(symbolSource, typeDefinition, importDescription)
        {
        }

        public override bool IsBuiltIn => true;

        public override bool IsImmutableDefinition => true;

        /// <summary>
        /// Keeps the low five bits of Kind and casts them to System.TypeCode. Max and Min in the
        /// numeric subclass switch on this value, so their results are correct only if each
        /// ElementKind used here carries the matching TypeCode in those bits.
        /// </summary>
        public TypeCode TypeCode => (TypeCode)((ulong)Kind & 0x1F);

        /// <summary>
        /// Only the fourteen primitive codes listed get a kind. Any other code, such as IntPtr,
        /// Pointer or NotPrimitive, throws NotImplementedException.
        /// </summary>
        protected override ElementKind GetKind()
        {
            switch (Definition.TypeCode)
            {
                case PrimitiveTypeCode.Boolean: return ElementKind.BooleanType;
                case PrimitiveTypeCode.Char: return ElementKind.CharType;
                case PrimitiveTypeCode.Int8: return ElementKind.SByteType;
                case PrimitiveTypeCode.Float32: return ElementKind.Float32Type;
                case PrimitiveTypeCode.Float64: return ElementKind.Float64Type;
                case PrimitiveTypeCode.Int16: return ElementKind.Int16Type;
                case PrimitiveTypeCode.Int32: return ElementKind.Int32Type;
                case PrimitiveTypeCode.Int64: return ElementKind.Int64Type;
                case PrimitiveTypeCode.String: return ElementKind.StringType;
                case PrimitiveTypeCode.UInt8: return ElementKind.ByteType;
                case PrimitiveTypeCode.UInt16: return ElementKind.UInt16Type;
                case PrimitiveTypeCode.UInt32: return ElementKind.UInt32Type;
                case PrimitiveTypeCode.UInt64: return ElementKind.UInt64Type;
                case PrimitiveTypeCode.Void: return ElementKind.VoidType;
                default: throw new NotImplementedException();
            }
        }


        /// <summary>
        /// Iterator over the operator definitions for this primitive, chosen by its CIL type code.
        /// Every non-throwing branch ends by jumping to the Pointer case, so the base class
        /// operations always follow the built-in operators. Because the method yields lazily, the
        /// NotImplementedException in the default branch is raised only when the sequence is
        /// enumerated.
        /// </summary>
        protected override IEnumerable<IOperationDefinitionSymbol> CreateOperationDefinitions()
        {
            var host = this.Host;
            var platformType = host.PlatformType;
            var nameTable = host.NameTable;

            var type = Definition;
            switch (type.TypeCode)
            {
                // Boolean gets logical not, equality, inequality and the three bitwise operators,
                // but no arithmetic or ordering operators.
                case PrimitiveTypeCode.Boolean:
                    yield return Wrap(new BuiltInMethodDefinition(Host, type, nameTable.OpLogicalNot, null));
                    yield return Wrap(new BuiltInMethodDefinition(Host, type, nameTable.OpEquality, null));
                    yield return Wrap(new BuiltInMethodDefinition(Host, type, nameTable.OpInequality, null));
                    yield return Wrap(new BuiltInMethodDefinition(Host, type, nameTable.OpBitwiseOr, null));
                    yield return Wrap(new BuiltInMethodDefinition(Host, type, nameTable.OpBitwiseAnd, null));
                    yield return Wrap(new BuiltInMethodDefinition(Host, type, nameTable.OpExclusiveOr, null));
                    // Falls through to the shared tail, which appends the base class definitions.
                    goto case PrimitiveTypeCode.Pointer;

                // UInt64 gets the same list as the integer group below, except OpUnaryNegation.
                case PrimitiveTypeCode.UInt64:
                    yield return Wrap(new BuiltInMethodDefinition(Host, type, nameTable.OpUnaryPlus, null));
                    yield return Wrap(new BuiltInMethodDefinition(Host, type, nameTable.OpAddition, null));
                    yield return Wrap(new BuiltInMethodDefinition(Host, type, nameTable.OpSubtraction, null));
                    yield return Wrap(new BuiltInMethodDefinition(Host, type, nameTable.OpMultiply, null));
                    // The attribute shows integer division as a node named "DIV" that can be found
                    // under the tag "/". Wrap turns this attribute into a TIMember.
                    yield return Wrap(new BuiltInMethodDefinition(Host, type, nameTable.OpIntegerDivision, null), new NodeAttribute { Name = "DIV", Tags = "/" });
                    yield return Wrap(new BuiltInMethodDefinition(Host, type, nameTable.OpModulus, null));
                    yield return Wrap(new BuiltInMethodDefinition(Host, type, nameTable.OpEquality, null));
                    yield return Wrap(new BuiltInMethodDefinition(Host, type, nameTable.OpInequality, null));
                    yield return Wrap(new BuiltInMethodDefinition(Host, type, nameTable.OpLessThan, null));
                    yield return Wrap(new BuiltInMethodDefinition(Host, type, nameTable.OpLessThanOrEqual, null));
                    yield return Wrap(new BuiltInMethodDefinition(Host, type, nameTable.OpGreaterThan, null));
                    yield return Wrap(new BuiltInMethodDefinition(Host, type, nameTable.OpGreaterThanOrEqual, null));
                    yield return Wrap(new BuiltInMethodDefinition(Host, type, nameTable.OpOnesComplement, null));
                    yield return Wrap(new BuiltInMethodDefinition(Host, type, nameTable.OpBitwiseOr, null));
                    yield return Wrap(new BuiltInMethodDefinition(Host, type, nameTable.OpBitwiseAnd, null));
                    yield return Wrap(new BuiltInMethodDefinition(Host, type, nameTable.OpExclusiveOr, null));
                    yield return Wrap(new BuiltInMethodDefinition(Host, type, nameTable.OpLeftShift, null));
                    yield return Wrap(new BuiltInMethodDefinition(Host, type, nameTable.OpRightShift, null));
                    goto case PrimitiveTypeCode.Pointer;

                // These integer and char codes share one list: unary plus and minus, arithmetic,
                // comparisons, bitwise operators and shifts.
                case PrimitiveTypeCode.Int8:
                case PrimitiveTypeCode.Char:
                case PrimitiveTypeCode.UInt16:
                case PrimitiveTypeCode.Int16:
                case PrimitiveTypeCode.UInt32:
                case PrimitiveTypeCode.Int32:
                case PrimitiveTypeCode.Int64:
                case PrimitiveTypeCode.UInt8:
                    yield return Wrap(new BuiltInMethodDefinition(Host, type, nameTable.OpUnaryPlus, null));
                    yield return Wrap(new BuiltInMethodDefinition(Host, type, nameTable.OpUnaryNegation, null));
                    yield return Wrap(new BuiltInMethodDefinition(Host, type, nameTable.OpAddition, null));
                    yield return Wrap(new BuiltInMethodDefinition(Host, type, nameTable.OpSubtraction, null));
                    yield return Wrap(new BuiltInMethodDefinition(Host, type, nameTable.OpMultiply, null));
                    yield return Wrap(new BuiltInMethodDefinition(Host, type, nameTable.OpIntegerDivision, null), new NodeAttribute { Name = "DIV", Tags = "/" });
                    yield return Wrap(new BuiltInMethodDefinition(Host, type, nameTable.OpModulus, null));
                    yield return Wrap(new BuiltInMethodDefinition(Host, type, nameTable.OpEquality, null));
                    yield return Wrap(new BuiltInMethodDefinition(Host, type, nameTable.OpInequality, null));
                    yield return Wrap(new BuiltInMethodDefinition(Host, type, nameTable.OpLessThan, null));
                    yield return Wrap(new BuiltInMethodDefinition(Host, type, nameTable.OpLessThanOrEqual, null));
                    yield return Wrap(new BuiltInMethodDefinition(Host, type, nameTable.OpGreaterThan, null));
                    yield return Wrap(new BuiltInMethodDefinition(Host, type, nameTable.OpGreaterThanOrEqual, null));
                    yield return Wrap(new BuiltInMethodDefinition(Host, type, nameTable.OpOnesComplement, null));
                    yield return Wrap(new BuiltInMethodDefinition(Host, type, nameTable.OpBitwiseOr, null));
                    yield return Wrap(new BuiltInMethodDefinition(Host, type, nameTable.OpBitwiseAnd, null));
                    yield return Wrap(new BuiltInMethodDefinition(Host, type, nameTable.OpExclusiveOr, null));
                    yield return Wrap(new BuiltInMethodDefinition(Host, type, nameTable.OpLeftShift, null));
                    yield return Wrap(new BuiltInMethodDefinition(Host, type, nameTable.OpRightShift, null));
                    goto case PrimitiveTypeCode.Pointer;

                // Floats use OpDivision rather than OpIntegerDivision, and they get no bitwise,
                // complement or shift operators.
                case PrimitiveTypeCode.Float32:
                case PrimitiveTypeCode.Float64:
                    yield return Wrap(new BuiltInMethodDefinition(Host, type, nameTable.OpUnaryPlus, null));
                    yield return Wrap(new BuiltInMethodDefinition(Host, type, nameTable.OpUnaryNegation, null));
                    yield return Wrap(new BuiltInMethodDefinition(Host, type, nameTable.OpAddition, null));
                    yield return Wrap(new BuiltInMethodDefinition(Host, type, nameTable.OpEquality, null));
                    yield return Wrap(new BuiltInMethodDefinition(Host, type, nameTable.OpDivision, null));
                    yield return Wrap(new BuiltInMethodDefinition(Host, type, nameTable.OpGreaterThan, null));
                    yield return Wrap(new BuiltInMethodDefinition(Host, type, nameTable.OpGreaterThanOrEqual, null));
                    yield return Wrap(new BuiltInMethodDefinition(Host, type, nameTable.OpInequality, null));
                    yield return Wrap(new BuiltInMethodDefinition(Host, type, nameTable.OpLessThan, null));
                    yield return Wrap(new BuiltInMethodDefinition(Host, type, nameTable.OpLessThanOrEqual, null));
                    yield return Wrap(new BuiltInMethodDefinition(Host, type, nameTable.OpModulus, null));
                    yield return Wrap(new BuiltInMethodDefinition(Host, type, nameTable.OpMultiply, null));
                    yield return Wrap(new BuiltInMethodDefinition(Host, type, nameTable.OpSubtraction, null));
                    goto case PrimitiveTypeCode.Pointer;

                // NotPrimitive gets equality, inequality and the three bitwise operators before
                // the base class operations.
                case PrimitiveTypeCode.NotPrimitive:
                    yield return Wrap(new BuiltInMethodDefinition(Host, type, nameTable.OpEquality, null));
                    yield return Wrap(new BuiltInMethodDefinition(Host, type, nameTable.OpInequality, null));
                    yield return Wrap(new BuiltInMethodDefinition(Host, type, nameTable.OpBitwiseAnd, null));
                    yield return Wrap(new BuiltInMethodDefinition(Host, type, nameTable.OpBitwiseOr, null));
                    yield return Wrap(new BuiltInMethodDefinition(Host, type, nameTable.OpExclusiveOr, null));
                    goto case PrimitiveTypeCode.Pointer;

                // Shared tail. These codes add no built-in operators of their own and yield only
                // what the base class creates.
                case PrimitiveTypeCode.IntPtr:
                case PrimitiveTypeCode.Pointer:
                case PrimitiveTypeCode.Reference:
                case PrimitiveTypeCode.String:
                case PrimitiveTypeCode.UIntPtr:
                case PrimitiveTypeCode.Void:
                case PrimitiveTypeCode.Invalid:
                    foreach (var item in base.CreateOperationDefinitions())
                        yield return item;
                    break;
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Binds the built-in method to this type as an operation definition. When an attribute is
        /// given, it is wrapped in a new TIMember that has only NodeAttribute set; otherwise the
        /// import description passed on is null.
        /// </summary>
        IOperationDefinitionSymbol Wrap(BuiltInMethodDefinition method, NodeAttribute attribute = null)
        {
            return new ImportedMethodOperationDefinitionSymbol(this, method, attribute != null ? new TIMember { NodeAttribute = attribute } : null);
        }

        /// <summary>
        /// Primitive types take no type arguments, so any attempt to instantiate one throws.
        /// </summary>
        public override ConcreteTypeInstanceSymbol CreateInstance(IReadOnlyList<ITypeSymbol> arguments, IConcreteTypeSymbol containingType)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Double dispatch: the visitor's overload for this exact symbol class is chosen at compile
        /// time.
        /// </summary>
        public override T Dispatch<T>(ISymbolVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }

        public override T Dispatch<T>(ITypeVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }
    }

    /// <summary>
    /// Primitive symbol for number-like types. It adds the value range and the supertype list that
    /// describes which other number types this one counts as.
    /// </summary>
    internal sealed class ImportedNumericTypeSymbol : ImportedPrimitiveTypeSymbol, INumericTypeSymbol
    {
        public ImportedNumericTypeSymbol(ModuleSymbolSource symbolSource, INamespaceTypeDefinition typeDefinition, TIType importDescription)
            : base(symbolSource, typeDefinition, importDescription)
        {
        }

        /// <summary>
        /// Upper bound of the type as a double, chosen by TypeCode. Boolean counts as 1. Char and
        /// every other code not listed throw NotImplementedException.
        /// </summary>
        public double Max
        {
            get
            {
                switch (TypeCode)
                {
                    case TypeCode.Boolean: return 1;
                    case TypeCode.SByte: return 127;
                    case TypeCode.Byte: return 255;
                    case TypeCode.Int16: return 32767;
                    case TypeCode.UInt16: return 65535;
                    case TypeCode.Int32: return 2147483647;
                    case TypeCode.UInt32: return 4294967295;
                    // A double cannot hold 64-bit extremes exactly. The Int64 maximum comes back
                    // as 9223372036854775808, and the UInt64 maximum comes back as
                    // 18446744073709551616.
                    case TypeCode.Int64: return 9223372036854775807;
                    case TypeCode.UInt64: return 18446744073709551615;
                    case TypeCode.Single: return float.MaxValue;
                    case TypeCode.Double: return double.MaxValue;
                    default: throw new NotImplementedException();
                }
            }
        }

        /// <summary>
        /// Lower bound, the counterpart of Max. Boolean and the unsigned types return 0, and
        /// unlisted codes, Char included, throw.
        /// </summary>
        public double Min
        {
            get
            {
                switch (TypeCode)
                {
                    case TypeCode.Boolean: return 0;
                    case TypeCode.SByte: return -128;
                    case TypeCode.Byte: return 0;
                    case TypeCode.Int16: return -32768;
                    case TypeCode.UInt16: return 0;
                    case TypeCode.Int32: return -2147483648;
                    case TypeCode.UInt32: return 0;
                    case TypeCode.Int64: return -9223372036854775808;
                    case TypeCode.UInt64: return 0;
                    case TypeCode.Single: return float.MinValue;
                    case TypeCode.Double: return double.MinValue;
                    default: throw new NotImplementedException();
                }
            }
        }

        /// <summary>
        /// Declares, per type code, which runtime types this numeric type is a direct supertype of.
        /// The lists are not reduced to the nearest type. For example, Int32 yields Float32,
        /// Float64, Integer64 and UnsignedInteger64 directly, even though Float32 itself already
        /// lists Float64. Smaller types list more targets.
        /// </summary>
        protected override IEnumerable<IConcreteTypeSymbol> GetDirectSuperTypes()
        {
            var importer = Importer;
            var runtime = importer.SymbolHost;

            switch (Definition.TypeCode)
            {
                // Float64 is the top of the numeric chain and only points to Object.
                case PrimitiveTypeCode.Float64:
                    yield return runtime.Object;
                    break;

                case PrimitiveTypeCode.Float32:
                    yield return runtime.Float64;
                    break;

                // Int64 and UInt64 lead only to the two float types, not to each other.
                case PrimitiveTypeCode.Int64:
                case PrimitiveTypeCode.UInt64:
                    yield return runtime.Float32;
                    yield return runtime.Float64;
                    break;

                // Char and Int16 share a list. UInt16 below uses the same list and adds Char.
                case PrimitiveTypeCode.Char:
                case PrimitiveTypeCode.Int16:
                    yield return runtime.Float32;
                    yield return runtime.Float64;
                    yield return runtime.Integer64;
                    yield return runtime.UnsignedInteger64;
                    yield return runtime.Integer32;
                    yield return runtime.UnsignedInteger32;
                    break;

                case PrimitiveTypeCode.UInt16:
                    yield return runtime.Float32;
                    yield return runtime.Float64;
                    yield return runtime.Integer64;
                    yield return runtime.UnsignedInteger64;
                    yield return runtime.Integer32;
                    yield return runtime.UnsignedInteger32;
                    yield return runtime.Char;
                    break;

                case PrimitiveTypeCode.Int32:
                case PrimitiveTypeCode.UInt32:
                    yield return runtime.Float32;
                    yield return runtime.Float64;
                    yield return runtime.Integer64;
                    yield return runtime.UnsignedInteger64;
                    break;

                // Int8 and UInt8 yield nine types: every wider integer, Char and both 16-bit
                // integers.
                case PrimitiveTypeCode.Int8:
                case PrimitiveTypeCode.UInt8:
                    yield return runtime.Float32;
                    yield return runtime.Float64;
                    yield return runtime.Integer64;
                    yield return runtime.UnsignedInteger64;
                    yield return runtime.Integer32;
                    yield return runtime.UnsignedInteger32;
                    yield return runtime.Char;
                    yield return runtime.Integer16;
                    yield return runtime.UnsignedInteger16;
                    break;

                // Boolean yields eleven types, the Int8 list plus Byte and SignedByte, so it sits
                // below every other numeric type here.
                case PrimitiveTypeCode.Boolean:
                    yield return runtime.Float32;
                    yield return runtime.Float64;
                    yield return runtime.Integer64;
                    yield return runtime.UnsignedInteger64;
                    yield return runtime.Integer32;
                    yield return runtime.UnsignedInteger32;
                    yield return runtime.Char;
                    yield return runtime.Integer16;
                    yield return runtime.UnsignedInteger16;
                    yield return runtime.Byte;
                    yield return runtime.SignedByte;
                    break;

                // Codes with no list here keep the base class supertypes.
                default:
                    foreach (var item in base.GetDirectSuperTypes())
                        yield return item;
                    break;
            }
        }

        public override T Dispatch<T>(ISymbolVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }

        public override T Dispatch<T>(ITypeVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }
    }

    /// <summary>
    /// Primitive symbol for the string type. It always reports that it is not a file name.
    /// </summary>
    internal sealed class ImportedStringTypeSymbol : ImportedPrimitiveTypeSymbol, IStringTypeSymbol
    {
        public ImportedStringTypeSymbol(ModuleSymbolSource symbolSource, INamespaceTypeDefinition typeDefinition, TIType importDescription)
            : base(symbolSource, typeDefinition, importDescription)
        {
        }

        public bool IsFileName => false;

        public override T Dispatch<T>(ISymbolVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }

        public override T Dispatch<T>(ITypeVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }
    }

    internal sealed partial class ImportedFuncTypeSymbol : ImportedNamedTypeSymbol, IFuncTypeSymbol
    {
        bool? _isAction;
        bool? _isFunc;
        IOperationDefinitionSymbol _delegateRegionDefinition;

        public ImportedFuncTypeSymbol(ModuleSymbolSource symbolSource, INamespaceTypeDefinition typeDefinition, TIType importDescription)
            : base(symbolSource, typeDefinition, importDescription)
        {
        }

        public override bool IsBuiltIn => IsAction || IsFunc;

        /// <summary>
        /// An Action uses all generic parameters as inputs. Otherwise the last parameter is taken
        /// as the result. For example, a delegate with three generic parameters that is not an
        /// Action has InputCount 2 and OutputCount 1.
        /// </summary>
        public int InputCount => IsAction ? Definition.GenericParameterCount : Definition.GenericParameterCount - 1;
        public IEnumerable<ITypeSymbol> InputTypes => Parameters.Take(InputCount);

        public int OutputCount => IsAction ? 0 : 1;
        /// <summary>
        /// For a non-Action, the output is the last entry of Parameters. PinTypes therefore lists
        /// the inputs first and the output last, in parameter order.
        /// </summary>
        public IEnumerable<ITypeSymbol> OutputTypes => IsAction ? Enumerable.Empty<ITypeSymbol>() : Parameters.TakeLast(1);

        public int PinCount => InputCount + OutputCount;
        public IReadOnlyList<ITypeSymbol> PinTypes => Parameters;

        /// <summary>
        /// The explicit interface implementation always returns null, whatever the definition
        /// behind this symbol is.
        /// </summary>
        IFuncTypeSymbol IFuncTypeSymbol.Definition => null;

        /// <summary>
        /// containingType is not passed on. The instance is built only from this definition and the
        /// arguments.
        /// </summary>
        public override ConcreteTypeInstanceSymbol CreateInstance(IReadOnlyList<ITypeSymbol> arguments, IConcreteTypeSymbol containingType)
        {
            return new FuncTypeInstanceSymbol(this, arguments);
        }

        public override T Dispatch<T>(ISymbolVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }

        public override T Dispatch<T>(ITypeVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }

        /// <summary>
        /// Adds nothing of its own and forwards to the base class operation definitions.
        /// </summary>
        protected override IEnumerable<IOperationDefinitionSymbol> CreateOperationDefinitions()
        {
            return base.CreateOperationDefinitions();
        }

        /// <summary>
        /// Action and Func definitions get a name built from their pin counts. For example, a
        /// delegate with two inputs and one output is named "Delegate (2 -&gt; 1)". The string
        /// becomes a NameAndVersion through conversion. Every other definition keeps the base name.
        /// </summary>
        protected override NameAndVersion GetName()
        {
            if (IsAction || IsFunc)
                return $"Delegate ({InputCount} -> {OutputCount})";

            return base.GetName();
        }
    }

    /// <summary>
    /// Symbol for imported types that fit none of the special cases above. Unlike the other classes
    /// here, it accepts any INamedTypeDefinition, not only namespace type definitions.
    /// </summary>
    internal sealed class ImportedForeignTypeSymbol : ImportedNamedTypeSymbol, IForeignTypeSymbol
    {
        public ImportedForeignTypeSymbol(ModuleSymbolSource symbolSource, INamedTypeDefinition typeDefinition, TIType importDescription)
            : base(symbolSource, typeDefinition, importDescription)
        {
        }

        /// <summary>
        /// Unlike the delegate symbol, this passes containingType on to the instance it creates.
        /// </summary>
        public override ConcreteTypeInstanceSymbol CreateInstance(IReadOnlyList<ITypeSymbol> arguments, IConcreteTypeSymbol containingType)
        {
            return new ForeignTypeInstanceSymbol(this, arguments, containingType);
        }

        public override T Dispatch<T>(ISymbolVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }

        public override T Dispatch<T>(ITypeVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }
    }
}
