/*
 * Declares the contracts for menu content: entries expose display text, shortcut keys, click
 * action, enabled, visible and checked state, and nested entries, while a provider supplies
 * top-level entries and an update callback. RenderHints bundles per-entry drawing hints; its
 * default value has no error, VersionHint.None and no operation colour.
 */
using VL.Core;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace VL.Lang.Menu
{
    public enum VersionHint
    {
        None = 0,
        DocNewerThanHDE = 1,
        DocOlderThanHDE = 2,
    }

    public interface IMenuEntry
    {
        string Name { get; }
        string Tooltip { get; }
        VL.Lib.IO.Keys ShortcutKeys { get; }
        void Click();
        bool Enabled { get; }
        bool Visible { get; }
        bool ShowExpander { get; }
        /// <summary>
        /// Nullable, so null is a third state alongside checked and unchecked.
        /// </summary>
        bool? Checked { get; set; }
        IEnumerable<IMenuEntry> Entries { get; }
        IReadOnlyList<IMenuEntry> ContextEntries { get; }
        object Tag { get; set; }
        bool ContainsShortcutKeys { get; }
        MessageSeverity MessageSeverity { get; }
    }

    public interface IMenuProvider
    {
        IEnumerable<IMenuEntry> MenuEntries { get; }
        Action OnUpdate { get; set; }
    }

    public struct RenderHints
    {
        public bool HasError;
        public VersionHint VersionHint;
        /// <summary>
        /// The colour of the patch the entry stands for (drawn as a small rectangle beside it).
        /// </summary>
        public System.Drawing.Color? OperationColor;
    }
}
