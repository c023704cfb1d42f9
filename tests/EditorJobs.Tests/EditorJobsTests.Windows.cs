using System;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using VL.HDE.Forms;
using VL.HDE.PatchEditor;
using VL.Lang.Menu;
using VL.Lang.View;
using VL.Model;
using VL.UI.Forms;
using Xunit;
using static EditorJobs.Tests.EditorHost;

namespace EditorJobs.Tests
{
    public partial class EditorJobsTests
    {
        static Document Current(EditorHost e, Document d) => e.Session.CurrentSolution.DocumentMap.TryGetValue(d.FilePath, out var c) ? c : null;

        static IMenuEntry Item(IMenuEntry menu, string name) => menu.Entries.First(e => e.Name == name);

        /// <summary>
        /// A window's model set while a channel of it (GetWindowModelChannel) is subscribed: the channel, the model and the
        /// window's description (what the layout saves) all hold the new model.
        /// </summary>
        [Fact]
        public void WindowModelSetWhileItsChannelIsSubscribedIsTheOneItsDescriptionHolds()
        {
            editor.Run(async e =>
            {
                var context = new VL.HDE.WindowContext(e.SessionManager.WindowManager, new VL.HDE.WindowDescription("Model channel job"));
                var channel = context.GetWindowModelChannel<string>();
                context.WindowModel = "first model";
                context.WindowModel = "second model";
                Assert.Equal("second model", context.WindowModel);
                Assert.Equal("second model", channel.Value);
                Assert.Contains("second model", context.WindowDescription.Model);
                await Task.CompletedTask;
            });
        }

        /// <summary>
        /// An explorer window's tree level (Canvases, Definitions, Imports) refreshed with new items before the end of its
        /// kept nodes: each new node lands at its item's place, so the level keeps the items' order.
        /// </summary>
        [Fact]
        public void RefreshedTreeLevelKeepsTheOrderOfItsItems()
        {
            // On the editor's thread, as its explorer windows load their levels: a tree node takes the dispatcher of the thread
            // that makes it.
            editor.Run(async e =>
            {
                var children = new System.Collections.ObjectModel.ObservableCollection<VL.ExplorerTree.ViewModel.TreeNodeViewModel>();
                VL.HDE.General.LoadLevel(children, () => new[] { "A", "D" }, t => t, t => false, (t, n) => { });
                // Kept nodes that are open are refreshed (Mono's WPF dispatcher lacks the Invoke that resets closed ones).
                foreach (var node in children)
                    node.IsExpanded = true;
                VL.HDE.General.LoadLevel(children, () => new[] { "A", "B", "C", "D" }, t => t, t => false, (t, n) => { });
                Assert.Equal(new[] { "A", "B", "C", "D" }, children.Select(n => n.Text));
                await Task.CompletedTask;
            });
        }

