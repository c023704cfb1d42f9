namespace VL.Model
{
    public enum PinVisibility
    {
        /// <summary>
        /// Optional pins lie between always shown and hidden.
        /// </summary>
        Visible,
        Optional,
        Hidden,
        OnlyInspector,
        OnlyInPinEditor,
        OnlyInSpread,
        /// <summary>The older generation's name of Visible.</summary>
        Default = Visible,
        /// <summary>Other names of Visible that callers use.</summary>
        Show = Visible,
        Normal = Visible,
        Public = Visible,
        Observable = Visible,
        OnlyInPatchEditor = OnlyInSpread + 1,
        OptionalVanishing = OnlyInSpread + 2,
        /// <summary>The editor's name of OnlyInPatchEditor: shown only inside the patch.</summary>
        OnlyInPatch = OnlyInPatchEditor,
        /// <summary>Generated code's pin for the node context: shown only where a patch asks for it.</summary>
        OnlyInSpecialCases = OptionalVanishing + 1
    }
}
