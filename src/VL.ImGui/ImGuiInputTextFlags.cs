/*
 * Mirrors ImGui.NET's input text flags under the patches' names. Each member takes its ImGuiNET
 * counterpart's value, so any combination casts to the native enum without a mapping.
 */
namespace VL.ImGui
{
    /// <summary>The flags of ImGui's input fields (ImGui's ImGuiInputTextFlags, as the patches name them).</summary>
    [System.Flags]
    public enum ImGuiInputTextFlags
    {
        /// <summary>
        /// Because the values are ImGuiNET's own, a combined value such as CharsDecimal |
        /// AutoSelectAll keeps both bits after the cast.
        /// </summary>
        None = ImGuiNET.ImGuiInputTextFlags.None,
        CharsDecimal = ImGuiNET.ImGuiInputTextFlags.CharsDecimal,
        CharsHexadecimal = ImGuiNET.ImGuiInputTextFlags.CharsHexadecimal,
        CharsUppercase = ImGuiNET.ImGuiInputTextFlags.CharsUppercase,
        CharsNoBlank = ImGuiNET.ImGuiInputTextFlags.CharsNoBlank,
        AutoSelectAll = ImGuiNET.ImGuiInputTextFlags.AutoSelectAll,
        EnterReturnsTrue = ImGuiNET.ImGuiInputTextFlags.EnterReturnsTrue,
        AllowTabInput = ImGuiNET.ImGuiInputTextFlags.AllowTabInput,
        CtrlEnterForNewLine = ImGuiNET.ImGuiInputTextFlags.CtrlEnterForNewLine,
        NoHorizontalScroll = ImGuiNET.ImGuiInputTextFlags.NoHorizontalScroll,
        AlwaysOverwrite = ImGuiNET.ImGuiInputTextFlags.AlwaysOverwrite,
        ReadOnly = ImGuiNET.ImGuiInputTextFlags.ReadOnly,
        Password = ImGuiNET.ImGuiInputTextFlags.Password,
        NoUndoRedo = ImGuiNET.ImGuiInputTextFlags.NoUndoRedo,
        CharsScientific = ImGuiNET.ImGuiInputTextFlags.CharsScientific,
    }
}
