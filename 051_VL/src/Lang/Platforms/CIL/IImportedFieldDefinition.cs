using Microsoft.Cci;

namespace VL.Lang.Platforms.CIL
{
    /// <summary>
    /// Common interface for all types of imported fields
    /// </summary>
    public interface IImportedFieldDefinition : IImportedTypeDefinitionMember
    {
        /// <summary>
        /// The imported field itself
        /// </summary>
        IFieldDefinition ImportedField { get; }
    }
}
