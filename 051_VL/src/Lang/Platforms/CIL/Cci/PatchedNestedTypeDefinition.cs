/*
 * Stands for a type nested inside another emitted type. It uses its container's document, and the
 * container is fixed when the object is built. Every container, scope and containing-type view
 * returns that same containing type. The nested type is always public and does not set
 * DoesNotInheritGenericParameters, so it inherits its container's generic parameters.
 */
using Microsoft.Cci;
using Microsoft.Cci.MutableCodeModel;
using System.Collections.Generic;
using System.Reflection;
using VL.Lang.Symbols;
using VL.Model;

namespace VL.Lang.Platforms.CIL.Cci
{
    sealed class PatchedNestedTypeDefinition : PatchedNamedTypeDefinition, INestedTypeDefinition
    {
        public PatchedNestedTypeDefinition(IEmittedTypeDefinition containingType, IConcreteTypeSymbol typeSymbol, IEnumerable<IOperationDefinitionSymbol> operations)
            : base(containingType.Document, typeSymbol, operations)
        {
            // This is assigned after the base constructor returns, so the base constructor cannot
            // read ContainingTypeDefinition.
            this.ContainingTypeDefinition = containingType;
        }

        public ITypeDefinition Container => ContainingTypeDefinition;

        public IScope<ITypeDefinitionMember> ContainingScope => ContainingTypeDefinition;

        public ITypeReference ContainingType => ContainingTypeDefinition;

        public IEmittedTypeDefinition ContainingTypeDefinition { get; }

        /// <summary>
        /// Left false, so in CCI terms the nested type inherits its container's generic parameters.
        /// </summary>
        public bool DoesNotInheritGenericParameters => false;

        public ITypeDefinitionMember ResolvedTypeDefinitionMember => this;

        public TypeMemberVisibility Visibility => TypeMemberVisibility.Public;

        ITypeDefinition ITypeDefinitionMember.ContainingTypeDefinition => ContainingTypeDefinition;

        INestedTypeDefinition INestedTypeReference.ResolvedType => this;

        public override void Dispatch(IMetadataVisitor visitor) => visitor.Visit(this);

        /// <summary>
        /// Uses the INestedTypeReference overload, while Dispatch visits this object as a
        /// definition.
        /// </summary>
        public override void DispatchAsReference(IMetadataVisitor visitor) => visitor.Visit(this as INestedTypeReference);

        protected override MemberInfo GetClrDefinition() => Compilation.GetClrType(this);
    }
}
