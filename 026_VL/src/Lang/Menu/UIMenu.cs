/*
 * Menu entries whose child lists are built only when first read. Reading Entries for the first
 * time creates an empty list and then runs the expand callback, which fills it through AddEntry or
 * AddContextEntry. Click and Check pass the entry to the callbacks given at construction. The
 * enabled condition is read once and then kept. MenuSeparator is a fixed entry that has no name,
 * no children and no actions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VL.Lib.IO;

namespace VL.Lang.Menu
{
    public class MenuEntry : IMenuEntry
    {
        private Func<bool> showExpanderFunc;

        /// <summary>
        /// Wraps the enabled callback, so it runs at most once, on the first read of Enabled. Later
        /// changes in the condition are not seen by this entry.
        /// </summary>
        private readonly Lazy<bool> enabled;

        public string Name { get; private set; }
        public string Tooltip { get; set; }

        public bool ContextShowing { get; set; }

        public Keys ShortcutKeys { get; private set; }

        /// <summary>
        /// An entry built without an enabled callback counts as enabled.
        /// </summary>
        public bool Enabled => enabled == null || enabled.Value;

        /// <summary>
        /// False when no expander callback was given. Otherwise true only when the callback returns
        /// true.
        /// </summary>
        public virtual bool ShowExpander => showExpanderFunc?.Invoke() == true;

        public bool? Checked { get; set; }

        private Action<MenuEntry> ExpandCB;
        private Action<MenuEntry> CheckCB;
        private Action<MenuEntry> ClickCB;

        // Empty list not nice - cause intendation
        private List<IMenuEntry> FEntries = null;
        /// <summary>
        /// Both lists stay null until the first add or the first read. A null Entries list is what
        /// makes that first read run the expand callback.
        /// </summary>
        private List<IMenuEntry> FContextEntries = null;

        /// <summary>
        /// Sets only the check callback, so the entry has no shortcut and no click action, and it
        /// is always enabled.
        /// </summary>
        public MenuEntry(string name, Action<MenuEntry> checkCB)
        {
            Name = name;
            CheckCB = checkCB;
            this.Visible = true;
        }

        /// <summary>
        /// A null enabled callback leaves the Lazy unset, which makes Enabled true.
        /// </summary>
        public MenuEntry(string name, Keys shortcutKeys = Keys.None, Action<MenuEntry> action = null, Func<bool> enabled = null)
        {
            Name = name;
            ClickCB = action;
            ShortcutKeys = shortcutKeys;
            this.Visible = true;
            if (enabled is not null)
                this.enabled = new Lazy<bool>(enabled);
        }

        public MenuEntry(string name) : this(name, Keys.None) { }

        public MenuEntry(string name, Keys shortcutKeys) : this(name, shortcutKeys, null) { }

        /// <summary>
        /// Passes null for enabled, so an expandable entry built this way is always enabled.
        /// </summary>
        public MenuEntry(string name, Action<MenuEntry> clickCB, Func<bool> showExpanderFunc, Action<MenuEntry> expandCB) : this(name, Keys.None, clickCB, null)
        {
            this.ExpandCB = expandCB;
            this.showExpanderFunc = showExpanderFunc;
        }

        public MenuEntry(string name, Action<MenuEntry> clickCB, Action<MenuEntry> checkCB, Func<bool> showExpanderFunc, Action<MenuEntry> expandCB) : this(name, Keys.None, clickCB, null)
        {
            this.CheckCB = checkCB;
            this.ExpandCB = expandCB;
            this.showExpanderFunc = showExpanderFunc;
        }

        public virtual void Check() => this.CheckCB?.Invoke(this);

        public virtual void Click() => this.ClickCB?.Invoke(this);

        /// <summary>
        /// Resets only the main list, so the next read of Entries runs the expand callback again.
        /// Context entries that were already added are kept.
        /// </summary>
        public void ClearEntries() => FEntries = null;

        public IEnumerable<IMenuEntry> Entries
        {
            get
            {
                // The list is assigned before the callback runs so that the callback's AddEntry
                // calls land in it. A nested read of Entries during the callback then sees a list
                // and does not expand again.
                if (this.FEntries == null)
                {
                    this.FEntries = new List<IMenuEntry>();

                    this.ExpandCB?.Invoke(this);
                }

                return this.FEntries;
            }
        }

        public IReadOnlyList<IMenuEntry> ContextEntries 
        {
            get
            {
                // Reading this, the first time the context list is missing, also runs the same
                // expand callback through Entries, unless the main list was already built.
                if (this.FContextEntries == null)
                {
                    this.FContextEntries = new List<IMenuEntry>();

                    _ = this.Entries;
                }
                    
                return this.FContextEntries;
            }
        }

        /// <summary>
        /// Adding an entry before Entries is first read creates the list early, so the expand
        /// callback will not run on that read.
        /// </summary>
        public void AddEntry(IMenuEntry entry)
        {
            if (this.FEntries == null)
                this.FEntries = new List<IMenuEntry>();

            this.FEntries.Add(entry);
        }

        public void AddContextEntry(IMenuEntry entry)
        {
            if (this.FContextEntries == null)
                this.FContextEntries = new List<IMenuEntry>();

            this.FContextEntries.Add(entry);
        }

        public object Tag { get; set; }

        public RenderHints RenderHints { get; set; }

        public bool Visible { get; set; }

        public MessageSeverity MessageSeverity { get; set; }

        public bool ContainsShortcutKeys { get; set; }
    }

    /// <summary>
    /// Always enabled, never expandable, and it has no shortcut or children. Only Checked, Tag and
    /// Visible can be set, and Visible starts as true.
    /// </summary>
    public class MenuSeparator : IMenuEntry
    {
        public string Name => null;
        public string Tooltip => null;

        public void Expand() { }
        public void Click() { }
        public IEnumerable<IMenuEntry> Entries => Enumerable.Empty<IMenuEntry>();
        public IReadOnlyList<IMenuEntry> ContextEntries => Array.Empty<IMenuEntry>();
        public Keys ShortcutKeys => Keys.None;
        public bool Enabled => true;
        public bool ShowExpander => false;
        public bool? Checked { get; set; }
        public object Tag { get; set; }
        public bool Visible { get; set; } = true;
        public MessageSeverity MessageSeverity => MessageSeverity.Info;
        public bool ContainsShortcutKeys => false;
    }
}
