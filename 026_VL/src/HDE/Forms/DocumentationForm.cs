/*
 * A dockable window that shows and edits the meta-data of the document, canvas or code element
 * picked in the patch editor. Picks arrive from three sources: the active canvas view's selection
 * stream, the three pulldowns (document, canvas, code element) and code updates to the solution.
 * Each source ends in Inspect, which replaces the info control in MainPanel and reselects the
 * pulldowns to match. Save writes the info control's pending edits before switching elements, and
 * again on deactivate, hide and close. FIgnoreChange is shared state that keeps pulldown changes
 * made by code from starting a new inspection.
 */
using Microsoft.VisualStudio.Threading;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using VL.HDE.PatchEditor;
using VL.Lang.View;
using VL.Model;
using System.Threading.Tasks;
using VL.Core;
using System.IO;
using System.Reactive.Disposables;

namespace VL.HDE.Forms
{
    internal class DocumentationForm : HDEForm
    {
        /// <summary>
        /// Placeholder kept at index 0 of the canvas and code element pulldowns, which is why
        /// Inspect adds 1 to indices found by IndexOf; it is a plain string, not a ComboboxItem, so
        /// picking it yields no id.
        /// </summary>
        private const string NOSELECTION = "- - - - - - - - - -";

        /// <summary>
        /// True while Save writes and while Inspect sets pulldown indices; InspectByElement and
        /// InspectByPulldownChange return at once while it is set.
        /// </summary>
        private bool FIgnoreChange;
        private readonly VLSession FSession;
        private readonly EditorControl FEditorControl;
        /// <summary>
        /// Derived from the inspected element; the canvas pulldown lists this document's canvases
        /// and pulldown ids are resolved against it.
        /// </summary>
        private Document FDocumentOfSelectedCodeElement;
        /// <summary>
        /// Source of the code element pulldown's entries; stays null for a document or a canvas
        /// other than a selected one.
        /// </summary>
        private Canvas FCanvasOfSelectedCodeElement;
        private VL.Model.Element FSelectedCodeElement;
        /// <summary>
        /// Element whose info is shown; its Identity is compared so that picking the same element
        /// again does not save and rebuild.
        /// </summary>
        private VL.Model.Element FInspectedElement;
        /// <summary>
        /// Owned by the form and disposed in Cleanup before being replaced; null while the group
        /// label is shown, so Save then writes nothing.
        /// </summary>
        private InfoControl FDocControl;
        /// <summary>
        /// Assigning a new subscription disposes the old one, so only the current canvas view's
        /// selection drives the form.
        /// </summary>
        private readonly SerialDisposable FSelectionSubscription = new();
        private CanvasView FActiveCanvasView;

        public CanvasView ActiveCanvasView
        {
            get => FActiveCanvasView;
            set
            {
                FActiveCanvasView = value;
                // Assigning null ends the previous subscription without starting a new one;
                // Dispose relies on this.
                FSelectionSubscription.Disposable = FActiveCanvasView?.CurrentSelection
                    .Subscribe(s =>
                    {
                        // With exactly one node selected, a definition node or a canvas is
                        // inspected itself and any other node gives its parent canvas; selecting
                        // zero or two nodes inspects the view's whole canvas.
                        if (FActiveCanvasView.SelectedNodes.Count() == 1)
                        {
                            var node = FActiveCanvasView.SelectedNodes.First().Model;
                            if (node is VL.Model.Node n && n.IsAnyDefinition)
                                InspectByElement(n);
                            else if (node is VL.Model.Canvas)
                                InspectByElement(node);
                            else
                                InspectByElement(node.ParentCanvas);
                        }
                        else
                            InspectByElement(FActiveCanvasView.Canvas);
                    });
            }
        }

        /// <summary>
        /// Subscriptions made here are removed again in Dispose.
        /// </summary>
        public DocumentationForm(WindowContext windowContext, EditorControl editorControl) 
            : base(windowContext, null)
        {
            InitializeComponent();

            FSession = editorControl.Session;

            UpdateDocumentPullDown();

            FSession.SolutionUpdated += InspectBySolutionUpdateAsync;

            FEditorControl = editorControl;
            FEditorControl.SelectedCanvasChanged += EditorControl_SelectedCanvasViewChanged;
        }

        private void EditorControl_SelectedCanvasViewChanged(object sender, SelectedCanvasChangedEventArgs e)
        {
            ActiveCanvasView = e.SelectedCanvasView;
        }

        private void DocumentationForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Detaching here stops a closed form from re-inspecting on solution updates; Dispose
            // detaches again.
            FSession.SolutionUpdated -= InspectBySolutionUpdateAsync;
            // Docked, the window is not deactivated: closing it writes the pending edits.
            Save();
        }

