using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Cci;
using Microsoft.Cci.MutableCodeModel;
using VL.Lang.Symbols;
using VL.Model;

namespace VL.Lang.Platforms.CIL.Cci
{
    using Cci = Microsoft.Cci.MutableCodeModel;
    using Reflection = System.Reflection;

    /// <summary>
    /// Represents a method or closure parameter.
    /// </summary>
    sealed class PatchedParameterDefinition : PatchedReference, IParameterDefinition
    {
        public PatchedParameterDefinition(
            PatchedMethodDefinition containingMethod,
            IPinDefinitionSymbol pinDefinitionSymbol, 
            ushort index)
            : base(containingMethod.Document, pinDefinitionSymbol)
        {
            this.ContainingMethod = containingMethod;
            this.Index = index;
        }

        public new IPinDefinitionSymbol DefinitionSymbol => (IPinDefinitionSymbol)base.DefinitionSymbol;

        public PatchedMethodDefinition ContainingMethod { get; }

        public override IDefinitionSymbol TopLevelDefinitionSymbol => ContainingMethod.TopLevelDefinitionSymbol;

        /// <summary>
        /// Constant and DefaultValue are the same cached value, so both report a Dummy when there
        /// is no usable default.
        /// </summary>
        public IMetadataConstant Constant => DefaultValue;
        public ISignature ContainingSignature => ContainingMethod;
        public IEnumerable<ICustomModifier> CustomModifiers => Enumerable.Empty<ICustomModifier>();
        
        /// <summary>
        /// The default value of this parameter definition.
        /// </summary>
        /// <remarks>
        /// Will be a <see cref="Dummy"/> if one is absent.
        /// </remarks>
        public IMetadataConstant DefaultValue => this.FDefaultValue.CacheNoLock(GetDefaultValue);
        private IMetadataConstant FDefaultValue;

        /// <summary>
        /// True if a default value exists.
        /// </summary>
        public bool HasDefaultValue => !(this.DefaultValue is Dummy);

        /// <summary>
        /// The zero based position of the parameter in the parameter list of the containing signature or method.
        /// </summary>
        public ushort Index { get; }

        /// <summary>
        /// True if the parameter is an output parameter.
        /// </summary>
        public bool IsByReference => this.IsOut;

        /// <summary>
        /// Allows the optimization of passing the parameter by reference, rather than by value.
        /// </summary>
        public bool IsIn => false;

        /// <summary>
        /// True if the parameter has explicit marshalling information.
        /// </summary>
        public bool IsMarshalledExplicitly => false;

        /// <summary>
        /// True if the parameter has custom modifiers.
        /// </summary>
        public bool IsModified => false;

        /// <summary>
        /// Whether the parameter is an optional parameter.
        /// </summary>
        public bool IsOptional => false;

        /// <summary>
        /// Parameter of a method intended for returning data to the caller.
        /// </summary>
        public bool IsOut => DefinitionSymbol.IsOutput;

        /// <summary>
        /// Parameter that returns an array of additional parameters that are passed from the caller. There is no more than one parameter with this value for any method.
        /// </summary>
        public bool IsParameterArray => false;

        /// <summary>
        /// This field is set if <see cref="IParameterDefinition.IsMarshalledExplicitly"/> is true.
        /// </summary>
        public IMarshallingInformation MarshallingInformation => Dummy.MarshallingInformation;

        /// <summary>
        /// The name of the parameter.
        /// </summary>
        public IName Name
        {
            // The name is computed once and cached; later changes to the symbol's name are not
            // picked up.
            get => (this.FName ?? (this.FName = Host.NameTable.GetNameFor(DefinitionSymbol.GetNameForTextualCode())));
        }
        private IName FName;

        /// <summary>
        /// Non dummy only if <see cref="IParameterDefinition.IsParameterArray"/> is true.
        /// </summary>
        public ITypeReference ParamArrayElementType => Dummy.TypeReference;

        /// <summary>
        /// The type of the argument.
        /// </summary>
        public ITypeReference Type
        {
            // Generic parameters of the symbol are resolved through the containing method's
            // parameter map, so the method must be set up before the type is first read.
            get => this.FType ?? (this.FType = Compilation.GetCciType(this.DefinitionSymbol.Type, ContainingMethod.ParameterMap));
        }
        private ITypeReference FType;

        protected override uint CreateInternedKey()
        {
            // Every parameter returns the same interned key.
            return 0;
        }

        public override void Dispatch(IMetadataVisitor visitor)
        {
            visitor.Visit(this);
        }

        public override void DispatchAsReference(IMetadataVisitor visitor)
        {
            visitor.Visit(this);
        }

        public override string ToString()
        {
            var result = this.Name.Value;
            // A parameter whose name has a null value prints as ":no name".
            if (result != null)
                return result;
            else
                return ":no name";
        }

        private IMetadataConstant GetDefaultValue()
        {
            var defaultValue = DefinitionSymbol.DefaultValue;
            // Metadata can only store defaults of compile-time constant types, so defaults for any
            // other type, unused defaults and dummy defaults are all dropped.
            if (defaultValue.IsNotDummy() && !defaultValue.IsUnused && TypeHelper.IsCompileTimeConstantType(Type))
            {
                // The constant's type comes from the default value's own symbol type, which may
                // differ from the parameter type.
                return new Cci.MetadataConstant { Value = defaultValue.GetClrValue(Compilation), Type = Compilation.GetCciType(defaultValue.Type, ContainingMethod.ParameterMap)  };
            }
            else
            {
                // A Dummy here makes HasDefaultValue false.
                return Dummy.Constant;
            }
        }
    }
}
