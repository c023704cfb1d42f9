using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using VL.Lang.Menu;
using VL.Model;
using Xunit;
using static EditorJobs.Tests.EditorHost;

namespace EditorJobs.Tests
{
    /// <summary>
    /// The editing jobs of the patch editor, each through the editor's own classes in the started program.
    /// </summary>
    public partial class EditorJobsTests : IClassFixture<EditorHost>
    {
        readonly EditorHost editor;

        public EditorJobsTests(EditorHost editor) => this.editor = editor;

        static object Get(object o, string n)
        {
            if (o == null) return "null";
            var bf = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public;
            for (var t = o.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(n, bf); if (f != null) return f.GetValue(o);
                var p = t.GetProperty(n, bf); if (p != null) return p.GetValue(o);
            }
            return "?" + n;
        }
        /// <summary>Types the text, then clicks the choice with this label.</summary>
        static void Choose(Form browser, string text, string label)
        {
            var items = ((System.Collections.IEnumerable)Get(Get(browser, "ListBoxOfChoices"), "Items")).Cast<object>();
            Type(browser, text);
            items = ((System.Collections.IEnumerable)Get(Get(browser, "ListBoxOfChoices"), "Items")).Cast<object>();
            var item = items.FirstOrDefault(i => Get(i, "Label").ToString() == label);
            if (item == null) throw new Exception(label + " not in " + Diag(browser));
            // The button's own click (what a mouse click on it raises).
            item.GetType().GetMethods().Single(m => m.Name == "Click" && m.IsGenericMethodDefinition).MakeGenericMethod(typeof(object)).Invoke(item, new object[] { browser });
        }
        /// <summary>Types into the node browser's text box (the WinForms TextBox the keys go to).</summary>
        static void Type(Form browser, string text) => ((TextBox)Get(Get(browser, "TextEdit"), "TextBox")).Text = text;
        static string Diag(object browser)
        {
            var items = Get(Get(browser, "ListBoxOfChoices"), "Items") as System.Collections.IEnumerable;
            return "text=" + Get(Get(browser, "TextEdit"), "Text") + " items=" + (items == null ? "-" : string.Join("|", items.Cast<object>().Take(400).Select(i => Get(i, "Label") + "/" + ((ulong)(ElementKind)Get(Get(i, "Choice"), "Kind")).ToString("X"))))
                + " focus=" + Get(Get(browser, "m"), "focusedArea") + " made=" + string.Join("|", ((System.Collections.IEnumerable)Get(Get(browser, "SymbolReference"), "Choices")).Cast<object>().Select(c => Get(c, "Kind") + ":" + Get(c, "Name")));
        }

        static string[] Labels(Form browser, string list) =>
            ((System.Collections.IEnumerable)Get(Get(browser, list), "Items")).Cast<object>().Select(i => Get(i, "Label").ToString()).ToArray();

        static string[] MadeChoices(Form browser) =>
            ((System.Collections.IEnumerable)Get(Get(browser, "SymbolReference"), "Choices")).Cast<object>().Select(c => Get(c, "Name").ToString()).ToArray();

        /// <summary>
        /// Double-click on the empty canvas opens the node browser; typing "+" offers the "+" nodes, Enter takes the name (a node
        /// choice) and offers the categories that hold one ("Int32 [System]", ...); picking one creates the node (a type category
        /// adds no pad): the patch gains the "+" node and the runtime recompiles.
        /// </summary>
        [Fact]
        public void DoubleClickOnTheCanvasOpensTheNodeBrowserWhichCreatesTheChosenNode()
        {
            editor.Run(async e =>
            {
                var view = e.TheCanvasView();
                var pads = view.Canvas.Pads.Count();
                var nodes = view.Canvas.Nodes.Count();
                var swaps = 0;
                e.Session.TargetCompilationUpdated += (s, a) => { swaps++; return Task.CompletedTask; };

                var spot = new PointF(500, 300);
                Click(view, spot);
                Click(view, spot);
                var browser = e.SessionManager.EditorControl.NodeBrowser;
                Assert.NotNull(browser);
                Assert.True(await Until(() => browser.Visible));

                browser.SendKeyPress('+');
                Assert.Equal("+", Labels(browser, "ListBoxOfChoices").First());
                browser.SendKeyDown(Keys.Enter);
                Assert.Equal(new[] { "+" }, MadeChoices(browser));
                Assert.Contains("Int32 [System]", Labels(browser, "ListBoxOfChoices"));

                Choose(browser, "Int32", "Int32 [System]");
                Assert.True(await Until(() => view.Canvas.Nodes.Count() == nodes + 1), "no node: " + Diag(browser));
                Assert.False(browser.Visible);
                Assert.Equal(pads, view.Canvas.Pads.Count());
                var node = view.Canvas.Nodes.Last();
                Assert.Equal("+", node.NodeReference.Name.NamePart);
                Assert.True(await Until(() => swaps > 0), "no recompile: " + e.Output);

                // Leaves the patch (and the running runtime) as it was for the other jobs.
                var swapsBefore = swaps;
                ((MenuEntry)Entry(view.CanvasWindow.MenuFactory.GetEditMenu(view.Canvas).ToList(), "Undo")).Click();
                Assert.True(await Until(() => view.Canvas.Nodes.Count() == nodes), "not undone");
                Assert.True(await Until(() => swaps > swapsBefore), "undo not recompiled");
            });
        }
    

