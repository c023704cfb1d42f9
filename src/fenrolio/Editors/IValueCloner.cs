using System;
using VL.Core;

namespace VL.HDE.PatchEditor.Editors
{
    /// <summary>
    /// Copies a value before an editor changes it, so the value the runtime holds is not mutated in place.
    /// </summary>
    interface IValueCloner
    {
        /// <summary>False when Clone returns the value itself.</summary>
        bool IsActuallyCloning { get; }

        object Clone(object value, NodeContext nodeContext);
    }

    /// <summary>Whether an editor entry of the EditorFactory handles the type (in view-only mode or not).</summary>
    delegate bool EditorSelector(Type type, bool viewOnly);

    /// <summary>Creates the editor of an entry.</summary>
    delegate IValueEditor EditorConstructor(EditorContext context);

    /// <summary>Creates the cloner for values of the type.</summary>
    delegate IValueCloner EditorValueClonerConstructor(Type type);
}
