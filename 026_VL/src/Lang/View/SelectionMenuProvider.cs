/*
 * Supplies context-menu entries for the editor. The selection provider defers building its entries
 * until they are enumerated, and each enumeration asks the canvas window's menu factory again with
 * the selection, bounds and direction captured at construction. The explorer provider wraps the
 * comment-menu entries for one code element in a single Documentation Menu entry, rebuilt on every
 * enumeration.
 */
using System.Collections.Generic;
using System.Drawing;
using VL.Core;
using VL.Lang.Menu;
using VL.Lang.PublicAPI;
using VL.Model;

namespace VL.Lang.View
{
    class SelectionMenuProvider : IMenuProvider
    {
        public SelectionMenuProvider(CanvasView activePatch, RectangleF bounds, IEnumerable<ElementView> selection, bool? moveUp)
        {
            MenuEntries = EnumerableEx.Defer(() => activePatch.CanvasWindow.MenuFactory.GetContextMenu(activePatch, selection, bounds, moveUp));
        }

        public IEnumerable<IMenuEntry> MenuEntries { get; }

        public System.Action OnUpdate { get; set; }
    }

    class ExplorerMenuProvider : IMenuProvider
    {
        CanvasView FActivePatch;
        Element FCodeElement;

        public ExplorerMenuProvider(CanvasView activePatch, Element codeElement)
        {
            FActivePatch = activePatch;
            FCodeElement = codeElement;
        }

        public IEnumerable<IMenuEntry> MenuEntries
        {
            get
            {
                var result = new MenuEntry("Documentation Menu");

                foreach (var entry in MenuFactory.GetCodeElementCommentMenu(FActivePatch, FCodeElement))
                    result.AddEntry(entry);

                yield return result;
            }
        }

        public System.Action OnUpdate { get; set; }
    }
}
