/*
 * The editor's keyboard bindings, grouped by menu area, each a Keys value made of a modifier set
 * ORed with one key code, with Keys.None for commands that have no key. Several bindings are built
 * from others or from the shared modifier fields: SaveAll, the Pack variants, the pin-count
 * groups, OneFolderUp and the menu aliases. Editing a base binding therefore moves its derived
 * ones too. The layout-dependent members, OneUp and KeyDataToChar, ask user32 for the current
 * keyboard layout on Windows and use fixed codes elsewhere. OneUp computes its value once and
 * keeps it in a static field.
 */
using System;
using System.Collections.Immutable;
using System.Runtime.InteropServices;
using VL.Lib.IO;


namespace VL.Core.Viewer
{
    public static class Shortcuts
    {
        #region GENERIC

        /// <summary>
        /// Win32 call from user32.dll; OneUp and KeyDataToChar call it on Windows only.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern uint MapVirtualKeyEx(uint uCode, MapVirtualKeyMapTypes uMapType, IntPtr dwhkl);

        /// <summary>
        /// These are the map type codes passed to MapVirtualKeyEx; within this class only
        /// MAPVK_VSC_TO_VK (OneUp, scan code to virtual key) and MAPVK_VK_TO_CHAR (KeyDataToChar)
        /// are used.
        /// </summary>
        public enum MapVirtualKeyMapTypes : uint
        {
            MAPVK_VK_TO_VSC = 0x00,
            MAPVK_VSC_TO_VK = 0x01,
            MAPVK_VK_TO_CHAR = 0x02,
            MAPVK_VSC_TO_VK_EX = 0x03,
            MAPVK_VK_TO_VSC_EX = 0x04
        }

        /// <summary>
        /// Passing 0 asks for the layout of the calling thread, so OneUp and KeyDataToChar read the
        /// layout active on whichever thread calls them.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern IntPtr GetKeyboardLayout(uint idThread);

        /// <summary>
        /// Holds OneUp's result after its first read and is never reset, so switching the keyboard
        /// layout later in the process changes neither OneUp nor OneFolderUp.
        /// </summary>
        private static Keys? s_oneUp;

        /// <summary>
        /// These shared modifier sets are read by the pin-count properties. Static initializers run
        /// in textual order, and these run before PinInGroups and PinOutGroups. If those arrays
        /// were moved above these fields, they would be built from the fields' default zero values
        /// and lose their modifiers.
        /// </summary>
        private static Keys CtrlShift = Keys.Control | Keys.Shift;
        private static Keys CtrlShiftAlt = Keys.Control | Keys.Shift | Keys.Alt;
        private static Keys CtrlAlt = Keys.Control | Keys.Alt;

        #endregion

        #region GENERAL
        /* GENERAL */
        public static Keys PackageManager { get { return Keys.Control | Keys.F3; } }
        public static Keys ConsoleWindow { get { return Keys.Control | Keys.F5; } }
        /// <summary>
        /// Keys.None marks a command with no key binding, as with CoordinateSystem further down.
        /// </summary>
        public static Keys ModelDebugWindow { get { return Keys.None; } }
        public static Keys CodeWindow { get { return Keys.None; } }
        public static Keys SolutionExplorer { get { return Keys.Control | Keys.J; } }
        public static Keys NewSolutionExplorer { get { return Keys.Control | Keys.Shift | Keys.J; } }
        public static Keys SolutionExplorerImports { get { return Keys.Control | Keys.U; } }
        public static Keys NewSolutionExplorerImports { get { return Keys.Control | Keys.Shift | Keys.U; } }
        public static Keys DocumentationWindow { get { return Keys.Control | Keys.M; } }
        /// <summary>
        /// ORing Keys.None adds no modifier, so this is the bare F10 key; Delete, F2, the debug
        /// keys and the plain nudges use the same pattern.
        /// </summary>
        public static Keys ApplicationExporterWindow { get { return Keys.None | Keys.F10; } }
        public static Keys SaveRoots { get { return Keys.Alt | Keys.S; } }
        /// <summary>
        /// Derived from SaveRoots: Alt+S plus Control gives Ctrl+Alt+S, so changing SaveRoots also
        /// changes this binding.
        /// </summary>
        public static Keys SaveAll { get { return SaveRoots | Keys.Control; } }
        public static Keys Quit { get { return Keys.Alt | Keys.F4; } }
        #endregion GENERAL

