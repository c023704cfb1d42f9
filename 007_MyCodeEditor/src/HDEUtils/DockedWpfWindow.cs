/*
 * Provides a process node that keeps a WinForms host window embedding the WPF Roslyn code editor,
 * and recreates both when the form is missing or disposed. Each Update call applies an optional
 * title, optional text and visibility, then reads the editor text back out. The two shorter
 * overloads end in the full one with no title, no text and no bring-to-front. The nested form's
 * setters re-post themselves through BeginInvoke when called off its UI thread, and Dispose
 * releases the editor before the form.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using VL.Core.Import;
using VL.HDE;
using VL.HDE.Forms;

namespace MyCodeEditor.HDEUtils;

[ProcessNode(Name = "DockedWpfWindow", Category = "HDE")]
public sealed class DockedWpfWindow : IDisposable
{
    private WpfDockForm _form;
    private RoslynPadEditorView _editor;
    private string _title;

    public IWindow Update(bool show) => Update(show, out _);

    public IWindow Update(bool show, out string currentText) =>
        Update(show, null, false, null, false, out currentText);

    public IWindow Update(bool show, string title, bool applyText, string text, bool bringToFront, out string currentText)
    {
        // A null or disposed form gets a fresh form and editor; the virtual path is set first
        // because SetText throws without it, and the last known title is reapplied.
        if (_form == null || _form.IsDisposed)
        {
            _form = new WpfDockForm();
            _editor = new RoslynPadEditorView();
            _editor.SetVirtualDocumentPath("Document.cs");
            _form.SetWpfContentSafe(_editor);
            _form.SetTitleSafe(_title);
        }

        // Only a non-null, changed title is pushed, so passing null keeps the current one.
        if (title != null && title != _title)
        {
            _title = title;
            _form.SetTitleSafe(title);
        }

        if (applyText)
            _editor.SetText(text ?? "");

        _form.SetVisibilitySafe(show, bringToFront);

        // The editor text is read back on every call, whether or not text was applied.
        currentText = _editor.GetText();
        return _form;
    }

    public IWindow Window => _form;

    public void Dispose()
    {
        _editor?.Dispose();
        _editor = null;

        _form?.Dispose();
        _form = null;
    }

    private sealed class WpfDockForm : HDEForm
    {
        private readonly ElementHost _host;

        public WpfDockForm()
        {
            _host = new ElementHost { Dock = DockStyle.Fill };
            Controls.Add(_host);
        }

        public void SetTitleSafe(string title)
        {
            if (IsDisposed)
                return;

            // Off the UI thread the call is queued and returns at once; the queued call re-enters
            // this method on the UI thread and checks IsDisposed again there.
            if (InvokeRequired)
            {
                BeginInvoke(new Action(() => SetTitleSafe(title)));
                return;
            }

            Text = title ?? "";
        }

        public void SetWpfContentSafe(System.Windows.UIElement element)
        {
            if (IsDisposed)
                return;

            if (InvokeRequired)
            {
                BeginInvoke(new Action(() => SetWpfContentSafe(element)));
                return;
            }

            _host.Child = element;
        }

        public void SetVisibilitySafe(bool show, bool bringToFront)
        {
            if (IsDisposed)
                return;

            if (InvokeRequired)
            {
                BeginInvoke(new Action(() => SetVisibilitySafe(show, bringToFront)));
                return;
            }

            // Show is called only when the form is hidden, and focus is taken only when
            // bringToFront is set; Hide is likewise skipped when the form is already hidden.
            if (show)
            {
                if (!Visible)
                    Show();

                if (bringToFront)
                {
                    BringToFront();
                    Activate();
                }
            }
            else if (Visible)
            {
                Hide();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The WPF child is detached before the host is disposed; the editor itself is
                // disposed by the outer class.
                _host.Child = null;
                _host.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