        void DocumentationForm_Deactivate(object sender, EventArgs e)
        {
            Save();
        }

        /// <summary>
        /// Docked among the documents, the window is hidden when another document is shown (it is
        /// not deactivated then): that writes the pending edits as well.
        /// </summary>
        void DocumentationForm_VisibleChanged(object sender, EventArgs e)
        {
            if (!Visible)
                Save();
        }

        /// <summary>
        /// Entry point for canvas selection; elementToInspect must be non-null since its Identity
        /// is read first. Only a different identity saves and, unless Attach is checked, inspects;
        /// with Attach checked the shown element stays but its edits are still written.
        /// </summary>
        public void InspectByElement(VL.Model.Element elementToInspect)
        {
            // Don't inspect since the pulldown will trigger the inspection
            if (FIgnoreChange)
                return;

            var id = elementToInspect.Identity;
            if (id != FInspectedElement?.Identity)
            {
                Save();
                if (!AttachCheckBox.Checked)
                    Inspect(elementToInspect);
            }
        }

        /// <summary>
        /// Resolves the element from the most specific pulldown first: code element, then canvas,
        /// then document, falling through whenever the lookup gives null. Example: picking
        /// NOSELECTION in the code element pulldown falls back to the selected canvas, and if that
        /// is NOSELECTION too, to the document's canvas.
        /// </summary>
        private void InspectByPulldownChange(object sender, EventArgs e)
        {
            if (FIgnoreChange)
                return;

            VL.Model.Element result = null;
            if (sender == CodeElementPulldown)
            {
                var id = (CodeElementPulldown.SelectedItem as ComboboxItem)?.Value ?? default;
                if (id != default)
                    result = FDocumentOfSelectedCodeElement?.GetDescendent(id);
            }
            if (sender == CanvasPulldown || result == null)
            {
                var id = (CanvasPulldown.SelectedItem as ComboboxItem)?.Value ?? default;
                if (id != default)
                    result = FDocumentOfSelectedCodeElement?.GetDescendent(id) as Canvas;
            }
            if (sender == DocumentPulldown || result == null)
            {
                var id = (DocumentPulldown.SelectedItem as ComboboxItem)?.Value;
                // The pulldown value is turned into a DocumentId so that invalid ids are skipped
                // before the solution lookup.
                var id2 = id.HasValue ? (DocumentId?)id.GetValueOrDefault() : null;
                if (id2.HasValue && !id2.Value.IsInvalid)
                    result = FSession.CurrentSolution.GetDocument((uint)id2.Value)?.Canvas;
            }
            if (result != null)
            {
                var id = result.Identity;
                if (id != FInspectedElement?.Identity)
                {
                    Save();
                }
                // Unlike InspectByElement, Inspect runs even when the identity is unchanged; only
                // the Save is skipped.
                Inspect(result);
            }
        }

        /// <summary>
        /// A code update replaces model elements, so the inspected element is mapped to its
        /// counterpart in the new solution and shown again. The work moves to the main thread first
        /// because it touches controls.
        /// </summary>
        private async Task InspectBySolutionUpdateAsync(object sender, SolutionUpdateEventArgs e)
        {
            if (e.Kind.HasFlag(SolutionUpdateKind.Code))
            {
                await FSession.TaskFactory.SwitchToMainThreadAsync();

                // Skipped before a handle exists or once nothing is inspected.
                if (this.IsHandleCreated && FInspectedElement != null)
                {
                    var newNode = FSession.CurrentSolution.GetNewElement<VL.Model.Element>(FInspectedElement);
                    if (newNode != null)
                    {
                        Inspect(newNode);
                    }
                }
            }
        }

        /// <summary>
        /// Disposes the info control and clears MainPanel, which also removes the group label.
        /// </summary>
        void Cleanup()
        {
            if (FDocControl != null)
            {
                FDocControl.Dispose();
                FDocControl = null;
            }
            MainPanel.Controls.Clear();
        }

        internal void Save()
        {
            // Save the current content
            if (FDocControl != null)
            {
                // Suppress pulldown changes triggering Inspect
                FIgnoreChange = true;
                // WriteInfo can change pulldown selections; the flag keeps those changes from
                // re-entering inspection.
                FDocControl.WriteInfo();
                FIgnoreChange = false;
            }
        }

        void UpdateAllPullDowns()
        {
            UpdateDocumentPullDown();
            UpdateCanvasPulldown();
            UpdateCodeElementPulldown();
        }

