using VL.Lang.Symbols;

namespace VL.Lang.Platforms.Roslyn
{
    static class FragmentSymbolExtensions
    {
        /// <summary>
        /// A fragment whose operation call is left out of the target code: unused operations are not
        /// emitted (ProjectBuildRequest skips them), so a call to one would not compile.
        /// </summary>
        public static bool CanBeSkippedInTargetCode(this IFragmentSymbol fragment, bool isUserCode)
        {
            return fragment.IsUnused || fragment.Operation.IsUnused;
        }
    }
}
