using System;
using System.Text.RegularExpressions;
using VL.Lang.View;
using VL.Lang;
using VL.Core;
using VL.Core.Viewer;
using System.Windows.Forms;
using VL.Core.Viewer.GraphicalEditor;
using VL.Skia;
using View = VL.Lang.View.View;

namespace VL.HDE.PatchEditor.Editors
{
    /// <summary>
    /// Character editor; the null character becomes DefaultChar when the editor is created.
    /// </summary>
    class CharEditor : SingleValueEditor<char>
    {
        public const char DefaultChar = ' ';

        public CharEditor(CanvasView canvasView, View parentView, char value, UserInputPurpose purpose, bool allowEmptyStrings = false)
            : base(canvasView, parentView, typeof(char), value == '\0' ? DefaultChar : value, purpose, allowEmptyStrings)
        {
        }

        /// <summary>
        /// Creates a Char Editor that allows for text input.
        /// </summary>
        /// <param name="canvasView">The canvas view, the editor lives in</param>
        /// <param name="parentView">The parent view, the editor should be added as a child to</param>
        /// <param name="value">The string value, whose first character should be taken as the char.</param>
        public CharEditor(CanvasView canvasView, View parentView, string value)
            : base(canvasView, parentView, typeof(char), String.IsNullOrEmpty(value) ? DefaultChar : value[0], UserInputPurpose.Char, false)
        {
        }

        /// <summary>
        /// True, if the option "ShowNonPrintableChars" is true. False, otherwise.
        /// </summary>
        [Property(Default = false, Label = "Show Non-Printable Characters")]
        public bool ShowNonPrintableChars { get; set; } = false;

        public override bool IsBusy => false;

        /// <summary>
        /// Casts the given string into Char and assigns it to the value, if it's a valid string.
        /// </summary>
        /// <param name="x">potential string, that's a character</param>
        protected override void TakeValue(string x)
        {
            if (UserInputParsing.IsValidString(x, FInputPurpose, FAllowEmpty))
            {
                // An accepted empty string becomes DefaultChar; a longer string keeps only its
                // first character.
                Value = x.Length > 0 ? x[0] : DefaultChar;

                OnValueChanged(true);
            }
            else
            {
                OnValueDiscarded();
            }

            // The base handling runs after the value is either taken or discarded.
            base.TakeValue(x);
        }

        /// <summary>
        /// Returns a string representation of the value, where all non-printable characters are replaced by their hexadecimal representation.
        /// </summary>
        /// <returns>a string representation of the value</returns>
        protected override string GetCaption()
        {
            var str = ValueAsString();

            if (ShowNonPrintableChars)
                return Regex.Replace(str, @"\p{Cc}", match => string.Format("[#{0:X2}]", (byte)match.Value[0]));
            else
                return str;
        }

        public override IMouseEventHandler GetInputHandler(VMouseEventArgs args)
        {
            base.GetInputHandler(args);
            if (args.Handled) return null;

            // A left double click enters edit mode, even when the editor is disabled.
            if (args.Button == VL.Lib.IO.MouseButtons.Left && args.Clicks == 2)
            {
                args.Handled = GoIntoEditMode();
                return null;
            }

            if (!Enabled) return null;

            // A single-click handler is only returned when a Clicked subscriber exists.
            if (args.Button == VL.Lib.IO.MouseButtons.Left && args.Clicks == 1 && Clicked != null)
            {
                return Handler.OnClick(click =>
                {
                    OnClicked();
                    return null;
                }, false);
            }

            return null;
        }

        public event EventHandler<EventArgs> Clicked;

        protected virtual void OnClicked()
        {
            if (Clicked != null)
            {
                // Subscribers receive null rather than EventArgs.Empty.
                Clicked(this, null);
            }
        }

    }
}