        #region FILE
        /* FILE */
        public static Keys OpenDocument { get { return Keys.Control | Keys.O; } }
        public static Keys OpenPreviousDocumentsAndWindows { get { return Keys.Control | Keys.Shift | Keys.O; } }
        public static Keys CloseDocument { get { return Keys.Control | Keys.W; } }
        public static Keys OpenApplication { get { return Keys.Alt | Keys.A; } }
        public static Keys OpenDefinitions { get { return Keys.Alt | Keys.A | Keys.Shift; } }
        public static Keys NewDocument { get { return Keys.Control | Keys.N; } }
        public static Keys ReloadDocument { get { return Keys.Control | Keys.R; } }
        public static Keys SaveDocument { get { return Keys.Control | Keys.S; } }
        public static Keys SaveDocumentAs { get { return Keys.Control | Keys.S | Keys.Shift; } }
        public static Keys AddDependency { get { return Keys.Control | Keys.Shift | Keys.E; } }
        public static Keys AddNewDependencyDocument { get { return Keys.Control | Keys.Shift | Keys.N; } }
        public static Keys AddGACDependency { get { return Keys.Control | Keys.Alt | Keys.E; } }
        public static Keys ShowInExplorer { get { return Keys.Alt | Keys.E; } }
        public static Keys EditAsText { get { return Keys.Alt | Keys.E | Keys.Shift; } }

        public static Keys NewPatchAndApplication { get { return Keys.Control | Keys.P; } }
        public static Keys NewPatch { get { return Keys.Control | Keys.Shift | Keys.P; } }
        public static Keys ClosePatch { get { return Keys.None; } }
        /// <summary>
        /// Each zoom command has a second binding on the number pad (Add, Subtract). The main-row
        /// Oemplus/OemMinus values equal IOBoxIncPrecision/IOBoxDecPrecision and the first pin
        /// group, so a Keys value alone doesn't tell these commands apart.
        /// </summary>
        public static Keys ZoomIn { get { return Keys.Control | Keys.Oemplus; } }
        public static Keys ZoomIn2 { get { return Keys.Control | Keys.Add; } }
        public static Keys ZoomOut { get { return Keys.Control | Keys.OemMinus; } }
        public static Keys ZoomOut2 { get { return Keys.Control | Keys.Subtract; } }
        public static Keys ResetZoom { get { return Keys.Control | Keys.D0; } }
        public static Keys Snapshot { get { return Keys.Control | Keys.D2; } }
        public static Keys SnapshotToSvg { get { return Keys.Control | Keys.D2 | Keys.Shift; } }
        public static Keys ToggleRecording { get { return Keys.Control | Keys.D4; } }
        public static Keys TakeAllScreenshotsOfDocument { get { return Keys.Control | Keys.D5; } }
        public static Keys ToggleFrames { get { return Keys.Control | Keys.Alt | Keys.F; } }
        public static Keys CreateFrame { get { return Keys.Alt | Keys.F; } }
        public static Keys CreateFrameInViewspace { get { return Keys.Alt | Keys.F | Keys.Shift; } }
        public static Keys CopyGUID { get { return Keys.Control | Keys.Shift | Keys.Alt | Keys.M; } }

        #endregion FILE

