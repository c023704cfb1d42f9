namespace VL.Lang.Platforms.CIL
{
    using Microsoft.Cci;
    using VL.Core;

    /// <summary>
    /// Common interface for all types for imported method parameters
    /// </summary>
    public interface IImportedParameterDefinition
    {
        /// <summary>
        /// The imported parameter itself
        /// </summary>
        IParameterDefinition ImportedParameter { get; }

        /// <summary>
        /// The <see cref="PinAttribute"/> custom-attribute attached to the imported parameter (if any)
        /// </summary>
        PinAttribute PinAttribute { get; }
    }
}
