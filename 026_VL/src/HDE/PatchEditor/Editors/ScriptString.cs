/*
 * Declares ScriptString, an empty class with no fields or methods, inside the patch editor's
 * editors namespace.
 */
using System.Windows.Controls;

using VL.Lang.View;
using VL.Lang;
using VL.HDE.PatchEditor;
using VL.HDE.PatchEditor.Editors;
using VL.Lang.PublicAPI;

using VL.UI.Core;
using VL.Core.Diagnostics;
using System.Drawing.Drawing2D;
using VL.Model;
using System.Reactive.Concurrency;
using System.Windows.Forms;
using VL.Core.CompilerServices;

namespace VL.HDE.PatchEditor.Editors
{
    class ScriptString { }
}
