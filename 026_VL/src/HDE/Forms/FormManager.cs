/*
 * Creates, tracks and disposes the patch editor's tool windows. Each tool type is kept in its own
 * field, except solution explorers, which are kept in a list because several can be open at once.
 * ShowHideForm reuses an existing instance or calls CreateForm. CreateForm attaches
 * Form_FormClosed to each form; that handler disposes the form, clears its field, and exits the
 * application once no forms remain open. PatchEditor must be set before creating a documentation,
 * app exporter or solution explorer form, because CreateForm reads from it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using VL.HDE.PatchEditor;

namespace VL.HDE.Forms
{
    public class FormManager
    {
        public CodeViewerForm CodeViewer;
        public ModelDebugForm ModelDebugViewer;
        public ConsoleForm ConsoleForm;
        public DocumentationForm DocumentationForm;
        public AppExporterForm AppExporterForm;
        public VL.Model.VLSession Session;
        private EditorControl FPatchEditor;

        public EditorControl PatchEditor
        {
            get { return FPatchEditor; }
            set
            {
                // Detach from the old editor first; otherwise its canvas changes would keep
                // updating the documentation form after the editor is replaced.
                if (FPatchEditor != null)
                    FPatchEditor.SelectedCanvasChanged -= EditorForm_SelectedTypeChanged;
                FPatchEditor = value;
                if (FPatchEditor != null)
                    FPatchEditor.SelectedCanvasChanged += EditorForm_SelectedTypeChanged;

                // Explorers that are already open follow the new editor, which may be null.
                // Explorers created later receive it through their constructor in CreateForm.
                foreach (var se in SolutionExplorers)
                    se.PatchEditor = FPatchEditor;
            }
        }
        public List<SolutionExplorer> SolutionExplorers = new List<SolutionExplorer>();

        /// <summary>
        /// Opens a canvas element directly. For a patch that has a parent, it opens the patch's
        /// parent canvas instead. Any other element, and a patch without a parent, are ignored.
        /// </summary>
        void SelectModelItem(VL.Model.Element modelItem)
        {
            var editableElement = modelItem as VL.Model.Canvas;
            if (editableElement == null)
            {
                var patch = modelItem as VL.Model.Patch;
                if (patch?.Parent != null)
                    editableElement = patch.ParentCanvas;
            }
            if (editableElement != null)
                PatchEditor.OpenCanvas(editableElement, focus: true, includeInNavigation: true);
        }

        /// <summary>
        /// Keeps the documentation form on the editor's currently selected canvas view. It does
        /// nothing while no documentation form exists.
        /// </summary>
        private void EditorForm_SelectedTypeChanged(object sender, System.EventArgs e)
        {
            if (DocumentationForm != null)
                DocumentationForm.ActiveCanvasView = PatchEditor.SelectedCanvasView;
        }

        /// <summary>
        /// Solution explorer requests always create a new explorer, so repeated calls open
        /// additional explorers. For other types, an existing form is activated, and a new one is
        /// created only when GetForm returns null. An unknown type reaches CreateForm, which shows
        /// nothing.
        /// </summary>
        public void ShowHideForm<TForm>(bool shift = false)
        {
            if (typeof(TForm) == typeof(SolutionExplorer))
            {
                CreateForm<TForm>(shift);
                return;
            }

            var form = GetForm<TForm>();
            if (form == null)
                CreateForm<TForm>(shift);
            else
                form.Activate();
        }

        /// <summary>
        /// Selects the form by exact type and stores the new instance in that type's field. Any
        /// earlier instance in the field is overwritten without being disposed. The shift flag is
        /// passed only to the solution explorer, and an unknown type leaves form null so nothing is
        /// shown.
        /// </summary>
        public void CreateForm<TForm>(bool shift = false)
        {
            Form form = null;
            bool ownerNeeded = false;
            bool showInTaskBar = false;

            if (typeof(TForm) == typeof(ConsoleForm))
            {
                ConsoleForm = new ConsoleForm();
                form = ConsoleForm;
                showInTaskBar = true;
            }
            else if (typeof(TForm) == typeof(ModelDebugForm))
            {
                ModelDebugViewer = new ModelDebugForm(FPatchEditor);
                form = ModelDebugViewer;
            }
            else if (typeof(TForm) == typeof(SolutionExplorer))
            {
                var explorer = new SolutionExplorer(this.Session, FPatchEditor, shift);
                    SolutionExplorers.Add(explorer);
                form = explorer;
                // The explorer is filled from the session's current solution and moved to the
                // selected canvas before it is shown.
                explorer.BuildSolutionView(Session.CurrentSolution);
                explorer.NavigateToSelectedCanvas();
                ownerNeeded = true;
            }
            else if (typeof(TForm) == typeof(CodeViewerForm))
            {
                CodeViewer = new CodeViewerForm();
                CodeViewer.PatchEditor = PatchEditor;
                form = CodeViewer;
            }
            else if (typeof(TForm) == typeof(DocumentationForm))
            {
                DocumentationForm = new DocumentationForm(Session);
                DocumentationForm.ActiveCanvasView = FPatchEditor.SelectedCanvasView;
                form = DocumentationForm;
            }
            else if (typeof(TForm) == typeof(AppExporterForm))
            {
                AppExporterForm = new AppExporterForm(Session, FPatchEditor.SelectedCanvas.Document);
                form = AppExporterForm;
                showInTaskBar = true;
            }

            if (form != null)
            {
                // The FormClosed subscription is how the manager learns to release the form and
                // clear its field or list entry.
                form.FormClosed += Form_FormClosed;
                form.ShowInTaskbar = showInTaskBar;
                form.StartPosition = FormStartPosition.Manual; //Form loation will be set by form itself
                if (ownerNeeded)
                {
                    // An owned form stays above its owner and is minimized together with it.
                    form.Owner = FPatchEditor.ParentForm;
                    form.Show(FPatchEditor); //to show it on monitor where is patch editor shown
                }
                else form.Show();
            }
        }

        void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (sender is ConsoleForm)
                DisposeForm<ConsoleForm>();
            else if (sender is SolutionExplorer)
                DisposeSolutionExplorer((SolutionExplorer)sender);
            else if (sender is ModelDebugForm)
                DisposeForm<ModelDebugForm>();
            else if (sender is CodeViewerForm)
                DisposeForm<CodeViewerForm>();
            else if (sender is DocumentationForm)
                DisposeForm<DocumentationForm>();
            else if (sender is AppExporterForm)
                DisposeForm<AppExporterForm>();
            
            // The application exits when the closed form was the last open one. This check runs
            // only when a form created here closes.
            if (Application.OpenForms.Count == 0)
                Application.Exit();
        }

        /// <summary>
        /// Unsubscribes, disposes, and removes the explorer from the list, so GetForm and the
        /// PatchEditor setter no longer reach it.
        /// </summary>
        void DisposeSolutionExplorer(SolutionExplorer explorer)
        {
            explorer.FormClosed -= Form_FormClosed;
            explorer.Dispose();
            SolutionExplorers.Remove(explorer);
        }

        /// <summary>
        /// The caller must make sure the form exists, because each branch dereferences its field
        /// without a null check; DisposeAll tests each field first. After disposal the field is set
        /// to null, so the next ShowHideForm call creates a new instance.
        /// </summary>
        public void DisposeForm<TForm>()
        {
            if (typeof(TForm) == typeof(ConsoleForm))
            {
                ConsoleForm.FormClosed -= Form_FormClosed;
                ConsoleForm.Dispose();
                ConsoleForm = null;
            }
            else if (typeof(TForm) == typeof(ModelDebugForm))
            {
                ModelDebugViewer.FormClosed -= Form_FormClosed;
                ModelDebugViewer.Dispose();
                ModelDebugViewer = null;
            }
            else if (typeof(TForm) == typeof(SolutionExplorer))
            {
                // Iterates over a copy because DisposeSolutionExplorer removes items from the
                // list; enumerating the list itself while removing would throw.
                foreach (SolutionExplorer se in SolutionExplorers.ToArray())
                {
                    DisposeSolutionExplorer(se);
                }
                SolutionExplorers.Clear();
            }
            else if (typeof(TForm) == typeof(CodeViewerForm))
            {

                CodeViewer.FormClosed -= Form_FormClosed;
                CodeViewer.Dispose();
                CodeViewer = null;
            }
            else if (typeof(TForm) == typeof(DocumentationForm))
            {
                DocumentationForm.FormClosed -= Form_FormClosed;
                DocumentationForm.Dispose();
                DocumentationForm = null;
            }
            else if (typeof(TForm) == typeof(AppExporterForm))
            {
                AppExporterForm.FormClosed -= Form_FormClosed;
                AppExporterForm.Dispose();
                AppExporterForm = null;
            }
        }

        /// <summary>
        /// Solution explorers are disposed inline rather than through DisposeSolutionExplorer,
        /// since removing items during the foreach would break the enumeration. The list is cleared
        /// afterwards instead.
        /// </summary>
        public void DisposeAll()
        {
            if (ConsoleForm != null) DisposeForm<ConsoleForm>();
            if (ModelDebugViewer != null) DisposeForm<ModelDebugForm>();
            if (CodeViewer != null) DisposeForm<CodeViewerForm>();
            if (DocumentationForm != null) DisposeForm<DocumentationForm>();
            if (AppExporterForm != null) DisposeForm<AppExporterForm>();
            foreach (SolutionExplorer item in SolutionExplorers)
            {
                item.FormClosed -= Form_FormClosed;
                item.Dispose();
            }
            SolutionExplorers.Clear();
        }

        /// <summary>
        /// Returns the stored instance, or null when none exists. For solution explorers it returns
        /// the first entry in the list, which is the oldest open explorer. Unknown types return
        /// null.
        /// </summary>
        public Form GetForm<TForm>()
        {
            if (typeof(TForm) == typeof(ConsoleForm))
                return ConsoleForm;
            else if (typeof(TForm) == typeof(ModelDebugForm))
                return ModelDebugViewer;
            else if (typeof(TForm) == typeof(SolutionExplorer))
                return SolutionExplorers.FirstOrDefault();
            else if (typeof(TForm) == typeof(CodeViewerForm))
                return CodeViewer;
            else if (typeof(TForm) == typeof(DocumentationForm))
                return DocumentationForm;
            else if (typeof(TForm) == typeof(AppExporterForm))
                return AppExporterForm;
            else return null;
        }
    }
}
