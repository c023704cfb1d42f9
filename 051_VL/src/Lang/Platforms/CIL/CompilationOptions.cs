/*
 * Holds two immutable compilation flags, with a shared default that turns both on; With makes a
 * new instance only when a requested flag differs, so asking for unchanged values hands back the
 * same object.
 */
namespace VL.Lang.Platforms.CIL
{
    public class CompilationOptions
    {
        public static readonly CompilationOptions Default = new CompilationOptions(true, true);

        public CompilationOptions(bool isRuntimeSupportEnabled, bool collectValuesOnStack)
        {
            IsRuntimeSupportEnabled = isRuntimeSupportEnabled;
            CollectValuesOnStack = collectValuesOnStack;
        }

        public bool IsRuntimeSupportEnabled { get; }

        public bool CollectValuesOnStack { get; }

        public CompilationOptions With(bool isRuntimeSupportEnabled, bool collectValuesOnStack)
        {
            // For example, Default.With(true, false) builds a new instance, while
            // Default.With(true, true) returns Default itself.
            if (isRuntimeSupportEnabled != IsRuntimeSupportEnabled || collectValuesOnStack != CollectValuesOnStack)
                return new CompilationOptions(isRuntimeSupportEnabled, collectValuesOnStack);
            return this;
        }
    }
}
