/*
 * Presents a pad symbol as a private static field in the CCI metadata model, so that a constant
 * can be emitted as a field of its containing type. Almost every metadata member returns a fixed
 * answer. The field is not a compile-time constant, not read-only and not mapped, has offset zero,
 * and uses the dummy constant and the dummy marshalling information. The field type is resolved
 * lazily from the pad symbol's type through the containing type's generic parameter map. The name
 * is made unique through the name provider and carries a fixed prefix.
 */
using System.Reflection;
using Microsoft.Cci;
using Microsoft.Cci.MutableCodeModel;
using System.Collections.Generic;
using System.Collections.Immutable;
using VL.Lang.Symbols;
using VL.Model;
using System;
using VL.Model.ConstantValues;
using System.Linq;

namespace VL.Lang.Platforms.CIL.Cci
{
    /// <summary>
    /// A field definition that can be used to import constant fields
    /// </summary>
    internal sealed class PatchedConstantFieldDefinition : PatchedTypeDefinitionMember, IFieldDefinition
    {
        public new IPadSymbol MemberSymbol => (IPadSymbol)base.MemberSymbol;

        public new FieldInfo ClrDefinition => base.ClrDefinition as FieldInfo;

        /// <summary>
        /// Falls back to an empty map when there is no containing type definition, so that Type can
        /// still be resolved in that case.
        /// </summary>
        public IReadOnlyDictionary<ITypeParameterSymbol, IGenericParameter> ParameterMap => ContainingTypeDefinition?.ParameterMap ?? ImmutableDictionary<ITypeParameterSymbol, IGenericParameter>.Empty;

        public PatchedConstantFieldDefinition(CilDocument document, INamedTypeDefinition containingTypeDefinition, NameProvider nameProvider, IPadSymbol padSymbol) : 
            base(document, containingTypeDefinition, padSymbol)
        {
            this.NameProvider = nameProvider;
        }

        public uint BitLength { get { return 0; } }
        public IMetadataConstant CompileTimeValue { get { return Dummy.Constant; } }
        public IMetadataConstant Constant { get { return CompileTimeValue; } }
        public IEnumerable<ICustomModifier> CustomModifiers { get { return Enumerable.Empty<ICustomModifier>(); } }
        public ISectionBlock FieldMapping { get { return Dummy.SectionBlock; } }
        public bool IsBitField { get { return false; } }
        /// <summary>
        /// Reports false even though the field backs a constant, so no literal value is attached to
        /// the field; CompileTimeValue and Constant both return the dummy constant.
        /// </summary>
        public bool IsCompileTimeConstant { get { return false; } }
        public override bool IsDebug => false;
        public bool IsMapped { get { return false; } }
        public bool IsMarshalledExplicitly { get { return false; } }
        public bool IsModified { get { return false; } }
        public bool IsNotSerialized { get { return false; } }
        public bool IsReadOnly { get { return false; } }
        public bool IsRuntimeSpecial { get { return false; } }
        public bool IsSpecialName { get { return false; } }
        public bool IsStatic { get { return true; } }
        public IMarshallingInformation MarshallingInformation { get { return Dummy.MarshallingInformation; } }
        public override NameProvider NameProvider { get; }
        public uint Offset { get { return 0; } }
        public IFieldDefinition ResolvedField { get { return this; } }
        public int SequenceNumber { get { return 0; } }
        ITypeReference FType;
        /// <summary>
        /// The type is resolved on first read and kept in FType, so later reads skip the
        /// compilation lookup.
        /// </summary>
        public ITypeReference Type => InterlockedHelper.CacheNoLock(ref FType, () => Compilation.GetCciType(MemberSymbol.Type, ParameterMap));
        public override TypeMemberVisibility Visibility => TypeMemberVisibility.Private;

        public override void Dispatch(IMetadataVisitor visitor) => visitor.Visit((IFieldDefinition)this);
        public override void DispatchAsReference(IMetadataVisitor visitor) => visitor.Visit((IFieldReference)this);
        protected override uint CreateInternedKey() => Host.InternFactory.GetFieldInternedKey(this);
        /// <summary>
        /// Prefixes the pad's textual name with "__const__" and asks the name provider for a unique
        /// name built from it.
        /// </summary>
        protected override IName CreateName() => NameProvider.GetUniqueName("__const__" + MemberSymbol.GetNameForTextualCode());
        protected override MemberInfo GetClrDefinition() => Compilation.GetClrField(this);
    }
}
