using System;
using System.Xml.Linq;
using VL.Core;
using VL.Core.Viewer;
using VL.Lang;
using VL.Lang.Symbols;
using VL.Lang.View;

namespace VL.HDE.PatchEditor.Editors
{
    internal class SerializableValueEditor : SingleValueEditor<object>
    {
        public SerializableValueEditor(CanvasView canvasView, View parentView, object value, Type type)
            : base(canvasView, parentView, type, value, UserInputPurpose.Default, false)
        {
            Wordwrap = true;
        }

        object FContent;
        private IVLFactory Factory => CanvasView.Factory;

        public override object InternalValue => FContent;

        protected override bool SetInternalValue(object externalValue)
        {
            try
            {
                // Change detection compares serialized text. Values that cannot be serialized
                // count as unchanged.
                var content = Values.Serialize(Factory, externalValue, true);
                if (content?.ToString() != FContent?.ToString())
                {
                    FContent = content;
                    return true;
                }
                return false;
            }
            catch (Exception e)
            {
                return false;
            }
        }

        protected override string ValueAsString()
        {
            // The edited text is the serialized form, or empty when nothing could be serialized.
            return FContent?.ToString() ?? "";
        }

        private bool TrySetValue(string x)
        {
            try
            {
                XElement element;
                // Text is parsed as XML first. If parsing or deserializing fails, the raw string
                // is deserialized instead.
                try
                {
                    element = XElement.Parse(x);
                    Value = Values.Deserialize(Factory, element, Type);
                }
                catch (Exception)
                {
                    Value = Values.Deserialize(Factory, x, Type);
                }
                // If both attempts fail, the value is left as it was and no change is reported.
                return true;
            }
            catch (Exception e)
            {
                return false;
            }
        }

        protected override void TakeValue(string x)
        {
            if (TrySetValue(x))
            {
                this.OnValueChanged(takeValueForEditMode: true, hasDiscarted: false);
            }
            // The base call runs whether the text parsed or not.
            base.TakeValue(x);
        }

        protected override void TakeIntermediateValue(string x)
        {
            if (TrySetValue(x))
            {
                // Intermediate edits update the value without taking it for edit mode.
                this.OnValueChanged(takeValueForEditMode: false, hasDiscarted: false);
            }
            base.TakeIntermediateValue(x);
        }

        public override IMouseEventHandler GetInputHandler(VMouseEventArgs args)
        {
            base.GetInputHandler(args);
            if (args.Handled || !Enabled)
                return null;

            // A left double click enters text edit mode.
            if (args.Button == System.Windows.Forms.MouseButtons.Left && args.Clicks == 2)
            {
                args.Handled = GoIntoEditMode();
            }

            return null;
        }
    }
}
