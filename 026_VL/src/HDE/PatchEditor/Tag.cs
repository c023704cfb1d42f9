/*
 * Groups an element identity, its parent menu entry, the set of document IDs it covers and a
 * removal flag, all filled by the constructor and changeable afterwards.
 */
using System.Collections.Generic;
using VL.Lang.Menu;
using VL.Model;

namespace VL.HDE.PatchEditor
{
    public class Tag
    {
        public ElementId Identity { get; set; }
        public MenuEntry ParentMenuEntry { get; set; }
        public HashSet<DocumentId> DocumentIDs { get; set; }
        public bool AllowRemove { get; set; }

        public Tag(ElementId id, MenuEntry parentMenuEntry, HashSet<DocumentId> documents, bool allowRemove)
        {
            Identity = id;
            ParentMenuEntry = parentMenuEntry;
            // The caller's set is kept as the same object, so later changes made through either
            // reference show up in both.
            DocumentIDs = documents;
            AllowRemove = allowRemove;
        }
    }
}
