using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using VL.Lang.Menu;
using VL.Lang.View;
using VL.Model;
using Xunit;
using static EditorJobs.Tests.EditorHost;

namespace EditorJobs.Tests
{
    public partial class EditorJobsTests
    {
        /// <summary>
        /// The selection menu (right click on a selected node) lists its Edit entries. The Int32 "+" has an input group (two
        /// inputs and an output of one type, its lifting): Add Input Pin adds "Input 3", Remove Input Pin then takes it away;
        /// Add Output Pin asks its last pin group (index -1), an output group it lacks, and is disabled. A node with no pin group
        /// at all (Negate [Decimal], one input, added with the node browser) can add neither.
        /// </summary>
        [Fact]
        public void SelectionMenuListsTheEditEntriesOfNodesWithAndWithoutPinGroup()
        {
            editor.Run(async e =>
            {
                var view = e.TheCanvasView();
                var provider = e.SessionManager.EditorControl.NavigationMenu.Provider;
                Assert.True(await Until(() => view.Canvas.Nodes.Count() == 2 && provider.ActiveCanvas?.Nodes.Count() == 2), "patch not settled " + e.Output);
                await Task.Delay(VL.Core.Viewer.VC.DoubleClickTime);
                var names = new[] { "Add Input Pin", "Remove Input Pin", "Add Output Pin", "Remove Output Pin" };
                VL.Model.Node Node(float x) => view.Canvas.Nodes.Single(n => n.Bounds.Position.X == x);
                // The menu the right click shows for the selection (the canvas builds it as the selection changes).
                async Task<System.Collections.Generic.Dictionary<string, MenuEntry>> EditEntries(float x)
                {
                    Click(view, new PointF(600, 600));
                    Click(view, new PointF(x + 10, Node(x).Bounds.Position.Y + 8));
                    Assert.True(await Until(() => view.SelectedNodes.SingleOrDefault()?.Model is VL.Model.Node n && n.Bounds.Position.X == x), "no selection");
                    var edit = view.ContextMenu.Provider.MenuEntries.Single(m => m.Name == "Edit");
                    return edit.Entries.OfType<MenuEntry>().Where(m => m.Visible && names.Contains(m.Name)).ToDictionary(m => m.Name);
                }

                var entries = await EditEntries(200);
                Assert.Equal((true, false), (entries["Add Input Pin"].Enabled, entries["Add Output Pin"].Enabled));
                // As the menu shows, its Edit submenu draws with the menu's renderer (under Mono it keeps its own otherwise,
                // which draws enabled entries dim and disabled ones bright).
                view.ContextMenu.Show(view.GraphEditor, 0, 0);
                Assert.Same(view.ContextMenu.Renderer, view.ContextMenu.Items.OfType<ToolStripMenuItem>().Single(i => i.Text == "Edit").DropDown.Renderer);
                view.ContextMenu.Close();
                entries["Add Input Pin"].Click();
                Assert.True(await Until(() => Node(200).Inputs.Any(p => p.Name == "Input 3")), "no pin added");
                entries = await EditEntries(200);
                entries["Remove Input Pin"].Click();
                Assert.True(await Until(() => !Node(200).Inputs.Any(p => p.Name == "Input 3")), "pin not removed");

                Click(view, new PointF(400, 150));
                Click(view, new PointF(400, 150));
                var browser = e.SessionManager.EditorControl.NodeBrowser;
                Assert.True(await Until(() => browser.Visible));
                Choose(browser, "Negate", "Negate");
                Choose(browser, "Decimal", "Decimal [System]");
                Assert.True(await Until(() => view.Canvas.Nodes.Count() == 3), "no node: " + Diag(browser));
                var added = view.Canvas.Nodes.Last();
                entries = await EditEntries(added.Bounds.Position.X);
                Assert.Equal((false, false), (entries["Add Input Pin"].Enabled, entries["Add Output Pin"].Enabled));
                Assert.Single(added.Inputs);
                ((MenuEntry)Entry(view.CanvasWindow.MenuFactory.GetEditMenu(view.Canvas).ToList(), "Undo")).Click();
                Assert.True(await Until(() => view.Canvas.Nodes.Count() == 2), "added node not undone");
            });
        }

