/*
 * Edits a single character value in the patch editor. Typed text is checked against the editor's
 * input purpose and reduced to its first character, and mouse input either raises Clicked or
 * enters text editing. Intermediate takes update the value silently while the user types. A final
 * take either commits and reports the change or discards the input.
 */
using System;

using VL.Core;
using VL.Lang;
using VL.Lang.PatchNodes;
using VL.Model;
using VL.Lang.View;
using VL.Lang.UI;
using VL.UI.Core;
using VL.Core.Viewer;
using VL.Core.Viewer.GraphicalEditor;

namespace VL.HDE.PatchEditor.Editors
{
    public class CharEditor : SingleValueEditor<char>
    {
        public CharEditor(CanvasView canvasView, View parentView, char value, UserInputPurpose purpose, bool allowEmptyStrings = false)
            : base(canvasView, parentView, typeof(char), value, purpose, allowEmptyStrings: allowEmptyStrings, notifyIntermediateTakes: true)
        { }

        public CharEditor(CanvasView canvasView, View parentView, string value)
            : base(canvasView, parentView, typeof(char), value, UserInputPurpose.ValueTakeOver, notifyIntermediateTakes: true)
        { }

        #region IDataTypeSpecificEditor
        public override bool IsBusy
        {
            get
            {
                return false;
            }
        }

        public override char InternalValue
        {
            get
            {
                return (char)Value;
            }
        }

        /// <summary>
        /// Returns true only when the incoming value is non-null and differs from the current one;
        /// the cast expects a boxed char.
        /// </summary>
        protected override bool SetInternalValue(object externalValue)
        {
            return externalValue != null && ((char)externalValue) != this.InternalValue;
        }
        #endregion

        #region Tweaking
        protected override void TakeValue(string x)
        {
            //is the value going to be valid?
            //if so - tell model of bigger change of data model
            //if not - throw away user input & switch back to current model value
            if (UserInputParsing.IsValidString(x, this.FInputPurpose, this.FAllowEmpty))
            {
                // Only the first character is kept, and an empty string maps to '\0', so "abc"
                // becomes 'a' and "" becomes '\0' when empty strings are allowed.
                this.Value = (x.Length > 0) ? x[0] : '\0';
                OnValueChanged(report: true);
            }
            else
                OnValueDiscarded();

            // The base take runs after both the commit path and the discard path.
            base.TakeValue(x);
        }

        protected override void TakeIntermediateValue(string x)
        {
            if (UserInputParsing.IsValidString(x, this.FInputPurpose, this.FAllowEmpty))
            {
                // The change is signalled without reporting, and only when SetValue returns true.
                if (SetValue((x.Length > 0) ? x[0] : '\0'))
                    OnValueChanged(false);
            }

            base.TakeIntermediateValue(x);
        }
        #endregion

        #region Eventhandling
        public event EventHandler<EventArgs> Clicked;
        public override IMouseEventHandler GetInputHandler(VMouseEventArgs args)
        {
            base.GetInputHandler(args);

            // Returning null when the event is already handled or the editor is disabled leaves
            // the input to other handlers.
            if (args.Handled || !this.Enabled)
                return null;

            if (args.Button == System.Windows.Forms.MouseButtons.Left)
            {
                if (args.Clicks == 1)
                {
                    // A single left click yields a click handler only while Clicked has
                    // subscribers; otherwise the click falls through.
                    if (Clicked != null)
                        return Handler.OnClick(click =>
                        {
                            OnClicked();
                            return null;
                        });
                }
                else
                if (args.Clicks == 2)
                {
                    // A left double click switches to text editing and marks the event handled
                    // when that succeeds.
                    args.Handled = GoIntoEditMode();
                    return null;
                }
            }
            return null;
        }

        protected virtual void OnClicked()
        {
            if (Clicked != null)
                Clicked(this, null);
        }
        #endregion
    }
}
