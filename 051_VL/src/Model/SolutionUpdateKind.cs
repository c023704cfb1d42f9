namespace VL.Model
{
    public enum SolutionUpdateKind
    {
        /// <summary>
        /// Flags even though the enum has no [Flags] attribute; the combined values below rely on
        /// bitwise math.
        /// </summary>
        AffectPatchEditor = 1,
        AffectSession = 2,
        AddToHistory = 4,
        AffectCompilation = 8,
        AffectRuntime = 16,
        AffectMenu = 32,
        AffectSolutionBrowser = 64,
        AffectOtherUI = 128,

        UpdateUI = AffectPatchEditor | AffectSession | AffectOtherUI | AffectMenu | AffectSolutionBrowser,
        /// <summary>
        /// Every flag set, value 255.
        /// </summary>
        Default = AffectPatchEditor | AffectSession | AffectCompilation | AffectRuntime | AddToHistory | AffectMenu | AffectSolutionBrowser | AffectOtherUI,
        All = Default,
        /// <summary>
        /// 255 &amp; ~8 = 247: everything except recompiling.
        /// </summary>
        DontCompile = Default & ~AffectCompilation,
        /// <summary>
        /// 255 &amp; ~4 = 251: an update that leaves no new undo step, so it adjusts the last one.
        /// </summary>
        TweakLast = Default & ~AddToHistory,

        UpdatePatchEditorOnly = AffectPatchEditor,
        UpdateUIOnly = AffectPatchEditor | AffectMenu | AffectSolutionBrowser | AffectOtherUI,
        /// <summary>
        /// 1 | 16 = 17: the editor and runtime refresh with no compile, session or history change.
        /// </summary>
        UpdateUIAndRuntime = AffectPatchEditor | AffectRuntime,
        UpdateUIAndHistory = AffectPatchEditor | AffectSession | AddToHistory | AffectMenu | AffectSolutionBrowser | AffectOtherUI,

        // The names the session reads the flags under
        None = 0,
        Settings = AffectSession,
        Recording = AddToHistory,
        Runtime = AffectCompilation,
        Code = AffectCompilation,
        Diagnostics = 256,
        Data = 512,

        // The names the editor asks for updates under
        /// <summary>
        /// Marks the documents as changed for saving; no reader here, the editor masks it out of
        /// PatchOnly and DocumentOnly for edits that need no save.
        /// </summary>
        Save = 1024,
        NothingChanged = None,
        Canvas = AffectPatchEditor,
        /// <summary>
        /// A kind of its own (no reader): the canvas window's first sync masks it out and still compiles its debug mode.
        /// </summary>
        CompilationIfNotOlderThanSolution = 2048,
        Everything = Default | Save,
        DocumentsAndDependents = Default | Save,
        /// <summary>Edits of the diagram and of definitions (UiCode): everything, recompiled.</summary>
        DiagramEvent = Default | Save,
        DragDrop = Default | Save,
        UiCode = Default | Save,
        DotNetMethodBody = Default | Save,
        /// <summary>Edits that leave the code as it is: DiagramOnly with no save mark.</summary>
        DiagramOnly = UpdateUIAndHistory,
        PatchOnly = DontCompile | Save,
        /// <summary>PatchOnly without a new undo step.</summary>
        DocumentOnly = (DontCompile & ~AddToHistory) | Save,
        /// <summary>
        /// A value edit applied to the running program: DotNet makes the solution current without
        /// an undo step, the others recompile and swap; UpdateVersion adds the undo step.
        /// </summary>
        DotNet = Default & ~AddToHistory,
        CompileCSharp = AffectCompilation,
        CompileFSharp = AffectCompilation,
        HotswapCSharp = AffectRuntime,
        UpdateVersion = AddToHistory,
    }
}
