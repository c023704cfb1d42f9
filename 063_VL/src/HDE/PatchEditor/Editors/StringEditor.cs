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
        
        public StringEditor(CanvasView canvasView, View parentView, string value, UserInputPurpose purpose, bool allowEmptyStrings = false, bool popoupHasDynamicSize = true)
            : base(canvasView, parentView, typeof(string), value, purpose, allowEmptyStrings, popoupHasDynamicSize)
        {
        }

        /// <summary>
        /// Defaults to multi-line input with empty strings not allowed.
        /// </summary>
        public StringEditor(CanvasView canvasView, View parentView, string value)
            : base(canvasView, parentView, typeof(string), value, UserInputPurpose.MultiLineString, false, true)
        {
        }

        public string Value
        {
            get
            {
                return base.Value as string;
            }
            set
            {
                base.Value = value;
            }
        }

        public override string InternalValue
        {
            get 
            {
                return Value;
            }
        }
        
        protected override bool SetInternalValue(object externalValue)
        {
            // Nothing is stored here; it only reports whether the incoming string differs from the
            // current value.
            return (string)externalValue != InternalValue;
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
                OnValueChanged(true, false);
            }

            base.TakeValue(x);
        }

        protected override void TakeIntermediateValue(string x)
        {
            // Updates while typing and notifies with its first flag false; for a final take that
            // flag is true.
            if (UserInputParsing.IsValidString(x, FInputPurpose, FAllowEmpty) && SetValue(x))
            {
                OnValueChanged(false, false);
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
                    var dialog = new Ookii.Dialogs.VistaFolderBrowserDialog();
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
