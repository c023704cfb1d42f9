/*
 * The Assemblies tab lists the DLL names found in the runtime directory, and the Browse tab picks
 * files from disk. A double-click in the list, the OK button or a completed file pick closes the
 * dialog with OK. References then joins the selected names, which have no FullPath, with the
 * browsed files, which carry a name and a path. ClearSelection empties both sources before the
 * dialog is reused.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace VL.HDE.PatchEditor
{
    /// <summary>
    /// Picks assemblies to reference (NavigationMenuProvider.AddGACDependencyWithDialog): the framework's
    /// assemblies by name, or, unless HideFileBrowseTab, files by path.
    /// </summary>
    sealed class ReferenceDialog : Form
    {
        public sealed class Reference
        {
            public string Name { get; set; }
            public string FullPath { get; set; }
        }

        readonly TabControl tabs = new TabControl { Dock = DockStyle.Fill };
        readonly TabPage browseTab = new TabPage("Browse");
        /// <summary>
        /// MultiExtended allows Shift and Ctrl selection of several assemblies.
        /// </summary>
        readonly ListBox assemblies = new ListBox { Dock = DockStyle.Fill, SelectionMode = SelectionMode.MultiExtended, Sorted = true };
        /// <summary>
        /// Browsed files add up over several picks and remain until ClearSelection.
        /// </summary>
        readonly List<string> browsedFiles = new List<string>();

        public ReferenceDialog()
        {
            Width = 400;
            Height = 500;
            StartPosition = FormStartPosition.CenterParent;

            // If the directory does not exist, the list stays empty.
            var frameworkDir = RuntimeEnvironment.GetRuntimeDirectory();
            if (Directory.Exists(frameworkDir))
                assemblies.Items.AddRange(Directory.GetFiles(frameworkDir, "*.dll").Select(Path.GetFileNameWithoutExtension).ToArray());
            assemblies.DoubleClick += (s, e) => DialogResult = DialogResult.OK;
            var assembliesTab = new TabPage("Assemblies");
            assembliesTab.Controls.Add(assemblies);

            var browse = new System.Windows.Forms.Button { Text = "Browse...", Dock = DockStyle.Top };
            browse.Click += (s, e) =>
            {
                using var dialog = new OpenFileDialog { Filter = "Assemblies (*.dll;*.exe)|*.dll;*.exe", Multiselect = true };
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    // Setting DialogResult closes the modal dialog right after the pick;
                    // cancelling the file dialog leaves this one open.
                    browsedFiles.AddRange(dialog.FileNames);
                    DialogResult = DialogResult.OK;
                }
            };
            browseTab.Controls.Add(browse);

            tabs.TabPages.Add(assembliesTab);
            tabs.TabPages.Add(browseTab);

            var ok = new System.Windows.Forms.Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            var cancel = new System.Windows.Forms.Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Bottom };
            // The fill-docked tabs are added first, so they take the space that remains after the
            // two bottom-docked buttons.
            Controls.Add(tabs);
            Controls.Add(ok);
            Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        public bool HideFileBrowseTab
        {
            // The tab counts as hidden exactly when its page is not in the TabControl.
            get => !tabs.TabPages.Contains(browseTab);
            set
            {
                // The Contains check keeps the page from being added twice; a re-added page goes
                // after Assemblies.
                if (value)
                    tabs.TabPages.Remove(browseTab);
                else if (!tabs.TabPages.Contains(browseTab))
                    tabs.TabPages.Add(browseTab);
            }
        }

        /// <summary>
        /// ToArray takes a snapshot, so a later ClearSelection does not empty a sequence already
        /// handed out.
        /// </summary>
        public IEnumerable<Reference> References =>
            assemblies.SelectedItems.Cast<string>().Select(n => new Reference { Name = n })
                .Concat(browsedFiles.Select(f => new Reference { Name = Path.GetFileNameWithoutExtension(f), FullPath = f }))
                .ToArray();

        /// <summary>
        /// Without this, a reopened dialog would report the earlier picks again.
        /// </summary>
        public void ClearSelection()
        {
            assemblies.ClearSelected();
            browsedFiles.Clear();
        }
    }
}
