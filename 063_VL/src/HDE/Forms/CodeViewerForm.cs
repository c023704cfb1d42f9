/*
 * Shows generated C# source for whatever is selected in a patch editor, in a read-only text view.
 * Setting PatchEditor hooks that editor's canvas-change and compilation-update events and adopts
 * its current canvas. Setting CanvasView subscribes to that canvas's selection. A selection change
 * or a new compilation calls UpdateCode, which emits source for the affected definitions and
 * pushes it through Code, which moves the write onto the UI thread. Dispose clears both properties
 * so the subscription and event handlers are released.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Forms;
using VL.Core;
using VL.HDE.PatchEditor;
using VL.Lang;
using VL.Lang.Symbols;
using VL.Lang.View;
using VL.Model;
using VL.Core.Viewer;

namespace VL.HDE.Forms
{
    internal class CodeViewerForm : HDEForm
    {

        EditorControl FPatchEditor;
        /// <summary>
        /// Gets or sets the patch editor this form should observe.
        /// </summary>
        public EditorControl PatchEditor
        {
            get { return FPatchEditor; }
            set
            {
                // Reassigning the same editor does nothing, so handlers are never attached twice.
                if (value != FPatchEditor)
                {
                    if (FPatchEditor != null)
                    {
                        // The old editor is unhooked first; otherwise it would keep driving this
                        // form after being replaced.
                        FPatchEditor.SelectedCanvasChanged -= FPatchEditor_SelectedCanvasChanged;
                        FPatchEditor.Session.TargetCompilationUpdated -= Session_TargetCompilationUpdated;
                    }
                    FPatchEditor = value;
                    if (FPatchEditor != null)
                    {
                        FPatchEditor.SelectedCanvasChanged += FPatchEditor_SelectedCanvasChanged;
                        FPatchEditor.Session.TargetCompilationUpdated += Session_TargetCompilationUpdated;
                        // Adopts the editor's current canvas at once instead of waiting for the
                        // next SelectedCanvasChanged.
                        CanvasView = FPatchEditor.SelectedCanvasView;
                    }
                }
            }
        }

        CanvasView FCanvasView;
        IDisposable FSelectionSubscription;
        public CanvasView CanvasView
        {
            get { return FCanvasView; }
            set
            {
                if (value != FCanvasView)
                {
                    if (FCanvasView != null)
                    {
                        // Ends the old canvas's selection subscription so its selection no longer
                        // triggers updates.
                        FSelectionSubscription?.Dispose();
                    }
                    FCanvasView = value;
                    if (FCanvasView != null)
                    {
                        // The subject replays the current selection, which refreshes at once so the
                        // view matches the new canvas.
                        FSelectionSubscription = FCanvasView.CurrentSelection.Subscribe(FCanvasView_SelectionChanged);
                    }
                }
            }
        }

        public string Code
        {
            set
            {
                // Unchanged text skips both the assignment and the repaint.
                if (value != FTextEditor.Text)
                {
                    // Called from another thread, the setter re-runs itself on the UI thread via
                    // Invoke, which waits for it to finish; there InvokeRequired is false and the
                    // else branch assigns the text.
                    if (this.InvokeRequired)
                    {
                        this.Invoke(new Action(() =>
                        {
                            this.Code = value;
                        }));
                    }
                    else
                    {
                        FTextEditor.Text = value;
                        FTextEditor.ActiveTextAreaControl.TextArea.Invalidate();
                    }
                }
            }
        }


        
        public CodeViewerForm(WindowContext windowContext)
            : base(windowContext)
        {
            InitializeComponent();

            var highlightingStream = VL.Core.Viewer.Styles.Instance.StylesPath;
            // Registering the styles directory lets SetHighlighting resolve the "C#" definition,
            // so this must come before it.
            var fileSyntaxModeProvider = new ICSharpCode.TextEditor.Document.FileSyntaxModeProvider(highlightingStream); // Create new provider with the highlighting directory.
            ICSharpCode.TextEditor.Document.HighlightingManager.Manager.AddSyntaxModeFileProvider(fileSyntaxModeProvider);
            this.FTextEditor.SetHighlighting("C#");
            // Overrides the designer's IsReadOnly = false.
            this.FTextEditor.IsReadOnly = true;
        }

        private void FPatchEditor_SelectedCanvasChanged(object sender, SelectedCanvasChangedEventArgs e)
        {
            CanvasView = e.SelectedCanvasView;
        }

        private void FCanvasView_SelectionChanged(IReadOnlyList<object> selection)
        {
            // Selection changes reuse the session's latest compilation; with no patch editor it is
            // null, and UpdateCode shows the resulting exception text.
            UpdateCode(CanvasView, FPatchEditor?.Session.LatestTargetCompilation);
        }

        Task Session_TargetCompilationUpdated(object sender, TargetCompilationUpdateEventArgs e)
        {
            // Uses the compilation from the event, which may be newer than the session's latest.
            UpdateCode(CanvasView, e.Compilation);
            // The update runs synchronously, so a completed task is returned.
            return Task.CompletedTask;
        }

        private void UpdateCode(CanvasView canvasView, ITargetCompilation compilation)
        {
            try
            {
                var canvas = canvasView.Canvas;

                // Each selected node maps to itself or its enclosing definition, deduplicated:
                // selecting two nodes inside definition A emits A once.
                var nodes = canvasView.SelectedNodes.Select(n => n.Model).OfType<Node>().Select(n => n.SelfOrParentDefinition).Distinct();
                // With no node selected, the canvas's own parent definition is emitted; if that is
                // null too, the view is cleared to an empty string.
                if (!nodes.Any() && canvas.ParentDefinition != null)
                    nodes = nodes.StartWith(canvas.ParentDefinition);

                string code = string.Empty;
                foreach (var node in nodes)
                {
                    // Each definition's source is headed by a comment carrying its name.
                    code += $"/* {node.Name} */{Environment.NewLine}";
                    code += compilation.EmitSource(node);
                }

                Code = code;
            }
            catch (Exception ex)
            {
                // Any failure, such as a null canvas view, replaces the code with the exception
                // text.
                Code = ex.ToString();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null) components.Dispose();
                // Clearing CanvasView disposes the selection subscription before PatchEditor
                // unhooks the editor events.
                CanvasView = null;
                PatchEditor = null;
            }
            base.Dispose(disposing);
        }


        /// <summary>
        /// Required designer variable.
        /// </summary>
        System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.FTextEditor = new ICSharpCode.TextEditor.TextEditorControl();
            this.SuspendLayout();
            // 
            // FTextEditor
            // 
            this.FTextEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this.FTextEditor.IsReadOnly = false;
            this.FTextEditor.Location = new System.Drawing.Point(0, 0);
            this.FTextEditor.Name = "FTextEditor";
            this.FTextEditor.Size = new System.Drawing.Size(610, 684);
            this.FTextEditor.TabIndex = 0;
            // 
            // CodeViewerForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(610, 684);
            this.Controls.Add(this.FTextEditor);
            this.Location = new System.Drawing.Point(1300, 0);
            this.Name = "CodeViewerForm";
            this.Text = "Decompiled IL Code";
            this.ResumeLayout(false);

        }
        
        #region field declaration

        private ICSharpCode.TextEditor.TextEditorControl FTextEditor;
        #endregion
    }

    /// <summary>
    /// Pairs a display name with an ElementId; ToString returns Name, so a combo box lists the
    /// name.
    /// </summary>
    public class ComboboxItem
    {
        public string Name { get; set; }
        public ElementId Value { get; set; }

        public ComboboxItem(string name, uint value)
        {
            Name = name;
            Value = (ElementId)value;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
