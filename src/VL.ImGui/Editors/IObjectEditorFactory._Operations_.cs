using VL.ImGui.Editors;

namespace _VL_ImGui_.ImGui.Editors.IObjectEditorFactory
{
    public static class _Operations_
    {
        /// <summary>The factory of the editors for the value types ImGui has widgets for.</summary>
        public static global::VL.ImGui.Editors.IObjectEditorFactory CreateDefault() => ObjectEditorFactory.Default;
    }
}
