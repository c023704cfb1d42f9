namespace VL.Lang.Platforms.CIL
{
    using System.Collections.Generic;
    using Microsoft.Cci;
    using VL.Core;
    using VL.Lang.Symbols;

    /// <summary>
    /// Common interface for all types of imported types
    /// </summary>
    public interface IImportedTypeDefinition
    {
        /// <summary>
        /// The imported type
        /// </summary>
        ITypeDefinition ImportedType { get; }

        /// <summary>
        /// The <see cref="TypeAttribute"/> custom-attribute attached to the imported type (if any)
        /// </summary>
        TypeAttribute TypeAttribute { get; }

        /// <summary>
        /// The exported VL type representing the imported type
        /// </summary>
        ConcreteType ExportedType { get; }

        /// <summary>
        /// The exported VL type representing the instance of the imported type (only valid for reference-types i.e. classes)
        /// The VL type of the static interface of reference types give access to static members only;
        /// the VL type of the instance interface gives access to instance-members
        /// For value-types (i.e. structs) this member is undefined
        /// </summary>
        ConcreteType ExportedInstanceType { get; }

        /// <summary>
        /// Method used for restoring an instance of the imported type (only valid for value-types i.e. structs)
        /// For reference-types (i.e. classes) this member returns <docref name="Microsoft.Cci.Dummy.MethodReference"/>
        /// </summary>
        IMethodReference RestoreMethod { get; }

        /// <summary>
        /// Is this a built-in type i.e. provided by a pre-compiled VL-specific assembly?
        /// </summary>
        bool IsBuiltIn { get; }

        /// <summary>
        /// Has the whole type-structure been imported? I.e. have all members (including fields) been imported?
        /// Types that are be an instance of an <docref name="ExportableType" /> have this properties set to <docref name="False" />,
        /// because they are defined by some system-library without access to the actual defintion
        /// </summary>
        bool IsFullyImported { get; }

        /// <summary>
        /// Returns member-definitions for all imported members of the imported type
        /// </summary>
        IEnumerable<IImportedTypeDefinitionMember> GetImportedMembers();

        /// <summary>
        /// Every patch-node requires a member to get the default value for the node or its output-parameters
        /// For the rest it doesn't matter what even if it's undefined
        /// </summary>
        ITypeMemberReference DefaultValueProvider { get; }

        /// <summary>
        /// The collection of custom-attributes defining the patch-node stereotypes for which this imported type
        /// should be used. If it's empty, the member isn't used at all
        /// </summary>
        IEnumerable<NodeAttribute> ProcessNodeAttributes { get; }
    }
}
