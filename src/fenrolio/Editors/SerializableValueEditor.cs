using VL.Lang;
using VL.Lang.View;

namespace VL.HDE.PatchEditor.Editors
{
    /// <summary>
    /// The last-resort editor for a value of any type the app's factory can serialize (EditorFactory creates it by
    /// reflection): it shows the serialized form as text and takes typed text back through deserialization (XML first,
    /// then the raw string, as its cloner does). Text that does not deserialize is discarded.
    /// </summary>
    internal class SerializableValueEditor<T> : SingleValueEditor<T>
    {
        public SerializableValueEditor(CanvasView canvasView, View parentView, T value)
            : base(canvasView, parentView, typeof(T), value, UserInputPurpose.GeneralString, false)
        {
        }

        protected override string ValueAsString() => SerializableValueEditorCloner<T>.Serialize(CanvasView.NodeContext, Value);

        protected override void TakeValue(string x)
        {
            if (SerializableValueEditorCloner<T>.TryDeserialize(x, CanvasView.NodeContext, out var value))
            {
                Value = value;
                OnValueChanged(true);
            }
            else
            {
                OnValueDiscarded();
            }
            base.TakeValue(x);
        }
    }
}
