/*
 * Provides a shared base for members of an emitted type, such as patched fields. It keeps the
 * containing type, the member symbol and the name, all fixed at construction. The constructor
 * rejects a blank name before it stores anything. Each ITypeDefinitionMember view of the container
 * returns the same containing type. Subclasses must supply IsDebug and Visibility.
 */
using Microsoft.Cci;
using VL.Core;
using VL.Lang.Symbols;

namespace VL.Lang.Platforms.CIL.Cci
{
    abstract class PatchedTypeDefinitionMember : PatchedDefinition, ITypeDefinitionMember
    {
        /// <summary>
        /// Readonly and set only in the constructor, so a member never moves to another type.
        /// </summary>
        protected readonly IEmittedTypeDefinition FContainingTypeDefinition;

        public PatchedTypeDefinitionMember(CilDocument document, IEmittedTypeDefinition containingTypeDefinition, INamedSymbol memberSymbol, IName name) 
            : base(document, memberSymbol)
        {
            // A name whose value is null, empty or only whitespace raises an ArgumentException
            // here. A null name itself fails earlier, when Value is read.
            if (string.IsNullOrWhiteSpace(name.Value))
                throw new System.ArgumentException("Name must not be empty.", nameof(name));
            this.FContainingTypeDefinition = containingTypeDefinition;
            // The symbol is kept here as well as being passed to the base, and subclasses cast
            // this property to narrower symbol types.
            this.MemberSymbol = memberSymbol;
            this.Name = name;
        }

        public IEmittedTypeDefinition ContainingTypeDefinition => FContainingTypeDefinition;

        public INamedSymbol MemberSymbol { get; }

        ITypeDefinition IContainerMember<ITypeDefinition>.Container => FContainingTypeDefinition;

        IScope<ITypeDefinitionMember> IScopeMember<IScope<ITypeDefinitionMember>>.ContainingScope => FContainingTypeDefinition;

        ITypeReference ITypeMemberReference.ContainingType => FContainingTypeDefinition;

        ITypeDefinition ITypeDefinitionMember.ContainingTypeDefinition => FContainingTypeDefinition;

        public IName Name { get; }

        public ITypeDefinitionMember ResolvedTypeDefinitionMember => this;

        public abstract bool IsDebug { get; }

        public abstract TypeMemberVisibility Visibility { get; }

        public override string ToString()
        {
            var signature = MemberHelper.GetMemberSignature(this, NameFormattingOptions.ModuleQualifiedTypeName | NameFormattingOptions.SmartTypeName | NameFormattingOptions.SmartNamespaceName | NameFormattingOptions.TypeParameters | NameFormattingOptions.TypeConstraints);
            // Adds the compilation's Age so that members from different compilations show up as
            // distinct in debug output.
            return $"{signature} (Patched, Compilation {Compilation.Age})";
        }
    }
}
