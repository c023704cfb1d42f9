using System.Collections.Generic;
using VL.Lang.Menu;
using VL.Model;

namespace VL.Lang.View
{
    /// <summary>
    /// The edit menu's entries that a selection brings along in its document. No element of this build offers entries of
    /// its own (the first commit holds no source for them), so a selection adds none beside the menu's fixed entries.
    /// </summary>
    static class SelectionMenuEntries
    {
        public static IEnumerable<IMenuEntry> CreateMenuEntries(this IEnumerable<Element> selection, Document document) => [];
    }
}
