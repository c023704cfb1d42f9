/*
 * Stands for a top-level type of the emitted document and places itself in a namespace while it is
 * being built. The constructor finds or creates the unit namespace for the symbol's parent
 * category and adds this type to that namespace's members. Creating an instance therefore changes
 * the document. Every interface view of the containing namespace or scope returns that one
 * namespace. The type is always public, and it carries no attributes for any implemented
 * interface.
 */
using Microsoft.Cci;
using Microsoft.Cci.MutableCodeModel;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using VL.Lang.Symbols;
using VL.Model;

namespace VL.Lang.Platforms.CIL.Cci
{
    sealed class PatchedNamespaceTypeDefinition : PatchedNamedTypeDefinition, INamespaceTypeDefinition
    {
        /// <summary>
        /// Assigned only in the constructor and never replaced.
        /// </summary>
        UnitNamespace FContainingUnitNamespace;

        public PatchedNamespaceTypeDefinition(CilDocument document, IConcreteTypeSymbol typeSymbol, IEnumerable<IOperationDefinitionSymbol> operations) 
            : base(document, typeSymbol, operations)
        {
            // Types whose symbols share a parent category get the same namespace object. This line
            // needs DefinitionSymbol, which is available once the base constructor has run.
            this.FContainingUnitNamespace = Document.GetOrAddNamespace(DefinitionSymbol.ParentCategory);
            // Adding the type to Members is what makes it reachable from the namespace.
            this.FContainingUnitNamespace.Members.Add(this);
        }

        public IUnitNamespace ContainingUnitNamespace => FContainingUnitNamespace;

        public bool IsPublic => true; // The class must be public so that we can see dependencies to it

        public bool IsForeignObject => false;

        public bool KeepDistinctFromDefinition => false;

        INamespaceDefinition INamespaceMember.ContainingNamespace => ContainingUnitNamespace;

        INamespaceDefinition IContainerMember<INamespaceDefinition>.Container => ContainingUnitNamespace;

        IScope<INamespaceMember> IScopeMember<IScope<INamespaceMember>>.ContainingScope => ContainingUnitNamespace;

        IUnitNamespaceReference INamespaceTypeReference.ContainingUnitNamespace => ContainingUnitNamespace;

        INamespaceTypeDefinition INamespaceTypeReference.ResolvedType => this;

        /// <summary>
        /// Gives an empty sequence for any interface passed in.
        /// </summary>
        IEnumerable<ICustomAttribute> INamespaceTypeDefinition.AttributesFor(ITypeReference implementedInterface) => Enumerable.Empty<ICustomAttribute>();

        public override void Dispatch(IMetadataVisitor visitor) => visitor.Visit(this);

        /// <summary>
        /// Uses the INamespaceTypeReference overload, while Dispatch visits this object as a
        /// definition.
        /// </summary>
        public override void DispatchAsReference(IMetadataVisitor visitor) => visitor.Visit(this as INamespaceTypeReference);

        protected override MemberInfo GetClrDefinition() => Compilation.GetClrType(this);
    }
}