        #region EDIT
        /* EDIT */
        public static Keys Cut { get { return Keys.Control | Keys.X; } }
        public static Keys Copy { get { return Keys.Control | Keys.C; } }
        public static Keys Paste { get { return Keys.Control | Keys.V; } }
        public static Keys Delete { get { return Keys.None | Keys.Delete; } }
        public static Keys Delete2 { get { return Keys.None | Keys.Back; } }
        public static Keys Duplicate { get { return Keys.Control | Keys.D; } }
        public static Keys DuplicateWithContext { get { return Keys.Control | Keys.Shift | Keys.D; } }
        public static Keys Align { get { return Keys.Control | Keys.L; } }
        public static Keys Distribute { get { return Keys.Control | Keys.Shift | Keys.L; } }
        public static Keys Distribute2 { get { return Keys.Control | Keys.Alt | Keys.L; } }
        public static Keys LineUp { get { return Keys.Alt | Keys.L; } }
        public static Keys Pack { get { return Keys.Control | Keys.G; } }
        public static Keys PackAsOperation { get { return Keys.Control | Keys.Alt | Keys.G; } }
        /// <summary>
        /// Adding Shift to Pack gives Ctrl+Shift+G. The next line likewise gives Ctrl+Alt+Shift+G,
        /// which Unpackell reuses, so editing Pack or PackAsOperation moves these too.
        /// </summary>
        public static Keys PackAndPlaceInCurrentCanvas { get { return Pack | Keys.Shift; } }
        public static Keys PackAsOperationAndPlaceInCurrentCanvas { get { return PackAsOperation | Keys.Shift; } }
        /// <summary>
        /// The names the canvas menu uses for packing into an operation (Packell) and its unpacking counterpart.
        /// </summary>
        public static Keys Packell => PackAsOperation;
        public static Keys Unpackell => PackAsOperationAndPlaceInCurrentCanvas;
        public static Keys Unpack { get { return Keys.Control | Keys.Shift | Keys.G; } }
        public static Keys CutDefinition { get { return Keys.Control | Keys.Shift | Keys.X; } }
        public static Keys RenameDefinition { get { return Keys.None | Keys.F2; } }
        #endregion EDIT

        #region STYLE
        /* STYLE */
        public static Keys HelpFlagToggle { get { return Keys.Control | Keys.H; } }
        public static Keys IOBoxFontSize1 { get { return Keys.Alt | Keys.D1; } }
        public static Keys IOBoxFontSize2 { get { return Keys.Alt | Keys.D2; } }
        public static Keys IOBoxFontSize3 { get { return Keys.Alt | Keys.D3; } }
        public static Keys IOBoxFontSize4 { get { return Keys.Alt | Keys.D4; } }
        public static Keys IOBoxFontSize5 { get { return Keys.Alt | Keys.D5; } }
        public static Keys IOBoxFontSize6 { get { return Keys.Alt | Keys.D6; } }
        public static Keys IOBoxIncPrecision { get { return Keys.Control | Keys.Oemplus; } }
        public static Keys IOBoxDecPrecision { get { return Keys.Control | Keys.OemMinus; } }
        /// <summary>
        /// Unlike their neighbours, these two are public static fields rather than getters. They
        /// are set once at type initialization, any code can assign them, and later reads see the
        /// assigned value.
        /// </summary>
        public static Keys BakeTypeAnnotation = Keys.Control | Keys.T;
        public static Keys ClearTypeAnnotation = Keys.Control | Keys.Shift | Keys.T;
        #endregion STYLE

        #region TOOLS
        /* TOOLS */
        public static Keys Finder { get { return Keys.Control | Keys.F; } }
        public static Keys SymbolFinder { get { return Keys.Control | Keys.Shift | Keys.F; } }
        public static Keys SymbolFinderVS { get { return Keys.Control | Keys.Oemcomma; } }
        public static Keys Undo { get { return Keys.Control | Keys.Z; } }
        public static Keys Redo { get { return Keys.Control | Keys.Y; } }
        public static Keys RedoOld { get { return Keys.Control | Keys.Shift | Keys.Z; } }
        public static Keys SelectAll { get { return Keys.Control | Keys.A; } }
        public static Keys DeselectAll { get { return Keys.Control | Keys.Shift | Keys.A; } }
        public static Keys ExposePins { get { return Keys.Control | Keys.K; } }
        public static Keys CreatePropertyAccessors { get { return Keys.Control | Keys.Shift | Keys.K; } }
        public static Keys ReorderPinGroup { get { return Keys.Control | Keys.OemPeriod; } }

