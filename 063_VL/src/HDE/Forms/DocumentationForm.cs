/*
 * Shows and edits documentation metadata for one element of the VL session. The element is chosen
 * either from the selection in the active canvas view or through three cascading pulldowns:
 * document, canvas and code element. Every route ends in Inspect, which swaps the info control in
 * MainPanel only when the element changed, then rebuilds all pulldowns and selects the matching
 * entries. It sets FIgnoreChange while doing so, so those selections made in code don't re-enter
 * InspectByPulldownChange. Pending edits are written through Save before switching to a different
 * element and whenever the form is deactivated.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using VL.HDE.PatchEditor;
using VL.Lang.View;
using VL.Model;

namespace VL.HDE.Forms
{
    public partial class DocumentationForm : HDEForm
    {
        /// <summary>
        /// Placeholder string added as the first item of the canvas and code element pulldowns;
        /// because it is not a ComboboxItem, selecting it resolves to id 0, and every index found
        /// among the ComboboxItems is one less than its position in Items.
        /// </summary>
        const string NOSELECTION = "- - - - - - - - - -";

        /// <summary>
        /// True only while Inspect sets pulldown selections itself, so the SelectedValueChanged
        /// handlers return without inspecting again.
        /// </summary>
        bool FIgnoreChange;

        VLSession FSession;
        /// <summary>
        /// Current document, canvas and code element; Inspect sets them and the Update*Pulldown
        /// methods read them, so they must be set before the pulldowns are rebuilt.
        /// </summary>
        Document FDocumentOfSelectedCodeElement;
        Canvas FCanvasOfSelectedCodeElement;
        Element FSelectedCodeElement;
        /// <summary>
        /// Element currently shown; its Identity decides whether a switch needs Save and which
        /// element a solution update looks up again.
        /// </summary>
        Element FInspectedElement;
        /// <summary>
        /// Info control in MainPanel; null when nothing is inspected or when only the groups label
        /// is shown, in which case Save does nothing.
        /// </summary>
        InfoControl FDocControl;
        CanvasView FActiveCanvasView;

        public CanvasView ActiveCanvasView
        {
            get
            {
                return FActiveCanvasView;
            }
            // Moves the SelectionChanged subscription from the old view to the new one and
            // inspects the new view's canvas; setting null, as Dispose does, only detaches.
            set
            {
                if (FActiveCanvasView != null)
                    FActiveCanvasView.SelectionChanged -= CanvasSelectionChanged;

                FActiveCanvasView = value;

                if (FActiveCanvasView != null)
                {
                    FActiveCanvasView.SelectionChanged += CanvasSelectionChanged;
                    InspectByElement(FActiveCanvasView.Canvas);
                }
            }
        }


        public DocumentationForm(VLSession session)
        {
            InitializeComponent();
            FSession = session;

            // Only the document list is filled here; the canvas and code element pulldowns are
            // filled by the first Inspect.
            UpdateDocumentPullDown();

            FSession.SolutionUpdated += InspectBySolutionUpdate;
        }

        private void DocumentationForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Dispose unsubscribes again, which is harmless since removing a handler that is not
            // attached does nothing.
            FSession.SolutionUpdated -= InspectBySolutionUpdate;
        }

        private void DocumentationForm_Deactivate(object sender, System.EventArgs e)
        {
            // Writes pending edits whenever focus leaves the form.
            Save();
        }

        private void CanvasSelectionChanged(object sender, Core.Viewer.SelectionChangedEventArgs args)
        {
            // With exactly one selected node, a definition node (loops included) or a canvas is
            // inspected itself, and any other node widens to the definition containing it; zero or
            // several selected nodes fall back to the view's canvas.
            if (FActiveCanvasView.SelectedNodes.Count() == 1)
            {
                var element = FActiveCanvasView.SelectedNodes.First().Model;

                //// treat definitions (incl. loops) and canvases (layergroups) separately from other elements
                if (element is Node n && n.IsAnyDefinition)
                    InspectByElement(n);
                else if (element is Canvas c)
                    InspectByElement(c);
                else //// select definition in which the element resides
                    InspectByElement(element.ParentDefinition);
            }
            else
                InspectByElement(FActiveCanvasView.Canvas);
        }

        public void InspectByElement(Element elementToInspect)
        {
            // With Attach checked the form stays on its current element and ignores canvas
            // selections; pulldown changes don't pass through this check.
            if (AttachCheckBox.Checked)
                return;

            // Saves only when switching to a different identity; with nothing inspected yet the
            // comparison is against null, so Save runs but finds no control.
            if (elementToInspect.Identity != FInspectedElement?.Identity)
                Save();

            Inspect(elementToInspect);
        }

        private void InspectByPulldownChange(object sender, System.EventArgs e)
        {
            if (FIgnoreChange)
                return;

            // Resolves from the most specific pulldown outward: a code element, else the canvas,
            // else the document's root canvas. Example: choosing the placeholder in the code
            // element pulldown yields id 0 and leaves the element null, so the canvas pulldown is
            // read; if that also shows the placeholder, the selected document's canvas is
            // inspected.
            Element elementToInspect = null;

            if (sender == CodeElementPulldown)
            {
                // The placeholder string and an empty selection don't cast to ComboboxItem and
                // become id 0, which is skipped.
                var id = (CodeElementPulldown.SelectedItem as ComboboxItem)?.Value ?? (ElementId)0u;
                if (id != (ElementId)0u)
                    elementToInspect = FDocumentOfSelectedCodeElement.GetDescendent(id);
            }

            if (sender == CanvasPulldown || elementToInspect == null)
            {
                var id = (CanvasPulldown.SelectedItem as ComboboxItem)?.Value ?? (ElementId)0u;
                if (id != (ElementId)0u)
                    elementToInspect = FDocumentOfSelectedCodeElement.GetDescendent<Canvas>(id);
            }

            if (sender == DocumentPulldown || elementToInspect == null)
            {
                // The document pulldown holds only ComboboxItems and no placeholder, so its
                // selection is cast without the zero fallback.
                var documentId = (DocumentId)(DocumentPulldown.SelectedItem as ComboboxItem).Value;
                if (!documentId.IsInvalid)
                    elementToInspect = FSession.CurrentSolution.GetDocument((uint)documentId).Canvas;
            }

            if (elementToInspect != null && elementToInspect.Identity != FInspectedElement?.Identity)
                Save();

            Inspect(elementToInspect);
        }

        private void InspectBySolutionUpdate(object sender, VLSession.SolutionUpdateEventArgs e)
        {
            // Invoke needs a window handle, so updates before the form has one are skipped; only
            // update kinds ordered at or after FileRenamed are handled.
            if (IsHandleCreated && e.Kind >= VLSession.SolutionUpdateKind.FileRenamed)
            {
                Invoke(new System.Action(() => 
                {
                    // Runs synchronously on the UI thread; the element is looked up again by
                    // identity in the current solution, and Inspect decides through ChangedSince
                    // whether to rebuild.
                    Inspect(FInspectedElement != null ? FSession.CurrentSolution.GetDescendent(FInspectedElement.Identity) : null);
                }));
            }
        }

        void Cleanup()
        {
            if(FDocControl != null)
            {
                FDocControl.Dispose();
                FDocControl = null;
            }

            // Also removes the groups label, which is not held in FDocControl.
            MainPanel.Controls.Clear();
        }

        void Save()
        {
            FDocControl?.WriteInfo();
        }

        void UpdateAllPullDowns()
        {
            UpdateDocumentPullDown();
            UpdateCanvasPulldown();
            UpdateCodeElementPulldown();
        }

        void UpdateDocumentPullDown()
        {
            DocumentPulldown.Items.Clear();

            // Entries show the file name with extension but are sorted by the name without it;
            // each value is the document identity.
            var docItems = FSession.Documents.Select(d => new ComboboxItem(System.IO.Path.GetFileName(d.FileName), (uint)d.Identity));
            DocumentPulldown.Items.AddRange(docItems.OrderBy(d => System.IO.Path.GetFileNameWithoutExtension(d.Name)).ToArray());
        }

        void UpdateCanvasPulldown()
        {
            CanvasPulldown.Items.Clear();
            CanvasPulldown.Items.Add(NOSELECTION);
                
            if(FDocumentOfSelectedCodeElement != null)
            {
                // Unnamed canvases are labelled with their parent node's name, version and
                // category; entries are sorted by label and follow the placeholder.
                var canvasItems = FDocumentOfSelectedCodeElement.AllTopLevelCanvases.Select(c => new ComboboxItem(c.Name ?? c.ParentNode.NameVersionAndModelCategory(), (uint)c.Identity));
                CanvasPulldown.Items.AddRange(canvasItems.OrderBy(c => c.Name).ToArray());
            }
        }

        void UpdateCodeElementPulldown()
        {
            CodeElementPulldown.Items.Clear();
            CodeElementPulldown.Items.Add(NOSELECTION);

            // Without a current canvas only the placeholder remains.
            if (FCanvasOfSelectedCodeElement == null)
                return;

            //// List of all top level definitions
            var defItems = FCanvasOfSelectedCodeElement.AllTopLevelDefinitions.Select(o => new ComboboxItem(o.Name.ToString(), (uint)o.Identity));

            //// If the canvas is the master patch of a definition, add its subpatches
            var masterPatchCanvas = FCanvasOfSelectedCodeElement.ParentDefinition?.MasterPatchCanvas();
            // On a definition's master patch canvas, the subpatches of its parent patch are listed
            // along with the top-level definitions, and all are sorted together by name.
            if (masterPatchCanvas == FCanvasOfSelectedCodeElement)
            {
                var subPatchItems = FCanvasOfSelectedCodeElement.ParentPatch.SubPatches.Select(o => new ComboboxItem(o.Name.ToString(), (uint)o.Identity));
                defItems = defItems.Concat(subPatchItems);
            }

            var allItems = defItems.OrderBy(o => o.Name);

            CodeElementPulldown.Items.AddRange(allItems.ToArray());
        }

        void ShowDocumentInfo()
        {
            FDocControl = new DocumentInfoControl(FSession, FDocumentOfSelectedCodeElement.Identity);
            FDocControl.Dock = DockStyle.Fill;
            MainPanel.Controls.Add(FDocControl);
        }

        void ShowCanvasInfo()
        {
            //// if the canvas is the master patch of a definition, show meta data of the definition
            var masterPatchCanvas = FCanvasOfSelectedCodeElement.ParentDefinition?.MasterPatchCanvas();
            // Only a definition's master patch canvas shows that definition's metadata; other
            // canvases get a centered label and leave FDocControl null.
            if (masterPatchCanvas == FCanvasOfSelectedCodeElement)
            {
                FDocControl = new TaggedInfoControl(FSession, (ElementId)FCanvasOfSelectedCodeElement.ParentDefinition.Identity);
                FDocControl.Dock = DockStyle.Fill;
                MainPanel.Controls.Add(FDocControl);
            }
            else
            {
                var l = new System.Windows.Forms.Label();
                l.Text = "Groups don't have any meta-data.";
                l.Dock = DockStyle.Fill;
                l.TextAlign = ContentAlignment.MiddleCenter;
                MainPanel.Controls.Add(l);
            }
        }

        void ShowCodeElementInfo()
        {
            FDocControl = new TaggedInfoControl(FSession, FSelectedCodeElement.Identity);
            FDocControl.Dock = DockStyle.Fill;
            MainPanel.Controls.Add(FDocControl);
        }

        void Inspect(Element elementToInspect)
        {
            // Layout stays suspended while controls are swapped and pulldowns refilled.
            SuspendLayout();

            // With nothing inspected yet the null result counts as changed, so the first call
            // always builds; an unchanged element skips the rebuild but still refreshes the
            // pulldowns and their selections.
            if (FInspectedElement?.ChangedSince(elementToInspect) ?? true)
            {
                // Cleared first so each branch sets only what applies; for a document canvas both
                // stay null and the code element pulldown shows just the placeholder.
                FCanvasOfSelectedCodeElement = null;
                FSelectedCodeElement = null;

                Cleanup();

                FInspectedElement = elementToInspect;

                if (FInspectedElement == null)
                    FDocumentOfSelectedCodeElement = null;
                else
                {
                    FDocumentOfSelectedCodeElement = FInspectedElement.Document;

                    //// selected document canvas itself
                    if (elementToInspect == elementToInspect.Document.Canvas)
                    {
                        ShowDocumentInfo();
                    }
                    //// selected canvas
                    else if (elementToInspect is Canvas)
                    {
                        FCanvasOfSelectedCodeElement = elementToInspect as Canvas;
                        ShowCanvasInfo();
                    }
                    else
                    {
                        //// select first canvas for inlined definitions
                        var currentDef = elementToInspect.GetDefinitionPatch();
                        // For an inlined definition the canvas used for the pulldowns is the first
                        // of the definition's canvases, or null if it has none; otherwise it is
                        // the element's parent canvas.
                        if (currentDef.PatchTopo == PatchTopology.Inlined)
                            FCanvasOfSelectedCodeElement = currentDef.Canvases.FirstOrDefault();
                        else
                            FCanvasOfSelectedCodeElement = elementToInspect.ParentCanvas;

                        FSelectedCodeElement = elementToInspect;

                        ShowCodeElementInfo();
                    }
                }
            }

            // Rebuilt only after the fields above are set, since the pulldown contents depend on
            // them.
            UpdateAllPullDowns();

            if (FInspectedElement != null)
            {
                FIgnoreChange = true;
                // The document pulldown has no placeholder, so this index is used as found.
                var indexDocument = DocumentPulldown.Items.OfType<ComboboxItem>().Select(i => i.Value).ToList().IndexOf((ElementId)FInspectedElement.Document.Identity);
                DocumentPulldown.SelectedIndex = indexDocument;
                if (FInspectedElement == FDocumentOfSelectedCodeElement.Canvas)
                {
                    CanvasPulldown.Text = NOSELECTION;
                    CodeElementPulldown.Text = NOSELECTION;
                }
                else if (FInspectedElement is Canvas)
                {
                    var indexCanvas = CanvasPulldown.Items.OfType<ComboboxItem>().Select(i => i.Value).ToList().IndexOf(FInspectedElement.Identity);
                    // IndexOf runs over the ComboboxItems only, so one is added to step past the
                    // placeholder. Example: a canvas at position 2 among them sits at item index
                    // 3, and a canvas not listed gives -1 + 1 = 0, the placeholder.
                    CanvasPulldown.SelectedIndex = indexCanvas + 1;
                    CodeElementPulldown.Text = NOSELECTION;
                }
                else
                {
                    var indexCanvas = CanvasPulldown.Items.OfType<ComboboxItem>().Select(i => i.Value).ToList().IndexOf(FCanvasOfSelectedCodeElement.Identity);
                    CanvasPulldown.SelectedIndex = indexCanvas + 1;
                    var indexDefinition = CodeElementPulldown.Items.OfType<ComboboxItem>().Select(i => i.Value).ToList().IndexOf(FInspectedElement.Identity);
                    CodeElementPulldown.SelectedIndex = indexDefinition + 1;
                }
            }

            // Reset outside the if, so it is also cleared when nothing is inspected.
            FIgnoreChange = false;

            ResumeLayout();
        }

        protected override bool ProcessKeyPreview(ref Message m)
        {
            if (m.Msg == 256)// WM_KEYDOWN
            {
                // WParam carries the virtual key code, combined here with the current modifier
                // state.
                var e = new KeyEventArgs((Keys)(int)m.WParam | ModifierKeys);
                var result = false;

                // Tab moves focus on from the innermost focused control, entering nested
                // containers and wrapping at the end; only plain Shift reverses the direction, so
                // Ctrl+Shift+Tab still moves forward.
                if (e.KeyCode == Keys.Tab)
                    result = SelectNextControl(FindFocusedControl(ActiveControl), ModifierKeys != Keys.Shift, true, true, true);

                // A Tab that moved focus is consumed; any other key, or a Tab that found no next
                // control, goes to the base handler.
                if (result)
                    return true;
            }

            return base.ProcessKeyPreview(ref m);
        }

        static Control FindFocusedControl(Control control)
        {
            // Descends through each container's ActiveControl to the deepest focused control; if a
            // container has no active control, the result is null.
            var container = control as IContainerControl;
            while (container != null)
            {
                control = container.ActiveControl;
                container = control as IContainerControl;
            }
            return control;
        }
    }
}