        /// <summary>
        /// A node added with a long name is as wide as its name from its first layout on: far wider than the "+" nodes. The
        /// node is taken out again at the end.
        /// </summary>
        [Fact]
        public void AddedNodeWithALongNameIsAsWideAsItsName()
        {
            editor.Run(async e =>
            {
                var view = e.TheCanvasView();
                Assert.True(await Until(() => view.Canvas.Nodes.Count() == 2), "patch not settled " + e.Output);
                var nodes = view.Canvas.Nodes.Count();
                var plus = view.Canvas.Nodes.First(n => n.Name == "+");
                var reference = new ChoiceBasedNodeReference(plus.NodeReference) { Name = new NameAndVersion("ANodeNameLongerThanItsPinBars") };
                var canvas = view.Canvas;
                var node = canvas.ParentPatch.AddNode(new System.Drawing.PointF(500, 300), reference, canvas: canvas);
                node.Solution.MakeCurrent();
                NodeView View(Node n) => view.ModelToViewMap.Values.OfType<NodeView>().FirstOrDefault(v => v.Node?.Identity == n.Identity);
                Assert.True(await Until(() => View(node) != null), "no view of the node");
                var width = View(node).Size.Width;
                var plusWidth = View(plus).Size.Width;
                Assert.True(width > 3 * plusWidth, $"the node is {width} wide, a \"+\" {plusWidth}");

                for (var i = 0; i < 6 && view.Canvas.Nodes.Count() > nodes; i++)
                {
                    ((MenuEntry)Entry(view.CanvasWindow.MenuFactory.GetEditMenu(view.Canvas).ToList(), "Undo")).Click();
                    await Until(() => view.Canvas.Nodes.Count() == nodes, 5);
                }
                Assert.Equal(nodes, view.Canvas.Nodes.Count());
            });
        }

        /// <summary>
        /// The Int32 "+" (linked to the Counter pad above it) dragged 120 px to the right ends 120 px further right: the linked pad
        /// aligns it only within the snapping magnet (pressed beyond the magnet of the pad, so the press itself does not snap).
        /// The move is undone at the end.
        /// </summary>
        [Fact]
        public void LinkedNodeDraggedSidewaysEndsWhereItWasDropped()
        {
            editor.Run(async e =>
            {
                var view = e.TheCanvasView();
                Assert.True(await Until(() => view.Canvas.Nodes.Count() == 2), "patch not settled " + e.Output);
                await Task.Delay(VL.Core.Viewer.VC.DoubleClickTime);
                var plus = view.Canvas.Nodes.Single(n => n.Bounds.Position.X == 200).Identity;
                float X() => view.Canvas.Nodes.Single(n => n.Identity == plus).Bounds.Position.X;
                var start = new PointF(216, 160);
                Mouse(view, "MouseMove", new PointF(600, 600), MouseButtons.None, 0);
                Mouse(view, "MouseMove", start, MouseButtons.None, 0);
                Mouse(view, "MouseDown", start);
                for (var dx = 10; dx <= 120; dx += 10)
                    Mouse(view, "MouseMove", new PointF(start.X + dx, start.Y));
                Mouse(view, "MouseUp", new PointF(start.X + 120, start.Y));
                Assert.True(await Until(() => X() == 320, 5), "node at X " + X());
                ((MenuEntry)Entry(view.CanvasWindow.MenuFactory.GetEditMenu(view.Canvas).ToList(), "Undo")).Click();
                Assert.True(await Until(() => X() == 200), "move not undone");
            });
        }

        /// <summary>
        /// The Int32 "+" dragged with Shift held keeps to the drag's main direction (sideways), and once Shift is let go it
        /// follows the pointer on both axes again: dropped 130 px left and 70 px down of the press, it ends there. The move is
        /// undone at the end.
        /// </summary>
        [Fact]
        public void NodeDraggedWithShiftFollowsThePointerAgainOnceShiftIsLetGo()
        {
            editor.Run(async e =>
            {
                var view = e.TheCanvasView();
                Assert.True(await Until(() => view.Canvas.Nodes.Count() == 2), "patch not settled " + e.Output);
                await Task.Delay(VL.Core.Viewer.VC.DoubleClickTime);
                var plus = view.Canvas.Nodes.Single(n => n.Bounds.Position.X == 200).Identity;
                (float X, float Y) P() { var p = view.Canvas.Nodes.Single(n => n.Identity == plus).Bounds.Position; return (p.X, p.Y); }
                var y = P().Y;
                var start = new PointF(216, 160);
                Mouse(view, "MouseMove", new PointF(600, 600), MouseButtons.None, 0);
                Mouse(view, "MouseMove", start, MouseButtons.None, 0);
                Mouse(view, "MouseDown", start);
                for (var d = 10; d <= 60; d += 10)
                    ShiftMove(view, new PointF(start.X - 2 * d, start.Y + d));
                Assert.True(await Until(() => P() == (80, y), 5), "shifted node at " + P());
                Mouse(view, "MouseMove", new PointF(start.X - 130, start.Y + 70));
                Mouse(view, "MouseUp", new PointF(start.X - 130, start.Y + 70));
                Assert.True(await Until(() => P() == (70, y + 70), 5), "node at " + P() + ", was at Y " + y);
                ((MenuEntry)Entry(view.CanvasWindow.MenuFactory.GetEditMenu(view.Canvas).ToList(), "Undo")).Click();
                Assert.True(await Until(() => P() == (200, y)), "move not undone");
            });
        }

