/*
 * Provides a process node that hosts the Roslyn-based WPF editor inside a dockable HDE Windows
 * Forms form through an ElementHost. The constructor installs the Roslyn assembly resolver before
 * any editor object exists, seeds the editor with sample code, and ties the editor colors to the
 * form's colors. Every Update overload sets visibility, re-applies the colors and returns the
 * form; two of them also read the editor text back. The richest overload pushes caller text only
 * when it differs from the last text pushed, so the user's edits are not overwritten on every
 * call. The nested form applies title, content and visibility changes on its own UI thread.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using VL.Core.Import;
using VL.HDE;
using VL.HDE.Forms;
using VL.UI.Forms;

namespace MyCodeEditor.HDEUtils
{
    [ProcessNode(Name = "DockedWpfWindow", Category = "HDE")]
    public sealed class DockedWpfWindow : IDisposable
    {
        private const string DefaultText =
            "using System;\n\n// RoslynPad inside HDE\npublic static class Test\n{\n    public static void Main() => Console.WriteLine(\"Hello\");\n}\n";

        private readonly WpfDockForm _form;
        private readonly RoslynPadEditorView _editorView;
        private bool _hasAppliedText;
        private string _lastAppliedText = string.Empty;

        public DockedWpfWindow(WindowContext context)
        {
            // Must come before the editor view is created, so that failed loads of
            // Microsoft.CodeAnalysis assemblies can be answered with an already loaded 4.11 or
            // 4.12 copy.
            RoslynAssemblyRedirect.EnsureInitialized();

            _form = new WpfDockForm(context);
            _editorView = new RoslynPadEditorView();
            _editorView.SetWorkingDirectory(Path.GetTempPath());
            _editorView.SetVirtualDocumentPath("inmemory://fenrolio-gamma/code-editor.cs");
            _editorView.SetText(DefaultText);
            // Recording the seed as last applied means an Update that passes this same default
            // text leaves the editor alone.
            _lastAppliedText = DefaultText;
            _hasAppliedText = true;

            _form.SetTitleSafe("Code Editor");
            _form.SetWpfContentSafe(_editorView);

            _editorView.ApplyHostColors(_form.BackColor, _form.ForeColor);
            // Keeps the editor in step when the host recolors the form after construction.
            _form.BackColorChanged += (_, __) => _editorView.ApplyHostColors(_form.BackColor, _form.ForeColor);
            _form.ForeColorChanged += (_, __) => _editorView.ApplyHostColors(_form.BackColor, _form.ForeColor);
        }

        public IWindow Update(bool show)
        {
            // Passes false for bringToFront, so this overload never activates the form.
            _form.SetVisibilitySafe(show, false);
            _editorView.ApplyHostColors(_form.BackColor, _form.ForeColor);
            return _form;
        }

        public IWindow Update(bool show, out string currentText)
        {
            _form.SetVisibilitySafe(show, false);
            _editorView.ApplyHostColors(_form.BackColor, _form.ForeColor);
            currentText = _editorView.GetText();
            return _form;
        }

        public IWindow Update(bool show, string title, bool applyText, string text, bool bringToFront, out string currentText)
        {
            _form.SetTitleSafe(title);
            _form.SetVisibilitySafe(show, bringToFront);

            if (applyText)
            {
                var newText = text ?? string.Empty;
                // Compares with the last pushed text, not the editor's current text. If the caller
                // sends "A", the user types "AB", and the caller sends "A" again, the values are
                // equal and "AB" survives; a new caller value such as "C" replaces it. A null text
                // counts as empty.
                if (!_hasAppliedText || !string.Equals(newText, _lastAppliedText, StringComparison.Ordinal))
                {
                    _editorView.SetText(newText);
                    _lastAppliedText = newText;
                    _hasAppliedText = true;
                }
            }

            _editorView.ApplyHostColors(_form.BackColor, _form.ForeColor);
            currentText = _editorView.GetText();
            return _form;
        }

        /// <summary>
        /// Returns the same form instance that every Update call returns.
        /// </summary>
        public IWindow Window => _form;

        /// <summary>
        /// Each disposal has its own try, so a failure in the editor does not stop the form from
        /// being disposed.
        /// </summary>
        public void Dispose()
        {
            try { _editorView.Dispose(); }
            catch { }

            try { _form.Dispose(); }
            catch { }
        }

        private sealed class WpfDockForm : HDEForm
        {
            private readonly ElementHost _elementHost;

            public WpfDockForm(WindowContext context) : base(context, default(PlacementHint))
            {
                // Guarded so a throwing setter cannot abort construction of the form.
                try { HideOnClose = true; }
                catch { }

                _elementHost = new ElementHost
                {
                    Dock = DockStyle.Fill
                };
                Controls.Add(_elementHost);
            }

            public void SetTitleSafe(string title)
            {
                void Apply()
                {
                    if (!string.IsNullOrWhiteSpace(title)) Text = title;
                }

                // Off the UI thread, the change is queued with BeginInvoke, so the caller does not
                // wait and the title changes later. A null or blank title leaves the previous
                // title in place.
                if (InvokeRequired) BeginInvoke(new Action(Apply));
                else Apply();
            }

            public void SetWpfContentSafe(System.Windows.UIElement element)
            {
                void Apply()
                {
                    _elementHost.Child = element;
                }

                if (InvokeRequired) BeginInvoke(new Action(Apply));
                else Apply();
            }

            public void SetVisibilitySafe(bool show, bool bringToFront)
            {
                void Apply()
                {
                    if (show)
                    {
                        // Shows only when hidden and hides only when visible, so repeated calls
                        // with the same flag do nothing.
                        if (!Visible) Show();
                        if (bringToFront) Activate();
                    }
                    else
                    {
                        if (Visible) Hide();
                    }
                }

                if (InvokeRequired) BeginInvoke(new Action(Apply));
                else Apply();
            }

            protected override void Dispose(bool disposing)
            {
                if (disposing)
                {
                    // Detaches the WPF child before disposing the host; each step is guarded so
                    // base disposal always runs.
                    try { _elementHost.Child = null; }
                    catch { }

                    try { _elementHost.Dispose(); }
                    catch { }
                }

                base.Dispose(disposing);
            }
        }
    }
}
