/*
 * Describes one field of an emitted type to the CCI metadata model, using a field symbol as its
 * source. Nearly every metadata property is fixed: there is no constant, bit field, mapping,
 * marshalling or custom modifier, and visibility is always public. Only IsStatic, IsReadOnly, Type
 * and IsDisposable vary, and they come from the symbol or the containing type. Type and
 * IsDisposable are worked out on first read and then cached, and IsDisposable resolves Type to do
 * its check. Attribute arguments add an IsManaged flag to the base set, and the matching CLR field
 * comes from the compilation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Microsoft.Cci;
using Microsoft.Cci.MutableCodeModel;
using VL.Lang.Symbols;
using VL.Model;

namespace VL.Lang.Platforms.CIL.Cci
{
    sealed class PatchedFieldDefinition : PatchedTypeDefinitionMember, IFieldDefinition
    {
        /// <summary>
        /// Holds nothing until Type is first read, then keeps the translated type reference.
        /// </summary>
        ITypeReference FType;
        /// <summary>
        /// Null means IsDisposable has not been computed yet.
        /// </summary>
        bool? FIsDisposable;

        public PatchedFieldDefinition(IEmittedTypeDefinition containingTypeDefinition, IFieldDefinitionSymbol fieldSymbol, IName name) 
            : base(containingTypeDefinition.Document, containingTypeDefinition, fieldSymbol, name)
        {
        }

        /// <summary>
        /// The constructor always passes an IFieldDefinitionSymbol to the base, so this cast holds.
        /// </summary>
        public new IFieldDefinitionSymbol MemberSymbol => (IFieldDefinitionSymbol)base.MemberSymbol;

        /// <summary>
        /// Returns null rather than throwing when the base CLR definition is not a FieldInfo.
        /// </summary>
        public new FieldInfo ClrDefinition => base.ClrDefinition as FieldInfo;

        public override IDefinitionSymbol TopLevelDefinitionSymbol
        {
            get
            {
                return PatchAndDataflowHelpers.GetTopLevelDefinition(MemberSymbol);
            }
        }

        public uint BitLength => 0;

        public IMetadataConstant CompileTimeValue => Dummy.Constant;

        /// <summary>
        /// Returns the same value as CompileTimeValue, so both report the dummy constant.
        /// </summary>
        public IMetadataConstant Constant => CompileTimeValue;

        public IEnumerable<ICustomModifier> CustomModifiers => Enumerable.Empty<ICustomModifier>();

        public ISectionBlock FieldMapping => Dummy.SectionBlock;

        public bool IsBitField => false;

        public bool IsCompileTimeConstant => false;

        public override bool IsDebug => false;

        /// <summary>
        /// A field whose symbol is unused is never reported as disposable, even if its type
        /// implements the host's disposable interface. Otherwise Type is resolved and checked
        /// against that interface. The result is stored in FIsDisposable after the first read.
        /// </summary>
        public bool IsDisposable => InterlockedHelper.CacheNoLock(ref FIsDisposable, () => !MemberSymbol.IsUnused 
            && TypeHelper.Type1ImplementsType2(Type.ResolvedType, Host.DisposableInterfaceType, true));

        public bool IsMapped => false;

        public bool IsMarshalledExplicitly => false;

        public bool IsModified => false;

        public bool IsNotSerialized => false;

        /// <summary>
        /// A field counts as read-only exactly when its containing type is immutable, whatever the
        /// field symbol says.
        /// </summary>
        public bool IsReadOnly => ContainingTypeDefinition.IsImmutable;

        public bool IsRuntimeSpecial => false;

        public bool IsSpecialName => false;

        public bool IsStatic => MemberSymbol.IsStatic;

        public IMarshallingInformation MarshallingInformation => Dummy.MarshallingInformation;

        public override NameProvider NameProvider => ContainingTypeDefinition.NameProvider;

        public uint Offset => 0;

        public IFieldDefinition ResolvedField => this;

        public int SequenceNumber => 0;

        /// <summary>
        /// Turns the symbol's type into a CCI type reference with the help of the containing type's
        /// parameter map, and caches the result in FType.
        /// </summary>
        public ITypeReference Type => InterlockedHelper.CacheNoLock(ref FType, () => Compilation.GetCciType(MemberSymbol.Type, ContainingTypeDefinition.ParameterMap, Host.PlatformType.SystemObject));

        /// <summary>
        /// Each patched field is emitted public, whatever the symbol declares.
        /// </summary>
        public override TypeMemberVisibility Visibility => TypeMemberVisibility.Public;

        public override void Dispatch(IMetadataVisitor visitor) => visitor.Visit(this);

        /// <summary>
        /// Uses the IFieldReference overload, while Dispatch visits this object as a definition.
        /// </summary>
        public override void DispatchAsReference(IMetadataVisitor visitor) => visitor.Visit(this as IFieldReference);

        protected override uint CreateInternedKey() => Host.InternFactory.GetFieldInternedKey(this);

        /// <summary>
        /// The base arguments come first. An IsManaged argument with the value true is added only
        /// when the symbol is managed, so a false value is never written.
        /// </summary>
        protected override IEnumerable<IMetadataNamedArgument> CreateElementAttributeArguments()
        {
            foreach (var x in base.CreateElementAttributeArguments())
                yield return x;

            if (MemberSymbol.IsManaged)
                yield return new MetadataNamedArgument()
                {
                    ArgumentName = Host.NameTable.GetNameFor("IsManaged"),
                    ArgumentValue = new MetadataConstant() { Value = MemberSymbol.IsManaged, Type = Host.PlatformType.SystemBoolean },
                    Type = Host.PlatformType.SystemBoolean,
                };
        }

        protected override MemberInfo GetClrDefinition() => Compilation.GetClrField(this);
    }
}