        /// <summary>A drag move with Shift held: the canvas reads Shift from the keyboard into the event it hands on.</summary>
        static void ShiftMove(CanvasView view, PointF world)
        {
            System.Threading.Thread.Sleep(20);
            var bf = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public;
            var p = view.ToViewSpace(new System.Drawing.PointF(world.X, world.Y));
            var camera = Get(view.GraphEditor, "Camera");
            var localToView = camera.GetType().GetMethod("LocalToView", bf);
            var args = VL.Core.Viewer.Extensions.ToVMouseEventArgs(new MouseEventArgs(MouseButtons.Left, 1, (int)Math.Round(p.X), (int)Math.Round(p.Y), 0),
                view.GraphEditor, q => (System.Drawing.PointF)localToView.Invoke(camera, new object[] { q }));
            args.ShiftKey = true;
            typeof(CanvasView).GetMethod("HandleMouseMove", bf).Invoke(view, new object[] { view.GraphEditor, args });
        }

        /// <summary>
        /// Mono's save dialog (the one the document menu opens): types the path and presses its Save button once it shows.
        /// </summary>
        static void SaveDialogAnswers(string path)
        {
            var timer = new Timer { Interval = 200 };
            timer.Tick += (s, a) =>
            {
                var owner = Application.OpenForms.Cast<Form>().Where(f => f.Visible).SelectMany(f => f.GetType()
                    .GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Select(x => x.GetValue(f))).OfType<SaveFileDialog>().FirstOrDefault();
                if (owner == null)
                    return;
                timer.Dispose();
                ((ComboBox)Get(owner, "fileNameComboBox")).Text = path;
                ((Button)Get(owner, "openSaveButton")).PerformClick();
            };
            timer.Start();
        }