        /// <summary>
        /// Entries are file names keyed by document identity and sorted by name. This list has no
        /// placeholder, so Inspect uses its index directly.
        /// </summary>
        void UpdateDocumentPullDown()
        {
            DocumentPulldown.Items.Clear();
            DocumentPulldown.Items.AddRange(FSession.Documents
                .Select(d => new ComboboxItem(Path.GetFileName(d.FileName), (uint)d.Identity))
                .OrderBy(d => Path.GetFileNameWithoutExtension(d.Name))
                .ToArray());
        }

        void UpdateCanvasPulldown()
        {
            CanvasPulldown.Items.Clear();
            CanvasPulldown.Items.Add(NOSELECTION);

            if (FDocumentOfSelectedCodeElement != null)
            {
                // A canvas without a name is listed under its parent node's name, version and
                // model category.
                CanvasPulldown.Items.AddRange(FDocumentOfSelectedCodeElement.AllTopLevelCanvases
                    .Select(c => new ComboboxItem(c.Name ?? c.ParentNode.NameVersionAndModelCategory(), (uint)c.Identity))
                    .OrderBy(c => c.Name)
                    .ToArray());
            }
        }

        void UpdateCodeElementPulldown()
        {
            CodeElementPulldown.Items.Clear();
            CodeElementPulldown.Items.Add(NOSELECTION);
            if (FCanvasOfSelectedCodeElement is null)
                return;

            // Top-level definitions of the selected canvas. If that canvas is the master patch
            // canvas of its parent definition, the parent patch's sub patches are listed too.
            var nodes = FCanvasOfSelectedCodeElement.AllTopLevelDefinitions
                .Select(o => new ComboboxItem(o.Name.ToString(), (uint)o.Identity));
            if (FCanvasOfSelectedCodeElement == FCanvasOfSelectedCodeElement.ParentDefinition?.MasterPatchCanvas())
            {
                var parentPatch = FCanvasOfSelectedCodeElement.ParentPatch;
                nodes = nodes.Concat(parentPatch.SubPatches.Select(o => new ComboboxItem(o.Name.ToString(), (uint)o.Identity)));
            }

            CodeElementPulldown.Items.AddRange(nodes
                .OrderBy(o => o.Name)
                .ToArray());
        }

        void ShowDocumentInfo(Document document)
        {
            FDocControl = new DocumentInfoControl(FSession, document.Identity);
            FDocControl.Dock = DockStyle.Fill;
            MainPanel.Controls.Add(FDocControl);
        }

        void ShowCanvasInfo(Canvas canvas)
        {
            // Was a top-level patch selected
            // Show meta-data page if main patch
            if (canvas.ParentDefinition?.MasterPatchCanvas() == canvas)
            {
                FDocControl = new TaggedInfoControl(FSession, (ElementId)canvas.ParentDefinition.Identity);
                FDocControl.Dock = DockStyle.Fill;
                MainPanel.Controls.Add(FDocControl);
            }
            else
            {
                var label = new Label();
                label.Text = "Groups don't have any meta-data.";
                label.Dock = DockStyle.Fill;
                label.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
                MainPanel.Controls.Add(label);
            }
        }

        void ShowCodeElementInfo(Model.Element element)
        {
            FDocControl = new TaggedInfoControl(FSession, element.Identity);
            FDocControl.Dock = DockStyle.Fill;
            MainPanel.Controls.Add(FDocControl);
        }

