using System;

namespace VL.Lang.Symbols
{
    /// <summary>
    /// Event args for the new compilation event
    /// </summary>
    /// <typeparam name="TCompilation">Type of the Roslyn or VL compilation</typeparam>
    public class CompilationEventArgs<TCompilation> : EventArgs
    {
        /// <summary>
        /// Either a Roslyn or a VL Compilation
        /// </summary>
        public readonly TCompilation Compilation;

        /// <summary>
        /// Create new instance
        /// </summary>
        public CompilationEventArgs(TCompilation compilation)
        {
            // The compilation is stored as given, without checking for null.
            Compilation = compilation;
        }
    }
}
