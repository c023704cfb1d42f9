namespace VL.Model
{
    /// <summary>
    /// Code generation options for nodes.
    /// </summary>
    /// <param name="IgnoreDependentElements">Avoids code generation of dependent elements. This can be handy to avoid going into the body of nodes as they don't get inlined.</param>
    /// <param name="SimplifyNodeReferences">Will handle inlined nodes different in order to get simpler code. Not active for inlined nodes.</param>
    public record class CompileOptions(
        bool IgnoreDependentElements = false,
        bool SimplifyNodeReferences = false)
    {
        /// <summary>
        /// Shared instance with both options off. Records are changed through with-expressions,
        /// which make a copy, so this instance stays as it is.
        /// </summary>
        public static readonly CompileOptions Default = new CompileOptions();
    }
}
