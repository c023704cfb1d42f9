/*
 * Bundles the canvas, parent view, type, value and view-only flag an editor is built from.
 */
using System;

using VL.Lang.View;

namespace VL.HDE.PatchEditor.Editors
{
    record struct EditorContext(CanvasView Canvas, View Parent, Type Type, object Value, bool ViewOnly);
}
