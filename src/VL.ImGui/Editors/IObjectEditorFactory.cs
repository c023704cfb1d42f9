using VL.Lib.Reactive;

namespace VL.ImGui.Editors
{
    /// <summary>
    /// Makes the ImGui editor for the value type of a channel (ObjectEditor asks it once per channel); null where it
    /// has none for that type.
    /// </summary>
    public interface IObjectEditorFactory
    {
        IObjectEditor CreateObjectEditor(IChannel channel, ObjectEditorContext context);
    }

    /// <summary>An editor of one channel's value: draws its widget and writes the user's edit to the channel.</summary>
    public interface IObjectEditor
    {
        void Draw(Context context);
    }

    /// <summary>What an editor is made with: the factory (for editors of inner values) and the label.</summary>
    public sealed class ObjectEditorContext
    {
        public ObjectEditorContext(IObjectEditorFactory factory, string label, bool multiLine)
        {
            Factory = factory;
            Label = label;
            MultiLine = multiLine;
        }

        public IObjectEditorFactory Factory { get; }

        public string Label { get; }

        public bool MultiLine { get; }
    }
}
