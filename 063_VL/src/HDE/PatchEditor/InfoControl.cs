/*
 * Editor forms that show the documentation of one element of the current solution as a stack of
 * entries and write that documentation back. The abstract base stores the session and the element
 * id, lets the subclass fill the panel in InitializeEntries, and sizes the form to the total
 * height of the entries. Each entry is kept in Entries under a string key. WriteInfo reads the
 * entries back through their Text, where null means nothing of the user's own, applies each value
 * through With calls that return changed elements, and makes the resulting solution current.
 * DocumentInfoControl edits document metadata. TaggedInfoControl edits summary, remarks, tags and,
 * for patches, the descriptions of properties, inputs and outputs.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using VL.Core.Viewer;
using VL.Lang.Symbols;
using VL.Model;

namespace VL.HDE.PatchEditor
{
    public abstract class InfoControl : UserControl
    {
        Model.VLSession FSession;
        protected ElementId FElementId;
        IContainer components = null;
        Panel Panel;

        protected Model.Solution CurrentSolution => FSession.CurrentSolution;
        /// <summary>
        /// WriteInfo looks values up by the same keys the entries were added under; Add throws on a
        /// duplicate key.
        /// </summary>
        protected Dictionary<string, UserControl> Entries = new Dictionary<string, UserControl>();

        public InfoControl(Model.VLSession session, ElementId infoElementId)
        {
            InitializeComponent();
            FSession = session;
            FElementId = infoElementId;

            // Runs the subclass override before the subclass constructor body, so the override can
            // rely only on FSession and FElementId, which are set above.
            InitializeEntries();
            var height = 0;
            foreach (var element in Panel.Controls.Cast<UserControl>())
            {
                // BringToFront changes the z-order that top docking follows, so this loop sets the
                // on-screen order of the entries.
                element.BringToFront();
                height += element.Height;
            }
            // The width is fixed at 400. The height is the sum of the entries plus the panel
            // padding, e.g. entries of 41, 41 and 25 pixels with a padding of 6 give 107 + 12 =
            // 119.
            ClientSize = new Size(400, height + Panel.Padding.Vertical);
        }

        protected abstract void InitializeEntries();

        protected void AddEntry(UserControl entry, string key = "")
        {
            // Falls back to the control's Name, which the label-only DocumentationEntryControl
            // constructor sets to the label.
            if (key == "")
                key = entry.Name;
            Entries.Add(key, entry);
            Panel.Controls.Add(entry);
        }

        protected void AddSeparator(string label)
        {
            // Stored as an entry under its label, so that label must not clash with any other
            // entry key.
            var separator = new UserControl() { TabStop = false, Name = label };
            separator.Dock = DockStyle.Top;
            separator.BackColor = Color.LightGray;
            separator.Height = 25;

            var spacer = new Panel();
            spacer.Height = 10;
            spacer.Dock = DockStyle.Top;
            spacer.BackColor = SystemColors.Control;
            separator.Controls.Add(spacer);

            var labelControl = new Label();
            labelControl.Text = label;
            labelControl.Dock = DockStyle.Top;
            separator.Controls.Add(labelControl);
            // The label is moved to the front of the z-order, so it docks below the 10-pixel
            // spacer and the spacer becomes the gap above the heading.
            labelControl.BringToFront();

            AddEntry(separator);
        }

        /// <summary>
        /// Hooked to the remarks entry's HeightChanged so the form follows that entry as it grows.
        /// </summary>
        protected void UpdateHeight()
        {
            var height = 0;
            foreach (var element in Panel.Controls.Cast<UserControl>())
                height += element.Height;

            ClientSize = new Size(400, height + Panel.Padding.Vertical);
        }

        public virtual void WriteInfo()
        {
            var editedNode = CurrentSolution.GetDescendent(FElementId);
            // Only a slot's summary is written here; subclasses override this for other elements.
            if (editedNode is Model.Slot)
            {
                var slot = editedNode as Model.Slot;
                slot.WithSummary(Entries["Summary"].Text).Solution.MakeCurrent();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        void InitializeComponent()
        {
            this.Panel = new Panel();
            this.SuspendLayout();
            // 
            // Panel
            // 
            this.Panel.AutoScroll = true;
            this.Panel.BackColor = SystemColors.Control;
            this.Panel.Dock = DockStyle.Fill;
            this.Panel.Location = new Point(0, 0);
            this.Panel.Name = "Panel";
            this.Panel.Padding = new Padding(6);
            this.Panel.Size = new Size(355, 233);
            this.Panel.TabIndex = 0;
            // 
            // InfoControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = SystemColors.ControlDark;
            this.Controls.Add(this.Panel);
            this.Name = "InfoControl";
            this.Size = new Size(355, 233);
            this.ResumeLayout(false);
        }
    }

    public class DocumentInfoControl : InfoControl
    {
        public DocumentInfoControl(Model.VLSession session, DocumentId infoElementId) : base(session, infoElementId)
        {
        }

        protected override void InitializeEntries()
        {
            var document = CurrentSolution.GetDocument((DocumentId)FElementId);

            var summaryEntry = new DocumentationEntryControl("Summary", "summary", document.Summary, "");
            AddEntry(summaryEntry);

            var authorsEntry = new DocumentationEntryControl("Authors", "a comma-separated list of authors", document.Authors, "");
            AddEntry(authorsEntry);

            var creditsEntry = new DocumentationEntryControl("Credits", "credits", document.Credits, "");
            AddEntry(creditsEntry);

            var licenseUrlEntry = new DocumentationEntryControl("License URL", "URL pointing to license", document.LicenseUrl?.ToString(), "", isURL: true);
            AddEntry(licenseUrlEntry);

            var projectUrlEntry = new DocumentationEntryControl("Project URL", "URL pointing to project description/documentation", document.ProjectUrl?.ToString(), "", isURL: true);
            AddEntry(projectUrlEntry);
        }

        public override void WriteInfo()
        {
            // A null or malformed URL makes the Uri constructor throw, and the empty catch then
            // passes null on instead of failing the save.
            Uri licenseUrl = null, projectUrl = null;
            try
            {
                licenseUrl = new Uri(Entries["License URL"].Text);
            }
            catch
            {
            }
            try
            {
                projectUrl = new Uri(Entries["Project URL"].Text);
            }
            catch
            {
            }
            // The entries are keyed by their labels, because the shorter constructor uses the
            // label as the control's Name.
            var document = CurrentSolution.GetDocument((DocumentId)FElementId).WithSummary(Entries["Summary"].Text) as Document;
            document.WithAuthors(Entries["Authors"].Text).WithCredits(Entries["Credits"].Text).WithLicenseUrl(licenseUrl).WithProjectUrl(projectUrl).Solution.MakeCurrent();
        }


    }

    public class TaggedInfoControl : InfoControl
    {
        public TaggedInfoControl(Model.VLSession session, Model.ElementId infoElementId) : base(session, infoElementId)
        {
        }

        protected override void InitializeEntries()
        {
            var content = CurrentSolution.GetDescendent(FElementId);
            var taggedInfo = content as Model.ITaggedInfo;
            // When present, the forwarded operation supplies the fallback summary and remarks, and
            // further down the pin descriptions, matched by name.
            var operation = content.GetSymbol() as IOperationDefinitionSymbol;

            var summaryEntry = new DocumentationEntryControl("Summary", "summary", taggedInfo?.Summary, operation?.ForwardedOperation?.Summary);
            AddEntry(summaryEntry);

            var remarksEntry = new DocumentationEntryControl("Remarks", "remarks", taggedInfo?.Remarks, operation?.ForwardedOperation?.Remarks, true);
            // Remarks is the only multiline entry, so it is the only one whose growth resizes the
            // form.
            remarksEntry.HeightChanged = UpdateHeight;
            AddEntry(remarksEntry);

            var joinedInfoTags = string.Join(" " , taggedInfo?.Tags ?? Enumerable.Empty<string>().ToImmutableArray());
            var tagsEntry = new DocumentationEntryControl("Tags", "a space-separated list of tags", joinedInfoTags, "", autoCompleteList: content.Session.GetInfoTags());
            AddEntry(tagsEntry);

            if (content is Patch patch)
                InitPatchEntries(patch);
            // WriteInfo(Node) checks the same condition, so an entry exists for every pin it
            // writes back.
            if (content is Node node && node.SinglePatch is object && node.IsAnyDefinition)
                InitPatchEntries(node.SinglePatch, operation?.ForwardedOperation);
        }

        void InitPatchEntries(Patch patch, IOperationDefinitionSymbol forwardedOperation = null)
        {
            if (patch.Slots.Any())
            {
                AddSeparator("Properties");
                foreach (var property in patch.Slots)
                {
                    var summaryEntry = new DocumentationEntryControl(property.Name, "description for the property: " + property.Name , property.Summary, "");
                    // Keyed by identity, the same key WriteInfo(Patch) uses to find the value.
                    AddEntry(summaryEntry, property.Identity.ToString());
                }
            }

            if (patch.Inputs.Any())
            {
                AddSeparator("Inputs");
                foreach (var input in patch.Inputs)
                {
                    var foreignSymbol = forwardedOperation?.Inputs.FirstOrDefault(i => i.Name == input.Name);
                    var inputEntry = new DocumentationEntryControl(input.Name, "description for the input: " + input.Name, input.Comment, foreignSymbol?.Summary);
                    AddEntry(inputEntry, input.Identity.ToString());
                }
            }
            if (patch.Outputs.Any())
            {
                AddSeparator("Outputs");
                foreach (var output in patch.Outputs)
                {
                    var foreignSymbol = forwardedOperation?.Outputs.FirstOrDefault(o => o.Name == output.Name);
                    var outputEntry = new DocumentationEntryControl(output.Name, "description for the output: " + output.Name, output.Comment, foreignSymbol?.Summary);
                    AddEntry(outputEntry, output.Identity.ToString());
                }
            }
        }

        public override void WriteInfo()
        {
            var editedNode = CurrentSolution.GetDescendent(FElementId);
            if (editedNode is Model.IEditableInfo<Model.Element>)
            {
                editedNode = (editedNode as Model.IEditableInfo<Model.Element>).WithSummary(Entries["Summary"].Text);
                editedNode = (editedNode as Model.IEditableInfo<Model.Element>).WithRemarks(Entries["Remarks"].Text);
            }
            if (editedNode is Model.IEditableTaggedInfo<Model.Element>)
            {
                // Both spaces and commas separate tags, and empty pieces are dropped: "a, b  c"
                // gives a, b and c. A null Text gives no tags.
                var tags = Entries["Tags"].Text == null ? ImmutableArray<string>.Empty : Entries["Tags"].Text.Split(new char[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries).ToImmutableArray();
                editedNode = (editedNode as Model.IEditableTaggedInfo<Model.Element>).WithTags(tags);
            }
            // The dynamic cast picks the overload by runtime type. Patches write their pins,
            // definition nodes write their single patch, and any other element comes back
            // unchanged.
            editedNode = WriteInfo(editedNode as dynamic);
            editedNode.Solution.MakeCurrent();
        }

        Model.Element WriteInfo(Model.Element element)
        {
            return element;
        }

        Model.Element WriteInfo(Model.Patch patch)
        {
            var properties = ImmutableArray.ToImmutableArray(patch.Slots);
            for (int i = 0; i < properties.Count(); i++)
            {
                // Each edit yields a new patch through ParentPatch, so the slot is read again from
                // the current patch on each pass. This depends on edits keeping the count and
                // order of the slots.
                var property = ImmutableArray.ToImmutableArray(patch.Slots)[i];
                patch = property.WithSummary(Entries[property.Identity.ToString()].Text).ParentPatch;
            }

            for (int i = 0; i < patch.Inputs.Count(); i++)
            {
                var input = patch.Inputs[i];
                // Inputs and outputs are indexed on the updated patch for the same reason.
                var comment = Entries[input.Identity.ToString()].Text;
                patch = input.WithComment(comment).ParentPatch;
            }
            for (int i = 0; i < patch.Outputs.Count(); i++)
            {
                var output = patch.Outputs[i];
                var comment = Entries[output.Identity.ToString()].Text;
                patch = output.WithComment(comment).ParentPatch;
            }

            return patch;
        }

        Model.Element WriteInfo(Model.Node node)
        {
            if (node.SinglePatch is object && node.IsAnyDefinition)
                node = WriteInfo(node.SinglePatch).ParentNode;

            return node;
        }
    }
}
