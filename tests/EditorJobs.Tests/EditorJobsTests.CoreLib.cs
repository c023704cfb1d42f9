/*
 * Drives the editor end to end: the quad menu's New creates a sketch, the test waits for its
 * canvas view and its compiled symbols, double-clicks the canvas to open the node browser, narrows
 * it to LFO_P and creates a node. It then checks that a target compilation update fired and that
 * the latest compilation holds no error. The finally block closes the sketch even when an
 * assertion fails, so the editor is left with one canvas view.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using VL.Lang;
using VL.Lang.Menu;
using Xunit;
using static EditorJobs.Tests.EditorHost;

namespace EditorJobs.Tests
{
    public partial class EditorJobsTests
    {
        /// <summary>
        /// A new sketch depends on the package VL.CoreLib, which forwards 061's library VL.CoreLib.dll: double-click on its canvas,
        /// typing "LFO" offers CoreLib's LFO types, choosing LFO_P offers its operations and Create adds the node; the sketch
        /// compiles without error and the runtime recompiles.
        /// </summary>
        [Fact]
        public void NewSketchOffersCoreLibNodesInTheNodeBrowser()
        {
            editor.Run(async e =>
            {
                var sm = e.SessionManager;
                // The paths from before New let the new document be found as one whose path was
                // not there already.
                var before = e.Session.Documents.Select(d => d.FilePath).ToArray();
                ((MenuEntry)Item(sm.EditorControl.NavigationMenu.Provider.QuadMenu, "New")).Click();
                Assert.True(await Until(() => e.Session.Documents.Any(d => !before.Contains(d.FilePath) && d.Name.StartsWith("callmenames"))), "no new document");
                var sketch = e.Session.Documents.Single(d => !before.Contains(d.FilePath) && d.Name.StartsWith("callmenames"));
                try
                {
                    Assert.True(await Until(() => sm.EditorControl.CanvasViews.Any(v => v.Canvas.Document.FilePath == sketch.FilePath)), "no canvas window");
                    var view = sm.EditorControl.CanvasViews.Single(v => v.Canvas.Document.FilePath == sketch.FilePath);
                    Assert.True(await Until(() => VL.Lang.Symbols.SymbolExtensions.GetDocSymbols(view.Canvas.Document) != null), "sketch not compiled");
                    var swaps = 0;
                    // Subscribed once the sketch's symbols exist, so swaps counts only the target
                    // compilation updates from here on, such as the one the added node causes.
                    e.Session.TargetCompilationUpdated += (s, a) => { swaps++; return Task.CompletedTask; };
                    var spot = new PointF(300, 200);
                    // Two clicks on one spot act as a double click, which opens the node browser.
                    Click(view, spot);
                    Click(view, spot);
                    var browser = sm.EditorControl.NodeBrowser;
                    Assert.True(await Until(() => browser.Visible));

                    Type(browser, "LFO");
                    Assert.Contains("LFO_P", Labels(browser, "ListBoxOfChoices"));
                    Choose(browser, "LFO", "LFO_P");
                    // The empty text keeps the list of LFO_P's operations and picks Create from
                    // it.
                    Choose(browser, "", "Create");
                    // A new sketch starts with no nodes, so one node means the created one.
                    Assert.True(await Until(() => view.Canvas.Nodes.Count() == 1), "no node: " + Diag(browser));
                    Assert.Equal("Create", view.Canvas.Nodes.Single().NodeReference.Name.NamePart);
                    Assert.True(await Until(() => swaps > 0), "no recompile");
                    var errors = e.Session.LatestCompilation.GetMessages(false).Where(m => m.Severity >= MessageSeverity.Error).ToArray();
                    Assert.True(errors.Length == 0, string.Join(Environment.NewLine, errors.Select(m => m.ToString())));
                }
                finally
                {
                    // Passing showDialogIfChanged false means the edited sketch closes without a
                    // save prompt.
                    e.Session.CloseDocument(sketch.FilePath, showDialogIfChanged: false);
                    Assert.True(await Until(() => e.SessionManager.EditorControl.CanvasViews.Count() == 1), "sketch window left open");
                }
            });
        }
    }
}