        static IMenuEntry Entry(System.Collections.Generic.IEnumerable<IMenuEntry> entries, string name) => entries.First(e => e.Name == name);

        /// <summary>
        /// A click on a node selects it; the Delete key (the shortcut of the canvas window's edit menu entry) deletes it, the edit
        /// menu's Undo brings it back, Redo deletes it again; the document menu's Save writes the file without it, and its Reload
        /// (Close is refused while the document's app runs) reopens the file: the node is gone, the rest is kept.
        /// </summary>
        [Fact]
        public void ClickedNodeIsDeletedFromTheEditMenuUndoneRedoneAndSaved()
        {
            editor.Run(async e =>
            {
                var view = e.TheCanvasView();
                var original = System.IO.File.ReadAllText(e.Document);
                // The Int32 "+" node (Bounds 200,150,25,19 in AddAndCount.vl).
                Click(view, new PointF(210, 158));
                Assert.True(await Until(() => view.SelectedNodes.Count() == 1), "no selection");

                // The key as the window's message loop hands it on (WM_KEYDOWN to ProcessCmdKey).
                var key = Message.Create(view.CanvasWindow.Handle, 0x100, (IntPtr)Keys.Delete, IntPtr.Zero);
                var processCmdKey = typeof(VL.HDE.PatchEditor.CanvasWindow).GetMethod("ProcessCmdKey", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
                Assert.True((bool)processCmdKey.Invoke(view.CanvasWindow, new object[] { key, Keys.Delete }), "Delete key not taken");
                Assert.True(await Until(() => view.Canvas.Nodes.Count() == 1), "not deleted");

                var edit = view.CanvasWindow.MenuFactory.GetEditMenu(view.Canvas).ToList();
                ((MenuEntry)Entry(edit, "Undo")).Click();
                Assert.True(await Until(() => view.Canvas.Nodes.Count() == 2), "not undone");
                // Redone once the undone patch is compiled, as a user's next step comes.
                Assert.True(await Until(() => e.Settled), "not settled " + e.Output);
                edit = view.CanvasWindow.MenuFactory.GetEditMenu(view.Canvas).ToList();
                ((MenuEntry)Entry(edit, "Redo")).Click();
                Assert.True(await Until(() => view.Canvas.Nodes.Count() == 1), "not redone " + e.Output);

                // The document menu acts on the solution the session last handed it (SolutionUpdated, raised after the view's update).
                var provider = e.SessionManager.EditorControl.NavigationMenu.Provider;
                async Task DocumentMenu(string entry)
                {
                    Assert.True(await Until(() => provider.ActiveCanvas?.Nodes.Count() == view.Canvas.Nodes.Count()), "menu behind the view " + e.Output);
                    ((MenuEntry)Entry(provider.ActiveDocumentMenu.Entries, entry)).Click();
                }
                await DocumentMenu("Save");
                Assert.True(await Until(() => !System.IO.File.ReadAllText(e.Document).Contains("LI5VZZiLHZk1kikZ9NFqTY")), "not saved");
                Assert.Contains("LxdNeqTg9k3VXkA7ApZVFF", System.IO.File.ReadAllText(e.Document));

                // Undone in memory, then reopened from the file: the node is gone again, the other node, the pads and the link kept.
                var (pads, links) = (view.Canvas.Pads.Count(), view.Canvas.ParentPatch.Links.Count());
                ((MenuEntry)Entry(view.CanvasWindow.MenuFactory.GetEditMenu(view.Canvas).ToList(), "Undo")).Click();
                Assert.True(await Until(() => view.Canvas.Nodes.Count() == 2), "not undone");
                await DocumentMenu("Reload");
                Assert.True(await Until(() => view.Canvas.Nodes.Count() == 1), "not reopened");
                Assert.Equal(300, view.Canvas.Nodes.Single().Bounds.Position.X);
                Assert.Equal((pads, links), (view.Canvas.Pads.Count(), view.Canvas.ParentPatch.Links.Count()));

                // Leaves the file and the patch as they were for the other jobs.
                System.IO.File.WriteAllText(e.Document, original);
                await DocumentMenu("Reload");
                Assert.True(await Until(() => view.Canvas.Nodes.Count() == 2), "not restored");
            });
        }

        /// <summary>
        /// Shift and a double click on a link insert a pad without value box into it (the handler the canvas makes for that
        /// gesture; the modifiers come from the X keyboard) and open its name for typing, empty; ending the edit untouched
        /// leaves the pad unnamed (no slot "NULL").
        /// </summary>
        [Fact]
        public void PadInsertedIntoALinkOpensItsEmptyNameForTyping()
        {
            editor.Run(async e =>
            {
                var view = e.TheCanvasView();
                // As a user's gesture comes: not amid a session update.
                Assert.True(await Until(() => Get(e.Session, "IsIdle") is true), "session busy " + e.Output);
                await Task.Delay(VL.Core.Viewer.VC.DoubleClickTime);
                var pads = view.Canvas.Pads.Count();
                // The link from the Single "+" (300,150) to the Sum pad (300,200).
                var link = view.ModelToViewMap.Values.OfType<VL.Lang.View.LinkView>().Single(l => (l.SinkView as VL.Lang.View.PadView)?.Pad.Name == "Sum");
                var at = new VL.Core.Viewer.VMouseEventArgs(VL.Lib.IO.MouseButtons.Left, 2, 0, 0, 305, 180, false, true, false, 0, false, "");
                var insert = typeof(VL.Lang.View.CanvasView).GetNestedType("InsertNodeIntoLinkHandler", System.Reflection.BindingFlags.NonPublic);
                ((VL.Core.Viewer.IMouseEventHandler)Activator.CreateInstance(insert, view, at, false, link, false, false)).MouseUp(at);
                Assert.True(await Until(() => view.Canvas.Pads.Count() == pads + 1), "no pad");
                var pad = view.ModelToViewMap.Values.OfType<VL.Lang.View.PadView>().Single(p => p.Pad.Name == null);
                Assert.True(pad.Label.IsBusy, "name not in edit");
                Assert.Equal("", Get(Get(pad.Label, "FValueText"), "Caption"));

                Click(view, new PointF(600, 400));
                Assert.True(await Until(() => !pad.Label.IsBusy), "edit not ended");
                Assert.DoesNotContain(view.Canvas.Pads, p => p.Name == "NULL");

                ((MenuEntry)Entry(view.CanvasWindow.MenuFactory.GetEditMenu(view.Canvas).ToList(), "Undo")).Click();
                Assert.True(await Until(() => view.Canvas.Pads.Count() == pads), "not undone");
            });
        }
    

        /// <summary>
        /// A click selects the Single "+" node; the edit menu's Duplicate adds a copy of it, Copy then Paste adds another at the
        /// cursor, Cut removes it and Paste brings it back; Undo takes each step back.
        /// </summary>
        [Fact]
        public void SelectedNodeIsDuplicatedCopiedPastedAndCutFromTheEditMenu()
        {
            editor.Run(async e =>
            {
                var view = e.TheCanvasView();
                // AddAndCount's two nodes, once the previous job's reloads have reached the view and the document menu.
                var provider = e.SessionManager.EditorControl.NavigationMenu.Provider;
                Assert.True(await Until(() => view.Canvas.Nodes.Count() == 2 && provider.ActiveCanvas?.Nodes.Count() == 2), "patch not settled " + e.Output);
                var nodes = view.Canvas.Nodes.Count();
                void Do(string entry) => ((MenuEntry)Entry(view.CanvasWindow.MenuFactory.GetEditMenu(view.Canvas).ToList(), entry)).Click();
                async Task Step(string entry, int count)
                {
                    Do(entry);
                    Assert.True(await Until(() => view.Canvas.Nodes.Count() == count), entry + ": " + view.Canvas.Nodes.Count() + " nodes " + e.Output);
                    // The next step comes once this one is compiled, as a user's does.
                    Assert.True(await Until(() => e.Settled), entry + ": not settled " + e.Output);
                }
                // A click on the Single "+" node (Bounds 300,150,25,19 in AddAndCount.vl), not so soon after the last one that it
                // makes a double click; a paste selects what it adds.
                var single = view.Canvas.Nodes.Single(n => n.Bounds.Position.X == 300).Identity;
                var links = view.Canvas.ParentPatch.Links.Count();
                var selects = 0;
                async Task Select()
                {
                    selects++;
                    await Task.Delay(VL.Core.Viewer.VC.DoubleClickTime);
                    Click(view, new PointF(310, 158));
                    Assert.True(await Until(() => view.SelectedNodes.SingleOrDefault()?.Model.Identity == single), "no selection " + selects);
                }

                await Select();
                await Step("Duplicate", nodes + 1);
                await Step("Undo", nodes);
                await Select();
                await Step("Copy", nodes);
                Assert.Contains("System.Single", Clipboard.GetText());
                await Step("Paste", nodes + 1);
                await Step("Undo", nodes);
                await Select();
                await Step("Cut", nodes - 1);
                await Step("Paste", nodes);
                Assert.Equal("+", view.Canvas.Nodes.Last().NodeReference.Name.NamePart);
                await Step("Undo", nodes - 1);
                await Step("Undo", nodes);
                Assert.Contains(view.Canvas.Nodes, n => n.Identity == single);
                Assert.Equal(links, view.Canvas.ParentPatch.Links.Count());
            });
        }

        static System.Collections.Generic.IEnumerable<VL.Lang.View.View> AllViews(VL.Lang.View.View v) => v.Views.SelectMany(AllViews).Prepend(v);

        static PointF CenterOf(System.Drawing.RectangleF r) => new PointF(r.X + r.Width / 2, r.Y + r.Height / 2);

        /// <summary>
        /// A click on the Counter pad's circle starts a link (ConnectionMouseHandler), a click on the Int32 "+" node's free "Input 2"
        /// ends it on that pin: the patch gets the link from the pad to the pin and the runtime recompiles.
        /// </summary>
        [Fact]
        public void ClickOnAPadThenOnAPinLinksThemAndTheRuntimeRecompiles()
        {
            editor.Run(async e =>
            {
                var view = e.TheCanvasView();
                var swaps = 0;
                e.Session.TargetCompilationUpdated += (s, a) => { swaps++; return Task.CompletedTask; };
                var links = view.Canvas.ParentPatch.Links.Count();
                // The current views (views are replaced as the model changes).
                var all = view.ModelToViewMap.Values.ToList();
                var counter = all.OfType<VL.Lang.View.PadView>().FirstOrDefault(p => p.Pad.Name == "Counter"); // at 200,100
                var input2 = all.OfType<VL.Lang.View.PinView>().Where(p => p.Pin.Name == "Input 2").OrderBy(p => p.Bounds.X).FirstOrDefault(); // of the node at 200,150

                Assert.True(counter != null && input2 != null, $"views: {all.Count} pads {all.OfType<VL.Lang.View.PadView>().Count()} pins {all.OfType<VL.Lang.View.PinView>().Count()} nodes {view.Canvas.Nodes.Count()}");
                // A pad links from its circle (its label and value editor take the click otherwise).
                Click(view, CenterOf(counter.Body.GlobalBounds));
                Mouse(view, "MouseMove", CenterOf(input2.Bounds), MouseButtons.None, 0);
                Click(view, CenterOf(input2.Bounds));

                Assert.True(await Until(() => view.Canvas.ParentPatch.Links.Count() == links + 1), "no link: " + view.Canvas.ParentPatch.Links.Count());
                Assert.True(view.Canvas.ParentPatch.Links.Any(l => l.SourceId == counter.Pad.Identity && l.SinkId == input2.Pin.Identity), "links: " + string.Join("; ", view.Canvas.ParentPatch.Links));
                Assert.True(await Until(() => swaps > 0), "no recompile: " + e.Output);

                // Leaves the document as it was for the other jobs.
                ((MenuEntry)Entry(view.CanvasWindow.MenuFactory.GetEditMenu(view.Canvas).ToList(), "Undo")).Click();
                Assert.True(await Until(() => view.Canvas.ParentPatch.Links.Count() == links), "not undone");
            });
        }
    }
}
