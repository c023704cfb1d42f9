using System;

namespace VL.Core.Reactive
{
    /// <summary>
    /// What the user may do with a module's bindings in the editor (a module view answers with a combination).
    /// </summary>
    [Flags]
    public enum BindingUserEditingCapabilities
    {
        None = 0,
        OnlyAllowSingle = 1,
        AllowMultiple = 2,
        Editable = 4,
        ManuallyRemovable = 8,
    }
}