        /// <summary>
        /// The editor's windows: a reported error shows the console window with the error, quad menu → Windows → Console shows
        /// it again; quad menu → Windows →
        /// Documentation opens the documentation window on the active patch and it follows the selection to the clicked
        /// node; Help (F1) on the selected node asks for its help patch (none here: a bubble on the node says so).
        /// </summary>
        [Fact]
        public void ConsoleAndDocumentationWindowsOpenAndShowTheirContent()
        {
            editor.Run(async e =>
            {
                var sm = e.SessionManager;
                var view = e.TheCanvasView();

                // An error reported by the session shows the console window with it; the user closes it.
                sm.ReportException(new InvalidOperationException("windows job: a reported error"));
                Assert.True(await Until(() => sm.IsConsoleVisible), "no console window");
                var console = sm.GetForm<ConsoleForm>();
                Assert.True(await Until(() => console.ConsoleTextBox.TextBox.Text.Contains("windows job: a reported error")),
                    "console shows: " + console.ConsoleTextBox.TextBox.Text);

                // Backspace clears the console box; a line typed there is passed on when Enter is pressed.
                var box = console.ConsoleTextBox;
                string entered = null;
                box.OnNewLine = s => entered = s;
                var keyPress = typeof(Control).GetMethod("OnKeyPress", BindingFlags.Instance | BindingFlags.NonPublic);
                keyPress.Invoke(box.TextBox, new object[] { new KeyPressEventArgs('\b') });
                box.TextBox.AppendText("1 + 2");
                box.TextBox.SelectionStart = box.TextBox.TextLength;
                keyPress.Invoke(box.TextBox, new object[] { new KeyPressEventArgs('\r') });
                box.OnNewLine = s => { };
                Assert.Equal("1 + 2", entered);

                console.Close();
                Assert.True(await Until(() => !sm.IsConsoleVisible && sm.EditorControl.SelectedCanvasView == view), "console not closed");

                // Quad menu → Windows → Console (Ctrl+F5) opens it again.
                var quad = sm.EditorControl.NavigationMenu.Provider.QuadMenu;
                ((MenuEntry)Item(Item(quad, "Windows"), "Console")).Click();
                Assert.True(await Until(() => sm.IsConsoleVisible), "no console window from the menu");
                sm.GetForm<ConsoleForm>().Close();
                Assert.True(await Until(() => !sm.IsConsoleVisible && sm.EditorControl.SelectedCanvasView == view), "console not closed");

                ((MenuEntry)Item(Item(quad, "Windows"), "Documentation")).Click();
                var documentation = sm.GetForm<DocumentationForm>();
                Assert.NotNull(documentation);
                Assert.True(await Until(() => documentation.Visible), "no documentation window");
                var pulldown = documentation.Controls.Find("DocumentPulldown", true).Single();
                var panel = documentation.Controls.Find("MainPanel", true).Single();
                Assert.True(await Until(() => pulldown.Text == DocumentFile && panel.Controls.Count == 1), "documentation shows: " + pulldown.Text);

                // A click on the Int32 "+" node selects it: the documentation window shows that node's documentation.
                var node = view.Canvas.Nodes.Single(n => n.Name == "+" && n.Bounds.X == 200);
                Click(view, new PointF(node.Bounds.X + 10, node.Bounds.Y + 8));
                Assert.True(await Until(() => view.SelectedNodes.Count() == 1), "no selection");
                Assert.True(await Until(() => panel.Controls.OfType<TaggedInfoControl>().Any()), "no node documentation: " + string.Join("|", panel.Controls.Cast<Control>()));
                documentation.Close();
                Assert.True(await Until(() => sm.GetForm<DocumentationForm>() == null && sm.EditorControl.SelectedCanvasView == view), "documentation not closed");

                // F1 (the context menu's Help) as the canvas window gets the key: no help patch for "+", a bubble on the node says so.
                var msg = Message.Create(view.CanvasWindow.Handle, 0x100, (IntPtr)Keys.F1, IntPtr.Zero);
                typeof(Control).GetMethod("ProcessCmdKey", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(view.CanvasWindow, new object[] { msg, Keys.F1 });
                Assert.True(await Until(() => Get(view, "FBubble") is BubbleView b && Get(b, "FTargetNode") is VL.Model.Node n && n.Identity == node.Identity), "no help bubble on the node");
            });
        }

        /// <summary>
        /// Quad menu → New opens a new sketch: its VL.CoreLib dependency (every new document gets it) resolves to the package
        /// laid out beside the editor (packs/VL.CoreLib) instead of "Missing package: VL.CoreLib".
        /// </summary>
        [Fact]
        public void NewSketchFindsTheCoreLibPackage()
        {
            editor.Run(async e =>
            {
                var sm = e.SessionManager;
                var before = e.Session.Documents.Select(d => d.FilePath).ToArray();
                ((MenuEntry)Item(sm.EditorControl.NavigationMenu.Provider.QuadMenu, "New")).Click();
                Assert.True(await Until(() => e.Session.Documents.Any(d => !before.Contains(d.FilePath) && d.Name.StartsWith("callmenames"))), "no new document");
                var sketch = e.Session.Documents.Single(d => !before.Contains(d.FilePath) && d.Name.StartsWith("callmenames"));
                try
                {
                    // New (AddNewDocument) restores and updates the solution before it returns.
                    var coreLib = Current(e, sketch).Dependencies.Single(d => d.ToString().EndsWith(" VL.CoreLib"));
                    Assert.Null(Get(coreLib, "PackageResolveError"));
                    Assert.NotNull(Get(coreLib, "Package"));

                    Assert.Contains(e.SessionManager.EditorControl.CanvasViews, v => v.Canvas.Document.FilePath == sketch.FilePath);
                }
                finally
                {
                    e.Session.CloseDocument(sketch.FilePath, showDialogIfChanged: false);
                    Assert.True(await Until(() => e.SessionManager.EditorControl.CanvasViews.Count() == 1), "sketch window left open");
                }
            });
        }
    }
}
