using System;
using System.Xml.Linq;
using VL.Core;
using VL.Core.Viewer;
using VL.Lang;
using VL.Lang.Symbols;
using VL.Lang.View;

namespace VL.HDE.PatchEditor.Editors
{
    /// <summary>
    /// The last-resort editor of a value of any type the app's factory can serialize (EditorFactory creates it by
    /// reflection for the type): the serialized form as text.
    /// </summary>
    internal class SerializableValueEditor<T> : SingleValueEditor<T>
    {
        public SerializableValueEditor(CanvasView canvasView, View parentView, T value)
            : base(canvasView, parentView, typeof(T), value, UserInputPurpose.Default, false)
        {
            TextMode = VL.Core.Viewer.GraphicalEditor.TextMode.Wordwrap;
        }

        protected override string ValueAsString()
        {
            // The edited text is the serialized form, or empty when nothing could be serialized.
            return SerializableValueEditorCloner<T>.Serialize(CanvasView.NodeContext, Value);
        }

        private bool TrySetValue(string x)
        {
            // Text is parsed as XML first. If parsing or deserializing fails, the raw string
            // is deserialized instead. If both attempts fail, the value is left as it was and no change is reported.
            if (!SerializableValueEditorCloner<T>.TryDeserialize(x, CanvasView.NodeContext, out var value))
                return false;
            Value = value;
            return true;
        }

        protected override void TakeValue(string x)
        {
            if (TrySetValue(x))
            {
                this.OnValueChanged(addToHistory: true);
            }
            // The base call runs whether the text parsed or not.
            base.TakeValue(x);
        }

        protected override void TakeIntermediateValue(string x)
        {
            if (TrySetValue(x))
            {
                // Intermediate edits update the value without taking it for edit mode.
                this.OnValueChanged(addToHistory: false);
            }
            base.TakeIntermediateValue(x);
        }

        public override IMouseEventHandler GetInputHandler(VMouseEventArgs args)
        {
            base.GetInputHandler(args);
            if (args.Handled || !Enabled)
                return null;

            // A left double click enters text edit mode.
            if (args.Button == VL.Lib.IO.MouseButtons.Left && args.Clicks == 2)
            {
                args.Handled = GoIntoEditMode();
            }

            return null;
        }
    }
}
