/*
 * Stacks keyed child controls in a scrolling, padded panel and sizes itself to fit them. The
 * constructor runs the designer setup and stores the session and element id. It then calls the
 * abstract InitializeEntries, where subclasses call AddEntry and AddSeparator, and finally sums
 * the entry heights into the client size. WriteInfo looks the element up in the session's current
 * solution and, for a slot, writes the text of the "Summary" entry back.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using VL.Model;

namespace VL.HDE.PatchEditor
{
    public abstract class InfoControl : UserControl
    {
        /// <summary>
        /// Keyed entries for later lookup. Dictionary.Add throws on a duplicate key, so each key
        /// can be added only once, and WriteInfo needs a "Summary" key to exist.
        /// </summary>
        protected Dictionary<string, UserControl> Entries = new Dictionary<string, UserControl>();

        protected VL.Model.VLSession FSession;

        /// <summary>
        /// Read through the session on every access, so it always gives whichever solution the
        /// session holds at that moment.
        /// </summary>
        protected VL.Model.Solution CurrentSolution => FSession.CurrentSolution;
        protected VL.Model.ElementId FElementId;

        private Panel Panel;

        private System.ComponentModel.IContainer components;

        public InfoControl(VL.Model.VLSession session, VL.Model.ElementId infoElementId)
        {
            this.InitializeComponent();
            this.FSession = session;
            this.FElementId = infoElementId;
            // This runs inside the base constructor, before any derived constructor body, so the
            // entries must not depend on state that body sets.
            InitializeEntries();

            int totalHeight = 0;
            // The cast to UserControl assumes the panel holds only controls added through
            // AddEntry.
            foreach (UserControl entry in this.Panel.Controls)
            {
                entry.BringToFront();
                totalHeight += entry.Height;
            }

            // The width is fixed at 400. The height is the entry heights plus the panel's vertical
            // padding, which is 6 top and 6 bottom: entries of 30 and 50 give 92.
            this.ClientSize = new Size(400, totalHeight + Panel.Padding.Vertical);
        }

        protected abstract void InitializeEntries();

        protected void AddEntry(UserControl entry, string key = "")
        {
            // An empty key falls back to the control's Name; separators set Name to their label,
            // so the label becomes the key.
            if (key == "")
                key = entry.Name;
            this.Entries.Add(key, entry);
            this.Panel.Controls.Add(entry);
        }

        protected void AddSeparator(string label)
        {
            var separator = new UserControl { TabStop = false, Name = label, Dock = DockStyle.Top, BackColor = Color.LightGray };
            var space = new Panel { Height = 10, Dock = DockStyle.Top, BackColor = System.Drawing.SystemColors.Control };
            separator.Controls.Add(space);
            var lbl = new Label { Text = label, AutoSize = true, Padding = new Padding(5), Dock = DockStyle.Top };
            separator.Controls.Add(lbl); lbl.BringToFront(); // Not sure that this is even necessary, but it doesn't hurt to make sure it's on top
            // 10 for the spacer plus the label's own height.
            separator.Height = space.Height + lbl.Height;
            AddEntry(separator);
        }

        /// <summary>
        /// Recomputes the size with the constructor's formula. Call it after an entry changes
        /// height, since nothing else resizes the control.
        /// </summary>
        protected void UpdateHeight()
        {
            int totalHeight = 0;
            foreach (UserControl entry in this.Panel.Controls)
                totalHeight += entry.Height;
            this.ClientSize = new Size(400, totalHeight + Panel.Padding.Vertical);
        }

        // Write Box Values back to VL data structures
        public virtual void WriteInfo()
        {
            // Only a Slot is written; for any other element kind the call changes nothing. The
            // solution reached from WithSummary's result is then made current.
            var s = CurrentSolution.GetDescendent(FElementId);
            if (s is Slot)
                (s as Slot)
                    .WithSummary(Entries["Summary"].Text)
                    .Solution.MakeCurrent();
        }

        /// <summary>
        /// Standard designer disposal: the components container is released only when disposing
        /// managed resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.Panel = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // Panel
            // 
            this.Panel.AutoScroll = true;
            this.Panel.BackColor = System.Drawing.SystemColors.Control;
            this.Panel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Panel.Location = new System.Drawing.Point(0, 0);
            this.Panel.Name = "Panel";
            this.Panel.Padding = new System.Windows.Forms.Padding(6);
            this.Panel.Size = new System.Drawing.Size(355, 233);
            this.Panel.TabIndex = 0;
            // 
            // InfoControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ControlDark;
            this.Controls.Add(this.Panel);
            this.Name = "InfoControl";
            this.Size = new System.Drawing.Size(355, 233);
            this.ResumeLayout(false);

        }
        #endregion
    }

}
