using System;
using System.Windows.Forms;

using VL.Core;
using VL.Core.Viewer;
using VL.Core.Viewer.GraphicalEditor;
using VL.Lang;
using VL.Lang.View;
using System.Collections.Concurrent;
using View = VL.Lang.View.View;
using MouseButtons = VL.Lib.IO.MouseButtons;

namespace VL.HDE.PatchEditor.Editors
{
#if false // 0.94 copy: 026 holds the current ScriptString
    internal class ScriptString
    {

    }
#endif
    
    /// <summary>
    /// Text editor that also serves as a plain caption. Unless IsPureLabel is set, right-click with
    /// Shift opens a folder picker and with Ctrl opens a file picker.
    /// </summary>
    internal class StringEditor : SingleValueEditor<string>
    {
        [PropertyAttribute(Default = StringType.String)]
        public StringType StringType { get; set; }

        /// <summary>
        /// Pickers stay off until this is cleared.
        /// </summary>
        public bool IsPureLabel = true;
        
        public StringEditor(CanvasView canvasView, View parentView, string value, UserInputPurpose purpose, bool allowEmptyStrings = false, bool popoupHasDynamicSize = true,
            bool executeOnLooseFocus = true, bool enableConfigPopup = true, bool createStandalone = false, bool singleLine = false, bool spellcheck = true)
            : base(canvasView, parentView, typeof(string), value, purpose, allowEmptyStrings, popoupHasDynamicSize)
        {
            // The options of the current callers; the canvas text (IText) of this build has no focus, spell check
            // or standalone handling of its own, so only singleLine changes the editing here.
            ExecuteOnLooseFocus = executeOnLooseFocus;
            EnableConfigPopup = enableConfigPopup;
            CreateStandalone = createStandalone;
            Spellcheck = spellcheck;
            if (singleLine)
                TextMode = TextMode.SingleLine;
        }

        /// <summary>
        /// Defaults to multi-line input with empty strings not allowed. With capitalize the caption starts upper-case.
        /// </summary>
        public StringEditor(CanvasView canvasView, View parentView, string value = "", bool capitalize = true)
            : base(canvasView, parentView, typeof(string), value, UserInputPurpose.MultiLineString, false, true)
        {
            Capitalize = capitalize;
        }

        public bool Capitalize { get; }

        public bool ExecuteOnLooseFocus { get; }

        public bool EnableConfigPopup { get; }

        public bool CreateStandalone { get; }

        public bool Spellcheck { get; }

        public bool? DoubleClickSelectsWord
        {
            get => FValueText.DoubleClickSelectsWord;
            set => FValueText.DoubleClickSelectsWord = value;
        }

        public float GetHeightOfTextWrappedAtWidth(float width) => FValueText.GetHeightOfTextWrappedAtWidth(width);

        // A null string (e.g. the name of an unnamed pad) shows and starts its edit empty, as this editor's own base did;
        // 026's SingleValueEditor shows Icons.NULL for a null value.
        protected override string ValueAsString() => Value ?? "";

        protected override string GetCaption()
        {
            var caption = base.GetCaption();
            return Capitalize && !string.IsNullOrEmpty(caption) ? char.ToUpper(caption[0]) + caption.Substring(1) : caption;
        }

        #region Take Values
        
        protected override void TakeValue(string x)
        {
            // Whitespace is kept only for free text; other purposes such as names are trimmed.
            if (FInputPurpose != UserInputPurpose.MultiLineString && FInputPurpose != UserInputPurpose.String) 
                x = x.Trim();
            
            // Invalid input leaves the value unchanged without a discard notice.
            if (UserInputParsing.IsValidString(x, FInputPurpose, FAllowEmpty))
            {
                Value = x;
                OnValueChanged(true);
            }

            base.TakeValue(x);
        }

        protected override void TakeIntermediateValue(string x)
        {
            // Updates while typing and notifies with its first flag false; for a final take that
            // flag is true.
            if (UserInputParsing.IsValidString(x, FInputPurpose, FAllowEmpty) && SetValue(x))
            {
                OnValueChanged(false);
            }

            base.TakeIntermediateValue(x);
        }

        #endregion

        #region Picky

        public event EventHandler<VMouseEventArgs> Clicked;

        public override IMouseEventHandler GetInputHandler(VMouseEventArgs args)
        {
            // The base handler runs first and may mark the event handled.
            base.GetInputHandler(args);
            
            if (args.Handled || !Enabled)
                return null;

            if (args.Button == MouseButtons.Left)
            {
                if (args.Clicks == 1)
                {
                    // A single click is captured only when someone subscribes to Clicked;
                    // otherwise it passes on.
                    if (Clicked != null)
                        return Handler.OnClick((click) => 
                           {
                               OnClicked(args);
                               return null;
                           });
                }
                else if (args.Clicks == 2)
                {
                    // A double-click enters edit mode and counts as handled only if that
                    // succeeded.
                    args.Handled = GoIntoEditMode();
                }
            }
            else if (args.Button == MouseButtons.Right && !IsPureLabel)
            {
                if (args.ShiftKey)
                {
                    var dialog = new FolderBrowserDialog();
                    dialog.ShowNewFolderButton = true;
                    // Cancelling the dialog reports a discard.
                    if (dialog.ShowDialog() == DialogResult.OK)
                        TakeValue(dialog.SelectedPath);
                    else
                        OnValueDiscarded();
                        
                    args.Handled = true;
                }
                else if (args.CtrlKey)
                {
                    var dialog = new OpenFileDialog();
                    dialog.AddExtension = true;
                    dialog.DereferenceLinks = true;
                    dialog.Multiselect = false;
                    // The file need not exist, so a new file name can be entered.
                    dialog.CheckFileExists = false;
                    dialog.Title = "Select File";
                    dialog.Filter = "All files (*.*)|*.*";
                    if (dialog.ShowDialog() == DialogResult.OK) {
                        TakeValue(dialog.FileName);
                    } else {
                        OnValueDiscarded();
                    }
                    args.Handled = true;
                }
            }
            
            return null;
        }

        protected virtual void OnClicked(VMouseEventArgs args)
        {
            if (Clicked != null)
                Clicked(this, args);
        }

        #endregion
    }
}
