namespace VL.Lang.Platforms.CIL
{
    using Microsoft.Cci;
    using VL.Core;

    /// <summary>
    /// Common interface for all types of imported methods
    /// </summary>
    public interface IImportedMethodDefinition : IImportedTypeDefinitionMember
    {
        /// <summary>
        /// The imported method itself
        /// </summary>
        IMethodDefinition ImportedMethod { get; }

        /// <summary>
        /// The <see cref="PinAttribute"/> custom-attribute attached to the method's return-value (if any)
        /// </summary>
        PinAttribute ReturnValuePinAttribute { get; }
    }
}
