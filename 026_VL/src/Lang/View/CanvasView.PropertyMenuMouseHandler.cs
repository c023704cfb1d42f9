/*
 * Mouse handler for the property menu that passes the view and the initial event to the base
 * handler, with the same third argument the other canvas handlers use.
 */
using System.Collections.Immutable;
using VL.Core;
using System.Windows.Forms;
using VL.Lib.IO;
using System.Runtime.CompilerServices;
using VL.Model;
using VL.Core.Viewer.GraphicalEditor;
using VL.Core.Viewer;
using VL.HDE.PatchEditor.Editors;
using VL.HDE.PatchEditor;
using VL.Lang.Symbols;
using VL.Lang.View;
using VL.Lang.PublicAPI;
using static VL.Model.ElementExtensions;
using static VL.Model.ModelExtensions;
using static VL.Core.Viewer.Styles;
using WeifenLuo.WinFormsUI.Docking;
using System.Windows.Forms.Design;

namespace VL.Lang.View
{
    partial class CanvasView
    {
        /// <summary>
        /// Declares no members of its own, so all of its mouse behavior comes from
        /// MouseHandlerBase.
        /// </summary>
        internal class PropertyMenuMouseHandler : MouseHandlerBase<CanvasView>
        {
            public PropertyMenuMouseHandler(CanvasView view, VMouseEventArgs initial) : base(view, initial, true)
            {
            }
        }

    }
}
