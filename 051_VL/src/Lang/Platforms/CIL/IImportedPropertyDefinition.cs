using Microsoft.Cci;

namespace VL.Lang.Platforms.CIL
{
    /// <summary>
    /// Common interface for all types of imported properties
    /// </summary>
    public interface IImportedPropertyDefinition : IImportedTypeDefinitionMember
    {
        /// <summary>
        /// The imported property itself
        /// </summary>
        IPropertyDefinition ImportedProperty { get; }
    }
}