        /// <summary>
        /// A "+" added with the node browser (Single), then document menu → Save As… to another file: the file holds the node's
        /// reference with the node's own kind (OperationNode, as a document has it), the document reloaded from it keeps that
        /// kind, and the session compiles it at its new path (the Counter pad keeps its type), unchanged, listed as recent; the document menu's
        /// Reload after it rereads the file with its dependencies resolved (mscorlib).
        /// </summary>
        [Fact]
        public void SaveAsOfAnEditedDocumentWritesTheNodesKindAndKeepsItCompiled()
        {
            editor.Run(async e =>
            {
                var view = e.TheCanvasView();
                var provider = e.SessionManager.EditorControl.NavigationMenu.Provider;
                Assert.True(await Until(() => view.Canvas.Nodes.Count() == 2 && provider.ActiveCanvas?.Nodes.Count() == 2), "patch not settled " + e.Output);
                var copy = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(e.Document), "my_edit1.vl");
                await Task.Delay(VL.Core.Viewer.VC.DoubleClickTime);
                var spot = new PointF(500, 300);
                Click(view, spot);
                Click(view, spot);
                var browser = e.SessionManager.EditorControl.NodeBrowser;
                Assert.True(await Until(() => browser.Visible));
                browser.SendKeyPress('+');
                browser.SendKeyDown(Keys.Enter);
                Choose(browser, "Single", "Single [System]");
                Assert.True(await Until(() => view.Canvas.Nodes.Count() == 3), "no node: " + Diag(browser));
                var added = view.Canvas.Nodes.Last().Identity;

                Assert.True(await Until(() => provider.ActiveCanvas?.Nodes.Count() == 3), "menu behind the view " + e.Output);
                SaveDialogAnswers(copy);
                ((MenuEntry)Entry(provider.ActiveDocumentMenu.Entries, "Save As...")).Click();
                Assert.True(await Until(() => System.IO.File.Exists(copy) && view.Canvas.Document.FilePath == copy), "not saved as " + copy);

                var kinds = System.Xml.Linq.XDocument.Load(copy).Descendants("Choice").Where(c => (string)c.Attribute("Name") == "+")
                    .Select(c => (VL.Model.ElementKind)Enum.Parse(typeof(VL.Model.ElementKind), (string)c.Attribute("Kind"))).ToArray();
                Assert.Equal(new[] { VL.Model.ElementKind.OperationNode, VL.Model.ElementKind.OperationNode, VL.Model.ElementKind.OperationNode }, kinds);
                var node = view.Canvas.Document.GetSelfAndDescendents().OfType<VL.Model.Node>().Single(n => n.Identity == added);
                Assert.Equal(VL.Model.ElementKind.OperationNode, node.NodeReference.Choices.Single(c => c.Kind.HasFlag(VL.Model.ElementKind.OperationFlag)).Kind);

                // The session compiled the document at its new path: its pads keep their types.
                var counter = view.Canvas.Pads.Single(p => p.Name == "Counter");
                Assert.True(await Until(() => VL.Lang.Symbols.SymbolExtensions.GetDocSymbols(Current(e, view.Canvas.Document))?.FilePath == copy
                    && !VL.Lang.PublicAPI.ElementHelpers.GetTooltip(view.Canvas.Pads.Single(p => p.Name == "Counter"), VL.Lang.Symbols.SymbolRendering.ElementPart.Undecided).Contains("No type")),
                    "not compiled: " + VL.Lang.PublicAPI.ElementHelpers.GetTooltip(view.Canvas.Pads.Single(p => p.Name == "Counter"), VL.Lang.Symbols.SymbolRendering.ElementPart.Undecided) + e.Output);

                Assert.False(provider.ActiveDocument.IsChanged, "changed after Save As");
                Assert.Equal(copy, e.SessionManager.RecentDocuments.First().Path);

                // Saved back to its file, which then gets its first content again: Reload rereads it with its dependencies resolved.
                System.IO.File.Delete(e.Document);
                SaveDialogAnswers(e.Document);
                ((MenuEntry)Entry(provider.ActiveDocumentMenu.Entries, "Save As...")).Click();
                Assert.True(await Until(() => view.Canvas.Document.FilePath == e.Document && provider.ActiveDocument?.FilePath == e.Document), "not saved back");
                System.IO.File.Copy(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(typeof(EditorHost).Assembly.Location), DocumentFile), e.Document, true);
                ((MenuEntry)Entry(provider.ActiveDocumentMenu.Entries, "Reload")).Click();
                Assert.True(await Until(() => view.Canvas.Nodes.Count() == 2 && provider.ActiveCanvas?.Nodes.Count() == 2), "not reloaded");
                Assert.DoesNotContain(Current(e, view.Canvas.Document).Dependencies.OfType<VL.Model.PlatformDependency>(), d => string.IsNullOrEmpty(d.ResolvedAssemblyFile));
            });
        }

        /// <summary>
        /// Hovering a node's pin shows its tooltip (its name and type, then its value); hovering a pad shows its type and value
        /// in a window whose client area holds both lines (the window has a frame under Mono).
        /// </summary>
        [Fact]
        public void HoveredPinAndPadShowTheirTooltips()
        {
            editor.Run(async e =>
            {
                var view = e.TheCanvasView();
                var input2 = AllViews(view).OfType<PinView>().Where(p => p.Pin.Name == "Input 2").OrderBy(p => p.Bounds.X).First(); // of the Int32 "+" at 200,150
                Mouse(view, "MouseMove", new PointF(600, 600), MouseButtons.None, 0);
                Mouse(view, "MouseMove", CenterOf(input2.Bounds), MouseButtons.None, 0);
                Assert.True(await Until(() => view.Tooltip.Visible && view.Tooltip.Text?.StartsWith("Input 2: Int32") == true, 5), "pin tooltip: " + view.Tooltip.Text);

                var counter = AllViews(view).OfType<PadView>().First(p => p.Pad.Name == "Counter");
                Mouse(view, "MouseMove", new PointF(600, 600), MouseButtons.None, 0);
                Mouse(view, "MouseMove", CenterOf(counter.Body.GlobalBounds), MouseButtons.None, 0);
                Assert.True(await Until(() => view.Tooltip.Visible && view.Tooltip.Text?.StartsWith(": Int32") == true && view.Tooltip.Text.Contains("\n"), 5), "pad tooltip: " + view.Tooltip.Text);
                var label = (Label)Get(view.Tooltip, "Label");
                Assert.True(view.Tooltip.ClientSize.Height >= label.PreferredSize.Height, $"clipped: {view.Tooltip.ClientSize} for {label.PreferredSize}");
                Mouse(view, "MouseMove", new PointF(600, 600), MouseButtons.None, 0);
            });
        }
    }
}
