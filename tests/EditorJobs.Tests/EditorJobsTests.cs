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
    public class EditorJobsTests
    {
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
        /// <summary>Clicks the node browser's choice with this label, as the mouse does.</summary>
        static void Choose(Form browser, string label)
        {
            var items = ((System.Collections.IEnumerable)Get(Get(browser, "ListBoxOfChoices"), "Items")).Cast<object>();
            Type(browser, label);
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
        /// Double-click on the empty canvas opens the node browser; typing "+" offers the "+" nodes, Enter takes the name and offers
        /// the categories that hold one, and picking a category that is a type (System, then Int32) drills into it (a type choice is
        /// no IO box choice: it adds no pad). Not yet: the node itself ("+" chosen within Int32 adds the name again, nothing is created).
        /// </summary>
        [Fact]
        public void DoubleClickOnTheCanvasOpensTheNodeBrowserAndItsChoicesNarrowToTheNode()
        {
            Run(async (sessionManager, session, document) =>
            {
                var view = TheCanvasView(sessionManager);
                var pads = view.Canvas.Pads.Count();

                var spot = new PointF(500, 300);
                Click(view, spot);
                Click(view, spot);
                var browser = sessionManager.EditorControl.NodeBrowser;
                Assert.NotNull(browser);
                Assert.True(await Until(() => browser.Visible));

                browser.SendKeyPress('+');
                Assert.Equal("+", Labels(browser, "ListBoxOfChoices").First());
                browser.SendKeyDown(Keys.Enter);
                Assert.Equal(new[] { "+" }, MadeChoices(browser));
                Assert.Contains("System", Labels(browser, "ListBoxOfChoices"));

                Choose(browser, "System");
                Choose(browser, "Int32");
                Assert.Equal(new[] { "+", "System", "Int32" }, MadeChoices(browser));
                Assert.Contains("+", Labels(browser, "ListBoxOfChoices"));
                Assert.True(browser.Visible);
                Assert.Equal(pads, view.Canvas.Pads.Count());

                browser.SendKeyDown(Keys.Escape);
            });
        }
    

        static IMenuEntry Entry(System.Collections.Generic.IEnumerable<IMenuEntry> entries, string name) => entries.First(e => e.Name == name);

        /// <summary>
        /// A click on a node selects it; the canvas window's edit menu deletes it, Undo brings it back, Redo deletes it again; the
        /// document menu's Save writes the file without it.
        /// </summary>
        [Fact]
        public void ClickedNodeIsDeletedFromTheEditMenuUndoneRedoneAndSaved()
        {
            var document = Run(async (sessionManager, session, path) =>
            {
                var view = TheCanvasView(sessionManager);
                // The Int32 "+" node (Bounds 200,150,25,19 in AddAndCount.vl).
                Click(view, new PointF(210, 158));
                Assert.True(await Until(() => view.SelectedNodes.Count() == 1), "no selection");

                var edit = view.CanvasWindow.MenuFactory.GetEditMenu(view.Canvas).ToList();
                ((MenuEntry)Entry(edit, "Delete")).Click();
                Assert.True(await Until(() => view.Canvas.Nodes.Count() == 1), "not deleted");

                var canvas = view.Canvas;
                edit = view.CanvasWindow.MenuFactory.GetEditMenu(canvas).ToList();
                ((MenuEntry)Entry(edit, "Undo")).Click();
                Assert.True(await Until(() => view.Canvas.Nodes.Count() == 2), "not undone");
                edit = view.CanvasWindow.MenuFactory.GetEditMenu(view.Canvas).ToList();
                ((MenuEntry)Entry(edit, "Redo")).Click();
                Assert.True(await Until(() => view.Canvas.Nodes.Count() == 1), "not redone");

                var documentMenu = sessionManager.EditorControl.NavigationMenu.Provider.ActiveDocumentMenu;
                Assert.NotNull(documentMenu);
                ((MenuEntry)Entry(documentMenu.Entries, "Save")).Click();
                Assert.True(await Until(() => !System.IO.File.ReadAllText(path).Contains("LI5VZZiLHZk1kikZ9NFqTY")), "not saved");
            });
            Assert.Contains("LxdNeqTg9k3VXkA7ApZVFF", System.IO.File.ReadAllText(document));
        }
    }
}
