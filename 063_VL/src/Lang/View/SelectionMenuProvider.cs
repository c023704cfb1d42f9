/*
 * Provides the context menu for a selection on the active canvas.
 */
using System;
using System.Collections.Generic;
using VL.Lang.Menu;
using VL.Core;
using System.Drawing;

namespace VL.Lang.View
{
    class SelectionMenuProvider : IMenuProvider
    {
        public SelectionMenuProvider(CanvasView activePatch, RectangleF bounds, ISelection selection, bool? moveUp)
        {
            // Defer delays the MenuFactory call until enumeration and repeats it on every
            // enumeration, so the menu reflects the selection as it is at that moment.
            MenuEntries = EnumerableEx.Defer(() => MenuFactory.GetContextMenu(activePatch, selection, bounds, moveUp));
        }
        
        public IEnumerable<IMenuEntry> MenuEntries
        {
            get; private set;
        }

        public Action OnUpdate { get; set; }
    }
}
