/*
 * Models menu items as a tree whose nodes carry callbacks for clicking, checking and expanding.
 * The child list and the context list are both created on first read, and the first of those reads
 * runs the expand callback once so it can fill either list. AddEntry and AddContextEntry fill the
 * same backing lists directly. Enabled evaluates its function once and keeps the result, while
 * ShowExpander evaluates its function on every read. MenuSeparator is an inert entry with no
 * children, no name and fixed flags, apart from the settable Checked, Tag and Visible.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace VL.Lang.Menu
{
    public class MenuEntry : IMenuEntry
    {
        /// <summary>
        /// Called again on every read of ShowExpander; when it is null, no expander is shown.
        /// </summary>
        private Func<bool> showExpanderFunc;
        /// <summary>
        /// Null when no enabled function was given, which makes Enabled true. Otherwise the
        /// function runs on the first read of Enabled, and that result is returned from then on.
        /// </summary>
        private readonly Lazy<bool> enabled;
        private Action<MenuEntry> ExpandCB;
        private Action<MenuEntry> CheckCB;
        private Action<MenuEntry> ClickCB;
        private List<IMenuEntry> FEntries;
        private List<IMenuEntry> FContextEntries;
        /// <summary>
        /// Shared by Entries and ContextEntries so the expand callback runs for whichever list is
        /// read first and never again.
        /// </summary>
        private bool FExpanded;

        /// <summary>
        /// Entry built only for checking: it has no click callback, no shortcut and no enabled
        /// function, so Enabled is always true.
        /// </summary>
        public MenuEntry(string name, Action<MenuEntry> checkCB)
        {
            Name = name;
            CheckCB = checkCB;
            Visible = true;
        }

        public MenuEntry(string name, Keys shortcutKeys, Action<MenuEntry> clickCB, Func<bool> enabledFunc = null)
        {
            Name = name;
            ClickCB = clickCB;
            ShortcutKeys = shortcutKeys;
            Visible = true;
            if (enabledFunc != null)
                enabled = new Lazy<bool>(enabledFunc);
        }

        public MenuEntry(string name)
            : this(name, Keys.None)
        {
        }

        public MenuEntry(string name, Keys shortcutKeys)
            : this(name, shortcutKeys, null, null)
        {
        }

        /// <summary>
        /// Chains to the shortcut constructor with Keys.None and no enabled function, then adds the
        /// expander hooks.
        /// </summary>
        public MenuEntry(string name, Action<MenuEntry> clickCB, Func<bool> showExpanderFunc, Action<MenuEntry> expandCB)
            : this(name, Keys.None, clickCB, null)
        {
            ExpandCB = expandCB;
            this.showExpanderFunc = showExpanderFunc;
        }

        public MenuEntry(string name, Action<MenuEntry> clickCB, Action<MenuEntry> checkCB, Func<bool> showExpanderFunc, Action<MenuEntry> expandCB)
            : this(name, Keys.None, clickCB, null)
        {
            CheckCB = checkCB;
            ExpandCB = expandCB;
            this.showExpanderFunc = showExpanderFunc;
        }

        public string Name { get; private set; }
        public string Tooltip { get; set; }
        public bool ContextShowing { get; set; }
        public Keys ShortcutKeys { get; private set; }
        public bool Enabled => enabled == null || enabled.Value;
        public virtual bool ShowExpander => showExpanderFunc != null && showExpanderFunc();
        public bool? Checked { get; set; }

        public virtual void Check() => CheckCB?.Invoke(this);
        public virtual void Click() => ClickCB?.Invoke(this);

        public IEnumerable<IMenuEntry> Entries
        {
            get
            {
                // AddEntry also creates this list, so entries added before the first read keep
                // this getter from calling the expand callback; only a first read of
                // ContextEntries could still trigger it then.
                if (FEntries == null)
                {
                    FEntries = new List<IMenuEntry>();
                    if (!FExpanded)
                    {
                        FExpanded = true;
                        ExpandCB?.Invoke(this);
                    }
                }
                return FEntries;
            }
        }

        public IReadOnlyList<IMenuEntry> ContextEntries
        {
            get
            {
                // ExpandCB serves both lists and runs at most once, when the first list is
                // read. The run can add to either list.
                if (FContextEntries == null)
                {
                    FContextEntries = new List<IMenuEntry>();
                    if (!FExpanded)
                    {
                        FExpanded = true;
                        ExpandCB?.Invoke(this);
                    }
                }
                return FContextEntries;
            }
        }

        /// <summary>
        /// Creates the list if needed but leaves FExpanded untouched.
        /// </summary>
        public void AddEntry(IMenuEntry entry)
        {
            if (FEntries == null)
                FEntries = new List<IMenuEntry>();
            FEntries.Add(entry);
        }

        public void AddContextEntry(IMenuEntry entry)
        {
            if (FContextEntries == null)
                FContextEntries = new List<IMenuEntry>();
            FContextEntries.Add(entry);
        }

        public object Tag { get; set; }
        public RenderHints RenderHints { get; set; }
        public bool Visible { get; set; }
        public MessageSeverity MessageSeverity { get; set; }
        public bool ContainsShortcutKeys { get; set; }
    }

    /// <summary>
    /// Placeholder entry whose Expand and Click do nothing; it reports no children and is always
    /// enabled.
    /// </summary>
    public class MenuSeparator : IMenuEntry
    {
        public string Name => null;
        public string Tooltip => null;

        public void Expand()
        {
        }

        public void Click()
        {
        }

        public IEnumerable<IMenuEntry> Entries => Enumerable.Empty<IMenuEntry>();
        public IReadOnlyList<IMenuEntry> ContextEntries => Array.Empty<IMenuEntry>();
        public Keys ShortcutKeys => Keys.None;
        public bool Enabled => true;
        public bool ShowExpander => false;
        public bool? Checked { get; set; }
        public object Tag { get; set; }
        public MessageSeverity MessageSeverity => MessageSeverity.None;
        public bool ContainsShortcutKeys => false;
        /// <summary>
        /// Starts visible, matching MenuEntry, whose constructors set Visible to true.
        /// </summary>
        public bool Visible { get; set; } = true;
    }
}