        public static Keys IncreasePin1Count { get { return Keys.Control | Keys.Oemplus; } }
        public static Keys IncreasePin1Count2 { get { return Keys.Control | Keys.Add; } }
        public static Keys DecreasePin1Count { get { return Keys.Control | Keys.OemMinus; } }
        public static Keys DecreasePin1Count2 { get { return Keys.Control | Keys.Subtract; } }
        /// <summary>
        /// Groups 2 to 4 combine the shared modifier fields with the same four keys: group 2 is
        /// Ctrl+Shift, group 3 Ctrl+Alt and group 4 Ctrl+Shift+Alt. For example, IncreasePin2Count
        /// is Ctrl+Shift+Oemplus.
        /// </summary>
        public static Keys IncreasePin2Count { get { return CtrlShift | Keys.Oemplus; } }
        public static Keys IncreasePin2Count2 { get { return CtrlShift | Keys.Add; } }
        public static Keys DecreasePin2Count { get { return CtrlShift | Keys.OemMinus; } }
        public static Keys DecreasePin2Count2 { get { return CtrlShift | Keys.Subtract; } }
        public static Keys IncreasePin3Count { get { return CtrlAlt | Keys.Oemplus; } }
        public static Keys IncreasePin3Count2 { get { return CtrlAlt | Keys.Add; } }
        public static Keys DecreasePin3Count { get { return CtrlAlt | Keys.OemMinus; } }
        public static Keys DecreasePin3Count2 { get { return CtrlAlt | Keys.Subtract; } }
        public static Keys IncreasePin4Count { get { return CtrlShiftAlt | Keys.Oemplus; } }
        public static Keys IncreasePin4Count2 { get { return CtrlShiftAlt | Keys.Add; } }
        public static Keys DecreasePin4Count { get { return CtrlShiftAlt | Keys.OemMinus; } }
        public static Keys DecreasePin4Count2 { get { return CtrlShiftAlt | Keys.Subtract; } }

        /// <summary>
        /// Each tuple holds one pin group's bindings in the order increase, increase on the number
        /// pad, decrease, decrease on the number pad. Index 0 is group 1 (Ctrl) and index 1 is
        /// group 2 (Ctrl+Shift). The properties are read once at static initialization, so the
        /// tuples hold copies of the Keys values from that moment.
        /// </summary>
        public static ImmutableArray<(Keys plus1, Keys plus2, Keys minus1, Keys minus2)> PinInGroups = ImmutableArray.Create(
            (IncreasePin1Count, IncreasePin1Count2, DecreasePin1Count, DecreasePin1Count2),
            (IncreasePin2Count, IncreasePin2Count2, DecreasePin2Count, DecreasePin2Count2));
        /// <summary>
        /// Output groups mirror the input groups: index 0 is group 3 (Ctrl+Alt) and index 1 is
        /// group 4 (Ctrl+Shift+Alt).
        /// </summary>
        public static ImmutableArray<(Keys plus1, Keys plus2, Keys minus1, Keys minus2)> PinOutGroups = ImmutableArray.Create(
            (IncreasePin3Count, IncreasePin3Count2, DecreasePin3Count, DecreasePin3Count2),
            (IncreasePin4Count, IncreasePin4Count2, DecreasePin4Count, DecreasePin4Count2));

        /// <summary>
        /// The names the canvas menu uses: the first input group (group 1) and the first output group (group 3),
        /// the Alt forms on the number pad.
        /// </summary>
        public static Keys AddInput => IncreasePin1Count;
        public static Keys AddInputAlt => IncreasePin1Count2;
        public static Keys RemoveInput => DecreasePin1Count;
        public static Keys RemoveInputAlt => DecreasePin1Count2;
        public static Keys AddOutput => IncreasePin3Count;
        public static Keys AddOutputAlt => IncreasePin3Count2;
        public static Keys RemoveOutput => DecreasePin3Count;
        public static Keys RemoveOutputAlt => DecreasePin3Count2;
        // The View menu's toggle of the coordinate system has no key.
        public static Keys CoordinateSystem => Keys.None;

        #endregion TOOLS

        #region DEBUG
        /* DEBUG */
        public static Keys Compile { get { return Keys.None | Keys.F4; } }
        /// <summary>
        /// Plain function keys F4 to F9 drive compiling and running; among the debug bindings only
        /// RestartEditorExtensions adds a modifier (Shift+F9).
        /// </summary>
        public static Keys Start { get { return Keys.None | Keys.F5; } }
        public static Keys Step { get { return Keys.None | Keys.F6; } }
        public static Keys Pause { get { return Keys.None | Keys.F7; } }
        public static Keys Stop { get { return Keys.None | Keys.F8; } }
        public static Keys Restart { get { return Keys.None | Keys.F9; } }
        public static Keys RestartEditorExtensions { get { return Keys.Shift | Keys.F9; } }
        #endregion DEBUG

