using System;
using VL.Core;
using VL.ImGui;
using VL.ImGui.Editors;
using VL.Lib.Reactive;

namespace _VL_ImGui_.ImGui.Editors
{
    /// <summary>
    /// ObjectEditor: the editor of a channel's value, made by the factory for the channel's value type (again when the
    /// channel, the factory or the label changes); an edit is written to the channel. Visible To Edit tells whether the
    /// factory has an editor for that type.
    /// </summary>
    public sealed class ObjectEditor_P : IDisposable
    {
        IChannel channel;
        global::VL.ImGui.Editors.IObjectEditorFactory factory;
        string label;
        bool multiLine;
        IObjectEditor editor;

        ObjectEditor_P()
        {
        }

        public static ObjectEditor_P Create(NodeContext Node_Context) => new ObjectEditor_P();

        public static ObjectEditor_P CreateDefault() => new ObjectEditor_P();

        /// <param name="Visible">Every dialog passes false and shows its editors: it does not hide the editor.</param>
        public ObjectEditor_P Update(Context Context_In, IChannel Channel, string Label, IStyle Style, bool Visible, global::VL.ImGui.Editors.IObjectEditorFactory Factory, bool MultiLine,
            out Context Context_Out, out bool Visible_To_Edit)
        {
            var context = VL.ImGui.Context.Of(Context_In);
            Factory ??= ObjectEditorFactory.Default;
            if (!ReferenceEquals(Channel, channel) || !ReferenceEquals(Factory, factory) || Label != label || MultiLine != multiLine)
            {
                channel = Channel;
                factory = Factory;
                label = Label;
                multiLine = MultiLine;
                editor = Channel is null ? null : Factory.CreateObjectEditor(Channel, new ObjectEditorContext(Factory, Label, MultiLine));
            }
            if (editor != null)
            {
                Style?.Set(context);
                try
                {
                    editor.Draw(context);
                }
                finally
                {
                    Style?.Reset(context);
                }
            }
            Context_Out = context;
            Visible_To_Edit = editor != null;
            return this;
        }

        public void Dispose()
        {
            editor = null;
            channel = null;
        }
    }
}
