using System.Collections.Generic;
using Microsoft.Cci;
using VL.Core;
using VL.Lang.Symbols;

namespace VL.Lang.Platforms.CIL
{
    /// <summary>
    /// Common interface for all types of imported type-members i.e. constructors, get/set-methods, fields and properties
    /// </summary>
    public interface IImportedTypeDefinitionMember
    {
        /// <summary>
        /// The imported type-member
        /// </summary>
        ITypeDefinitionMember ImportedMember { get; }

        /// <summary>
        /// The <see cref="NodeAttribute"/> custom-attribute attached directly to the imported type-member
        /// </summary>
        NodeAttribute NodeAttribute { get; }

        /// <summary>
        /// The set of operations that have been exported to act on or produce instances of the exported-type corresponding to this imported type-member
        /// </summary>
        IEnumerable<OperationDefinition> ExportedOperations { get; }

        /// <summary>
        /// Is this a built-in type-member i.e. provided by a pre-compiled VL-specific assembly?
        /// </summary>
        bool IsBuiltIn { get; }
    }
}
