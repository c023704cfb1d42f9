/*
 * Restarts the editor as its normal start does, on an STA thread, with a layout file and a copy of
 * the document in a fresh temp folder. Once the session reports initialized, the handler polls the
 * editor's controls on its UI thread. It checks the navigation bar and active canvas, the code
 * viewer's text, the restored export window, and the export window opened from the quad menu.
 * Results go into local flags, and the handler always calls ExitThread so Run returns. The test
 * thread then joins with a two-minute bound and asserts on the flags.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using VL.HDE.Forms;
using VL.Lang.Menu;
using VL.UI.Forms;
using Xunit;

namespace Layout.Tests
{
    /// <summary>
    /// The editor's next start, as Program.Main runs it (SessionManager on an STA thread), over the layout the previous one
    /// wrote on closing: the document's canvas window, the export window of the document and, in front of them among the
    /// documents, the code viewer (layout.xml, as the editor writes it, for AddAndCount.vl).
    /// </summary>
    public class LayoutTests
    {
        /// <summary>
        /// Reads a non-public instance field by reflection and returns null when the type has no
        /// such field.
        /// </summary>
        static object Get(object o, string name) =>
            o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(o);

        /// <summary>
        /// Yields every descendant depth-first, each control before its own children.
        /// </summary>
        static System.Collections.Generic.IEnumerable<Control> Controls(Control c) =>
            c.Controls.Cast<Control>().SelectMany(k => new[] { k }.Concat(Controls(k)));

        /// <summary>
        /// Polls every 50 ms for up to 30 seconds. Awaiting Task.Delay on the editor thread lets
        /// its message loop run between checks, so the condition can change.
        /// </summary>
        static async Task<bool> Until(Func<bool> condition)
        {
            var end = DateTime.Now.AddSeconds(30);
            while (!condition())
            {
                if (DateTime.Now > end)
                    return false;
                await Task.Delay(50);
            }
            return true;
        }

        [Fact]
        public void TheNextStartShowsTheDocumentWithItsNavigationBarTheExportWindowNamesItAndTheCodeViewerItsCode()
        {
            // A GUID folder per run keeps the settings, layout and package files apart from any
            // other start.
            var folder = Path.Combine(Path.GetTempPath(), "Layout.Tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            var here = Path.GetDirectoryName(typeof(LayoutTests).Assembly.Location);
            var document = Path.Combine(folder, "AddAndCount.vl");
            File.Copy(Path.Combine(here, "AddAndCount.vl"), document);
            var layout = Path.Combine(folder, "layout.xml");
            // The stored layout has DOCUMENT_PATH in place of the path, so it is rewritten to
            // point at this run's copy.
            File.WriteAllText(layout, File.ReadAllText(Path.Combine(here, "layout.xml")).Replace("DOCUMENT_PATH", document));
            File.WriteAllText(Path.Combine(folder, "settings.xml"), "<Settings><Setting Name=\"CheckVersionOnStartup\">False</Setting></Settings>");
            // --noextensions starts the editor without extensions; the layout under test comes
            // from --layout.
            var args = new[] { "--settings", Path.Combine(folder, "settings.xml"), "--layout", layout,
                "--user-packages-folder", Path.Combine(folder, "Packages"), "--allowmultiple", "--noextensions", document };

            Exception failure = null;
            // Written on the editor thread and read only after Join returns.
            bool navigationBar = false, exportWindowRestored = false, exportWindowAfterF10 = false, codeShown = false;
            string shown = null, navigation = null;
            var thread = new Thread(() =>
            {
                try
                {
                    Application.EnableVisualStyles();
                    Application.SetCompatibleTextRenderingDefault(defaultValue: false);
                    using var sessionManager = new SessionManager(args);
                    sessionManager.OnInitialized += async (s, e) =>
                    {
                        try
                        {
                            var editor = sessionManager.EditorControl;
                            var documentButton = (ToolStripItem)Get(editor.NavigationMenu, "DocumentButton");
                            // The bar must show the file name and the selected canvas must hold
                            // this exact document path at the same time.
                            navigationBar = await Until(() => documentButton.Visible && documentButton.Text == "AddAndCount.vl"
                                && editor.SelectedCanvasView?.Canvas.Document.FilePath == document);
                            // Captured for the assertion message, so a failure shows what the bar
                            // held instead.
                            navigation = documentButton.Visible + " " + documentButton.Text;
                            shown = editor.SelectedCanvasView?.Canvas.Document.FilePath;

                            // A window counts as naming the document when a label shows the full
                            // path and an enabled Export button exists.
                            bool NamesTheDocument(AppExporterForm f) => f != null
                                && Controls(f).OfType<Label>().Any(l => l.Text == document)
                                && Controls(f).OfType<Button>().Any(b => b.Text == "Export" && b.Enabled);
                            // Single throws unless the code viewer holds exactly one RichTextBox;
                            // that exception becomes the failure.
                            var code = Controls(sessionManager.GetForm<CodeViewerForm>()).OfType<RichTextBox>().Single();
                            codeShown = await Until(() => code.Text.Contains("class AddAndCountApplication_P"));
                            // Checked once without waiting, after the code has appeared.
                            exportWindowRestored = NamesTheDocument(sessionManager.GetForm<AppExporterForm>());
                            // Quad menu → Export current definition (F10)
                            var export = editor.NavigationMenu.Provider.QuadMenu.Entries.First(m => m.Name == "Export current definition");
                            ((MenuEntry)export).Click();
                            // Polled after the click, because the window need not be up right
                            // after the menu entry runs.
                            exportWindowAfterF10 = await Until(() => NamesTheDocument(sessionManager.GetForm<AppExporterForm>()));
                        }
                        catch (Exception ex)
                        {
                            failure = ex;
                        }
                        finally
                        {
                            // Running in finally ends the message loop even when a check throws;
                            // otherwise Join would time out.
                            sessionManager.ExitThread();
                        }
                    };
                    sessionManager.Run();
                }
                catch (Exception ex)
                {
                    // ??= keeps an exception recorded by the handler instead of a later one from
                    // Run.
                    failure ??= ex;
                }
            });
            // Windows Forms and the editor's windows need an STA thread.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            // Bounds the whole editor run, so a hang fails the test instead of blocking it.
            Assert.True(thread.Join(TimeSpan.FromMinutes(2)), "the editor did not end");

            Assert.Null(failure);
            Assert.True(navigationBar, $"navigation bar: {navigation}, active canvas of {shown}");
            Assert.True(exportWindowRestored, "the restored export window does not name the document");
            Assert.True(exportWindowAfterF10, "the export window (F10) does not name the document");
            Assert.True(codeShown, "the restored code viewer does not show the code");
        }
    }
}