        /// <summary>
        /// Show the meta-data associated with the specified document, canvas, node or pin
        /// </summary>
        void Inspect(VL.Model.Element elementToInspect)
        {
            SuspendLayout();
            // With nothing inspected yet, the null check forces a rebuild. When the element is
            // unchanged, the current panel is kept but the pulldowns are still refreshed below.
            if (FInspectedElement?.ChangedSince(elementToInspect) ?? true)
            {
                FCanvasOfSelectedCodeElement = null;
                FSelectedCodeElement = null;

                Cleanup();

                FInspectedElement = elementToInspect;

                if (FInspectedElement is null)
                {
                    FDocumentOfSelectedCodeElement = null;
                }
                else
                {
                    FDocumentOfSelectedCodeElement = FInspectedElement.Document;

                    // Was a document selected?
                    if (elementToInspect == elementToInspect.Document.Canvas)
                    {
                        ShowDocumentInfo(FDocumentOfSelectedCodeElement);
                    }
                    // Was a canvas selected?
                    else if (elementToInspect is VL.Model.Canvas c)
                    {
                        FCanvasOfSelectedCodeElement = c;
                        ShowCanvasInfo(c);
                    }
                    else
                    {
                        // For a patch with system topology, the first canvas of the definition
                        // patch is used; otherwise the element's parent canvas is used.
                        var definitionPatch = elementToInspect.GetDefinitionPatch();
                        if (definitionPatch.PatchTopo == PatchTopology.System)
                            FCanvasOfSelectedCodeElement = definitionPatch.Canvases.FirstOrDefault();
                        else
                            FCanvasOfSelectedCodeElement = elementToInspect.ParentCanvas;

                        FSelectedCodeElement = elementToInspect;

                        ShowCodeElementInfo(FSelectedCodeElement);
                    }
                }
            }

            // Runs after the state above is set, because the canvas and code element lists are
            // read from it.
            UpdateAllPullDowns();

            if (FInspectedElement != null)
            {
                // Setting SelectedIndex raises SelectedValueChanged; the flag keeps
                // InspectByPulldownChange from acting on it.
                FIgnoreChange = true;
                // Select the document in the pulldown
                int docIndex = DocumentPulldown.Items.OfType<ComboboxItem>().Select(i => i.Value).ToList().IndexOf(FInspectedElement.Document.Identity);
                // IndexOf gives -1 for an unlisted document, which clears the selection.
                DocumentPulldown.SelectedIndex = docIndex;

                if (FInspectedElement == FDocumentOfSelectedCodeElement?.Canvas)
                {
                    CanvasPulldown.Text = NOSELECTION;
                    CodeElementPulldown.Text = NOSELECTION;
                }
                else if (FInspectedElement is VL.Model.Canvas)
                {
                    // Select the canvas in the pulldown
                    int canvasIndex = CanvasPulldown.Items.OfType<ComboboxItem>().Select(i => i.Value).ToList().IndexOf(FInspectedElement.Identity);
                    // The +1 skips the placeholder. A canvas at sorted position 2 gets index 3,
                    // and a missing canvas gets -1 + 1 = 0, which shows NOSELECTION.
                    CanvasPulldown.SelectedIndex = canvasIndex + 1;
                    CodeElementPulldown.Text = NOSELECTION;
                }
                else if (FCanvasOfSelectedCodeElement != null)
                {
                    // Select the canvas in the pulldown
                    int canvasIndex = CanvasPulldown.Items.OfType<ComboboxItem>().Select(i => i.Value).ToList().IndexOf(FCanvasOfSelectedCodeElement.Identity);
                    CanvasPulldown.SelectedIndex = canvasIndex + 1;

                    // Select the code element in the pulldown
                    int codeElementIndex = CodeElementPulldown.Items.OfType<ComboboxItem>().Select(i => i.Value).ToList().IndexOf(FInspectedElement.Identity);
                    CodeElementPulldown.SelectedIndex = codeElementIndex + 1;
                }
            }
            // Cleared on every path, including when nothing is inspected.
            FIgnoreChange = false;
            ResumeLayout();
        }

        // Override ProcessKeyPreview to handle TAB key navigation for all controls
        protected override bool ProcessKeyPreview(ref Message m)
        {
            // Only handle messages of type KEYDOWN
            if (m.Msg == 0x0100)
            {
                // Construct a KeyEventArgs for MSG structure
                KeyEventArgs args = new KeyEventArgs((Keys)((int)m.WParam) | ModifierKeys);
                // The key combines the WParam key code with the current modifier keys.
                bool keyHandled = false;

                // Only process the keys if form has a selected child control
                if (args.KeyCode == Keys.Tab && this.ActiveControl != null)
                {
                    // Tab moves on from the deepest focused control, reaching inside nested
                    // containers such as the info control. Only Shift alone moves backwards: with
                    // Ctrl+Shift+Tab the exact equality fails, so focus moves forward.
                    keyHandled = this.SelectNextControl(
                                         FindFocusedControl(this.ActiveControl),
                                         !(ModifierKeys == Keys.Shift),
                                         true, true, true);
                }

                // Return true if processed, otherwise call base class
                if (keyHandled == true)
                    return true;
            }
            return base.ProcessKeyPreview(ref m);
        }

        // Helper method to find currently focused/selected control
        static Control FindFocusedControl(Control control)
        {
            // Follows ActiveControl down through nested containers until a control that is not a
            // container. It returns null if a container has no active control.
            IContainerControl container = control as IContainerControl;

            while (container != null)
            {
                control = container.ActiveControl;
                container = control as IContainerControl;
            }
            return control;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            // Detaches from the editor and the session; setting ActiveCanvasView to null disposes
            // the selection subscription.
            FEditorControl.SelectedCanvasChanged -= EditorControl_SelectedCanvasViewChanged;
            FSession.SolutionUpdated -= InspectBySolutionUpdateAsync;
            ActiveCanvasView = null;

            base.Dispose(disposing);
        }

