/*
 * Supplies the context menu for a link end as one root entry, which is rebuilt each time
 * MenuEntries is enumerated. Under the root it adds a Replace submenu, but only when the data hub
 * is a pad with replace options, followed by an empty Create entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VL.Core;
using VL.Core.Viewer;
using VL.Lang.Menu;
using VL.Lang.Symbols;
using VL.Model;

namespace VL.Lang.View
{
    class LinkEndMenuProvider : IMenuProvider
    {
        private DataHub FDataHub;
        private CanvasView FCanvasView;

        public LinkEndMenuProvider(CanvasView canvasView, DataHub hub)
        {
            FDataHub = hub;
            FCanvasView = canvasView;
        }

        public IEnumerable<IMenuEntry> MenuEntries
        {
            get
            {
                var root = new MenuEntry("Selection Menu");
                foreach (var e in BuildMenu())
                    root.AddEntry(e);
                yield return root;
            }
        }

        public Action OnUpdate { get; set; }

        private IEnumerable<IMenuEntry> BuildMenu()
        {
            var replace = new MenuEntry("Replace");
            // Memoize lets the Any check and the loop below share one enumeration of the factory's
            // entries.
            var replacePadEntries = (FDataHub is Pad pad ? MenuFactory.GetReplacePadMenu(pad) : Enumerable.Empty<IMenuEntry>()).Memoize();

            if (replacePadEntries.Any())
            {
                foreach (var e in replacePadEntries)
                    replace.AddEntry(e);
                yield return replace;
            }

            var create = new MenuEntry("Create");
            yield return create;
        }
    }
}