        #region NAVIGATION
        /* NAVIGATION */
        public static Keys NudgeUp { get { return Keys.None | Keys.Up; } }
        public static Keys NudgeRight { get { return Keys.None | Keys.Right; } }
        public static Keys NudgeDown { get { return Keys.None | Keys.Down; } }
        public static Keys NudgeLeft { get { return Keys.None | Keys.Left; } }
        public static Keys NudgeUpFast { get { return Keys.Shift | Keys.Up; } }
        public static Keys NudgeRightFast { get { return Keys.Shift | Keys.Right; } }
        public static Keys NudgeDownFast { get { return Keys.Shift | Keys.Down; } }
        public static Keys NudgeLeftFast { get { return Keys.Shift | Keys.Left; } }
        #endregion NAVIGATION

        #region HELP
        /* HELP */
        public static Keys Help { get { return Keys.None | Keys.F1; } }
        public static Keys TooltipHelp { get { return Keys.None | Keys.F2; } }
        public static Keys SearchMSDN { get { return Keys.Alt | Keys.F1; } }
        #endregion HELP

        #region IO

        public static Keys HistoryPrevious { get { return Keys.Control | Keys.OemBackslash; } }
        /// <summary>
        /// Alt+Left and Alt+Right are second history bindings, kept apart from the nudge arrows,
        /// which use no modifier or only Shift.
        /// </summary>
        public static Keys HistoryPrevious2 { get { return Keys.Alt | Keys.Left; } }
        public static Keys HistoryNext { get { return Keys.Control | Keys.Shift | Keys.OemBackslash; } }
        public static Keys HistoryNext2 { get { return Keys.Alt | Keys.Right; } }

        // Control plus the key at scan code 41 of the current keyboard layout, falling back to Oem5
        public static Keys OneUp
        {
            get
            {
                // A local function, so the Win32 lookup runs only while the cache is empty.
                // MapVirtualKeyEx turns scan code 41 into the virtual-key code that key has in the
                // current layout and returns 0 when the layout has no mapping for it.
                Keys Compute()
                {
                    // user32 exists on Windows only; elsewhere the fallback below applies.
                    var c = Environment.OSVersion.Platform == PlatformID.Win32NT ? MapVirtualKeyEx(41, MapVirtualKeyMapTypes.MAPVK_VSC_TO_VK, GetKeyboardLayout(0)) : 0;
                    if (c == 0)
                        c = 0xDC; //Backslash
                    // (Keys)c uses the virtual-key code as the key part; with the fallback 0xDC
                    // the result is Control plus that backslash key code.
                    return Keys.Control | (Keys)c;
                }

                // On the first read s_oneUp is null, so Compute runs, the assignment stores its
                // result, and .Value unwraps the stored nullable; every later read returns the
                // cached value without touching user32.
                return s_oneUp ?? (s_oneUp = Compute()).Value;
            }
        }

        public static Keys OneFolderUp
        {
            // Adds Shift to OneUp, so it goes through the same layout lookup and cache; with the
            // fallback it is Ctrl+Shift plus the 0xDC key code.
            get { return OneUp | Keys.Shift; }
        }

        /// <summary>
        /// keyData is cast whole to uint on both paths, so any modifier bits it carries are passed
        /// to MapVirtualKeyEx or to the range checks as part of the code.
        /// </summary>
        public static char KeyDataToChar(Keys keyData)
        {
            // MAPVK_VK_TO_CHAR yields 0 for keys without a character, which comes back as the '\0'
            // char.
            // Without user32 (not Windows), letter and digit keys map to their own codes, as they
            // do in every Windows layout; other keys give no character.
            var c = Environment.OSVersion.Platform == PlatformID.Win32NT ? MapVirtualKeyEx((uint)keyData, MapVirtualKeyMapTypes.MAPVK_VK_TO_CHAR, GetKeyboardLayout(0))
                : (keyData >= Keys.A && keyData <= Keys.Z) || (keyData >= Keys.D0 && keyData <= Keys.D9) ? (uint)keyData : 0;
            // Narrowing the uint to char keeps only its low 16 bits. On Windows this drops the
            // high bit that MapVirtualKeyEx sets for dead keys, so a dead key comes back as its
            // plain character.
            return (char)c;
        }

        #endregion IO
    }
}
