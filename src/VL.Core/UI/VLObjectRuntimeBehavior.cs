namespace VL.Core
{
    /// <summary>
    /// How far hotswap goes to keep objects alive when the program changes while it runs (set from
    /// the editor's "Thorough Hotswap" setting).
    /// </summary>
    public static class VLObjectRuntimeBehavior
    {
        public static bool AllowDisguise;
        public static bool AllowSelf;
        public static bool AllowDisguiseInputMaybeAnything;
    }
}
