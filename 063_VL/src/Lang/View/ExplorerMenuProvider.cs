/*
 * Provides the context menu for a single code element. It returns one "Documentation Menu" entry
 * whose sub-entries are the comment commands that MenuFactory builds for that element in the
 * active patch.
 */
using System;
using System.Collections.Generic;
using VL.Lang.Menu;
using VL.Core;
using VL.Model;

namespace VL.Lang.View
{
    class ExplorerMenuProvider : IMenuProvider
    {
        
        Element FCodeElement;
        CanvasView FActivePatch;
        public ExplorerMenuProvider(CanvasView activePatch, Element codeElement)
        {
            this.FActivePatch = activePatch;
            this.FCodeElement = codeElement;
        }

        public IEnumerable<IMenuEntry> MenuEntries
        {
            // The iterator runs again on every enumeration, so the submenu and the MenuFactory
            // call are rebuilt each time rather than cached.
            get
            {
                var annotationCommands = new MenuEntry("Documentation Menu");

                foreach (IMenuEntry entry in MenuFactory.GetCodeElementCommentMenu(FActivePatch, FCodeElement))
                {
                    annotationCommands.AddEntry(entry);
                }

                yield return annotationCommands;
            }
        }

        public Action OnUpdate { get; set; }
    }
}
