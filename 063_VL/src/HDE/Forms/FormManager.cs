/*
 * Owns the HDE's auxiliary tool windows: at most one log, model debug, code viewer and
 * documentation form, each in its own field, plus any number of solution explorers in a list.
 * ShowHideForm toggles a window by its generic type, and CreateForm builds, places and shows it.
 * Closing a window routes through Form_FormClosed to DisposeForm, which unhooks, disposes and
 * nulls the field, so IsNull reports it closed again. PatchEditor must be set before forms are
 * created, because owner, placement and several constructors use it. Its canvas selection changes
 * are forwarded to the documentation form.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using VL.HDE.PatchEditor;
using VL.Model;
using VL.Lang;
using VL.Lang.Menu;

namespace VL.HDE.Forms
{
    public class FormManager
    {
        public CodeViewerForm CodeViewer;
        public ModelDebugForm ModelDebugViewer;
        public TTYForm LogForm;
        public DocumentationForm DocumentationForm;

        VLSession FSession;

        EditorControl FPatchEditor;
        public EditorControl PatchEditor
        {
            get { return FPatchEditor; }
            // Moves the SelectedCanvasChanged subscription to the new editor and hands the editor
            // to every open solution explorer.
            set
            {
                if (FPatchEditor != null)
                    FPatchEditor.SelectedCanvasChanged -= EditorForm_SelectedTypeChanged;

                FPatchEditor = value;

                if (FPatchEditor != null)
                    FPatchEditor.SelectedCanvasChanged += EditorForm_SelectedTypeChanged;

                foreach (var se in SolutionExplorers)
                    se.PatchEditor = FPatchEditor;
            }
        }

        public List<SolutionExplorer> SolutionExplorers = new List<SolutionExplorer>();


        public FormManager(VLSession session)
        {
            FSession = session;
        }

        void SelectModelItem(Element modelItem)
        {
            // A canvas opens directly, a patch with a parent opens its parent canvas, and anything
            // else does nothing.
            var canvas = modelItem as Canvas;
            if (canvas == null)
            {
                var patch = modelItem as Patch;
                if (patch != null && patch.Parent != null)
                    canvas = patch.ParentCanvas;
            }
            if (canvas != null)
                PatchEditor.OpenCanvas(canvas);
        }

        private void EditorForm_SelectedTypeChanged(object sender, EventArgs e)
        {
            // Keeps the documentation form following the canvas selected in the editor; with no
            // documentation form open, the change is ignored.
            if (DocumentationForm != null)
                DocumentationForm.ActiveCanvasView = PatchEditor.SelectedCanvasView;
        }

        #region Form creation, disposal

        public void ShowHideForm<TForm>(MenuEntry entry, bool shift = false)
        {
            // Solution explorers are never toggled off here: each call adds another one and checks
            // the menu entry.
            if (typeof(TForm) == typeof(SolutionExplorer)) //let's have multiple solution explorers
            {
                CreateForm<TForm>(shift);
                entry.Checked = true;
                return;
            }

            // Other types toggle: a form is created and checked when absent, otherwise unchecked
            // and disposed. A type not handled by IsNull reads as present, so its entry is
            // unchecked and DisposeForm does nothing.
            if (IsNull<TForm>())
            {
                CreateForm<TForm>(shift);
                entry.Checked = true;
            }
            else
            {
                entry.Checked = false;
                DisposeForm<TForm>();
            }
        }

        public void CreateForm<TForm>(bool shift = false)
        {
            Form form = null;

            if (typeof(TForm) == typeof(TTYForm))
            {
                LogForm = new TTYForm();
                form = LogForm;
            }
            else if (typeof(TForm) == typeof(ModelDebugForm))
            {
                ModelDebugViewer = new ModelDebugForm(FPatchEditor);
                form = ModelDebugViewer;
            }
            else if (typeof(TForm) == typeof(SolutionExplorer))
            {
                // The shift flag goes to the explorer's constructor; the view is built from the
                // current solution before navigating to the selected canvas.
                var se = new SolutionExplorer(FSession, FPatchEditor, shift);
                SolutionExplorers.Add(se);
                form = se;

                se.BuildSolutionView(FSession.CurrentSolution);
                se.NavigateToSelectedCanvas();
            }
            else if (typeof(TForm) == typeof(CodeViewerForm))
            {
                CodeViewer = new CodeViewerForm();
                CodeViewer.PatchEditor = PatchEditor;
                form = CodeViewer;
            }
            else if (typeof(TForm) == typeof(DocumentationForm))
            {
                DocumentationForm = new DocumentationForm(FSession);
                // Set right away so the new form inspects the editor's selected canvas and follows
                // its selection changes.
                DocumentationForm.ActiveCanvasView = FPatchEditor.SelectedCanvasView;
                form = DocumentationForm;
            }

            // An unhandled type leaves form null and nothing is shown.
            if (form != null)
            {
                // Lets a form closed by the user release its field or its list entry.
                form.FormClosed += Form_FormClosed;
                form.Owner = FPatchEditor.ParentForm;
                form.ShowInTaskbar = false;

                // place form somewhere near the mouse cursor
                var p = Cursor.Position;
                // Example: a cursor at (500, 300) gives a top-left corner of (490, 290); the
                // Manual start position makes Show keep Left and Top.
                p.Offset(new Point(-10, -10));
                form.StartPosition = FormStartPosition.Manual;
                form.Left = p.X;
                form.Top = p.Y;

                form.Show(FPatchEditor);
            }
        }

        void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Each form type disposes only itself; a closed solution explorer removes just that
            // explorer from the list.
            if (sender is TTYForm)
                DisposeForm<TTYForm>();
            else if (sender is SolutionExplorer)
                DisposeSolutionExplorer(sender as SolutionExplorer);
            else if (sender is ModelDebugForm)
                DisposeForm<ModelDebugForm>();
            else if (sender is CodeViewerForm)
                DisposeForm<CodeViewerForm>();
            else if (sender is DocumentationForm)
                DisposeForm<DocumentationForm>();
        }

        void DisposeSolutionExplorer(SolutionExplorer explorer)
        {
            // Unhooked first so this handler is not called again for this explorer.
            explorer.FormClosed -= Form_FormClosed;
            explorer.Dispose();
            SolutionExplorers.Remove(explorer);
        }

        public void DisposeForm<TForm>()
        {
            // Each branch dereferences its field without a null check, so callers check the field
            // or IsNull first, as DisposeAll does.
            if (typeof(TForm) == typeof(TTYForm))
            {
                LogForm.FormClosed -= Form_FormClosed;
                LogForm.Dispose();
                LogForm = null;
            }
            else if (typeof(TForm) == typeof(ModelDebugForm))
            {
                ModelDebugViewer.FormClosed -= Form_FormClosed;
                ModelDebugViewer.Dispose();
                ModelDebugViewer = null;
            }
            else if (typeof(TForm) == typeof(SolutionExplorer))
            {
                // Iterates a copy because DisposeSolutionExplorer removes from the list, and
                // changing a List during foreach throws.
                foreach (var se in SolutionExplorers.ToArray())
                    DisposeSolutionExplorer(se);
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
        }

        public void DisposeAll()
        {
            if (LogForm != null)
                DisposeForm<TTYForm>();
            if (ModelDebugViewer != null)
                DisposeForm<ModelDebugForm>();
            if (CodeViewer != null)
                DisposeForm<CodeViewerForm>();
            if (DocumentationForm != null)
                DisposeForm<DocumentationForm>();
            
            // Explorers are disposed in place and the list is cleared afterwards, so nothing is
            // removed while iterating.
            foreach (var se in SolutionExplorers)
            {
                se.FormClosed -= Form_FormClosed;
                se.Dispose();
            }

            SolutionExplorers.Clear();
        }

        public bool IsNull<TForm>()
        {
            if (typeof(TForm) == typeof(TTYForm))
                return LogForm == null;
            if (typeof(TForm) == typeof(ModelDebugForm))
                return ModelDebugViewer == null;
            // For explorers, none open counts as null; any type not listed returns false.
            if (typeof(TForm) == typeof(SolutionExplorer))
                return SolutionExplorers.Count <= 0;
            if (typeof(TForm) == typeof(CodeViewerForm))
                return CodeViewer == null;
            if (typeof(TForm) == typeof(DocumentationForm))
                return DocumentationForm == null;
            return false;
        }

        #endregion
    }
}