        #region Designer
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Hosts the current info control or the group label, filling the area below the pulldown
        /// bar.
        /// </summary>
        private Panel MainPanel;
        private Panel panel1;
        private ComboBox CodeElementPulldown;
        private ComboBox CanvasPulldown;
        private TableLayoutPanel tableLayoutPanel1;
        private ComboBox DocumentPulldown;
        /// <summary>
        /// When checked, canvas selection no longer changes what is inspected; the pulldowns still
        /// do.
        /// </summary>
        private CheckBox AttachCheckBox;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.MainPanel = new System.Windows.Forms.Panel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.CodeElementPulldown = new System.Windows.Forms.ComboBox();
            this.CanvasPulldown = new System.Windows.Forms.ComboBox();
            this.DocumentPulldown = new System.Windows.Forms.ComboBox();
            this.AttachCheckBox = new System.Windows.Forms.CheckBox();
            this.panel1.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // MainPanel
            // 
            this.MainPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MainPanel.Location = new System.Drawing.Point(0, 27);
            this.MainPanel.Name = "MainPanel";
            this.MainPanel.Size = new System.Drawing.Size(494, 423);
            this.MainPanel.TabIndex = 2;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.tableLayoutPanel1);
            this.panel1.Controls.Add(this.AttachCheckBox);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(494, 27);
            this.panel1.TabIndex = 3;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 3;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel1.Controls.Add(this.CodeElementPulldown, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.CanvasPulldown, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.DocumentPulldown, 0, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(434, 27);
            this.tableLayoutPanel1.TabIndex = 2;
            // 
            // CodeElementPulldown
            // 
            this.CodeElementPulldown.Dock = System.Windows.Forms.DockStyle.Top;
            this.CodeElementPulldown.FormattingEnabled = true;
            this.CodeElementPulldown.Location = new System.Drawing.Point(291, 3);
            this.CodeElementPulldown.Name = "CodeElementPulldown";
            this.CodeElementPulldown.Size = new System.Drawing.Size(140, 21);
            this.CodeElementPulldown.TabIndex = 2;
            this.CodeElementPulldown.SelectedValueChanged += new System.EventHandler(this.InspectByPulldownChange);
            // 
            // CanvasPulldown
            // 
            this.CanvasPulldown.Dock = System.Windows.Forms.DockStyle.Top;
            this.CanvasPulldown.FormattingEnabled = true;
            this.CanvasPulldown.Location = new System.Drawing.Point(147, 3);
            this.CanvasPulldown.Name = "CanvasPulldown";
            this.CanvasPulldown.Size = new System.Drawing.Size(138, 21);
            this.CanvasPulldown.TabIndex = 1;
            this.CanvasPulldown.SelectedValueChanged += new System.EventHandler(this.InspectByPulldownChange);
            // 
            // DocumentPulldown
            // 
            this.DocumentPulldown.Dock = System.Windows.Forms.DockStyle.Top;
            this.DocumentPulldown.FormattingEnabled = true;
            this.DocumentPulldown.Location = new System.Drawing.Point(3, 3);
            this.DocumentPulldown.Name = "DocumentPulldown";
            this.DocumentPulldown.Size = new System.Drawing.Size(138, 21);
            this.DocumentPulldown.TabIndex = 0;
            this.DocumentPulldown.SelectedValueChanged += new System.EventHandler(this.InspectByPulldownChange);
            // 
            // AttachCheckBox
            // 
            this.AttachCheckBox.AutoSize = true;
            this.AttachCheckBox.Dock = System.Windows.Forms.DockStyle.Right;
            this.AttachCheckBox.Location = new System.Drawing.Point(434, 0);
            this.AttachCheckBox.Name = "AttachCheckBox";
            this.AttachCheckBox.Padding = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.AttachCheckBox.Size = new System.Drawing.Size(60, 27);
            this.AttachCheckBox.TabIndex = 3;
            this.AttachCheckBox.Text = "Attach";
            this.AttachCheckBox.UseVisualStyleBackColor = true;
            // 
            // DocumentationForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(494, 450);
            this.Controls.Add(this.MainPanel);
            this.Controls.Add(this.panel1);
            this.Name = "DocumentationForm";
            this.Text = "Documentation";
            this.Deactivate += new System.EventHandler(this.DocumentationForm_Deactivate);
            this.VisibleChanged += new System.EventHandler(this.DocumentationForm_VisibleChanged);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DocumentationForm_FormClosing);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
