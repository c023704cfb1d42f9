using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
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

        [Fact]
        public void DoubleClickOnTheCanvasAddsANodeChosenInTheNodeBrowserAndTheRuntimeRecompiles()
        {
            Run(async (sessionManager, session, document) =>
            {
                var view = TheCanvasView(sessionManager);
                var swaps = 0;
                session.TargetCompilationUpdated += (s, e) => { swaps++; return Task.CompletedTask; };

                // Double-click on empty canvas: the node browser opens.
                var spot = new PointF(500, 300);
                Click(view, spot);
                Click(view, spot);
                var browser = sessionManager.EditorControl.NodeBrowser;
                Assert.NotNull(browser);
                Assert.True(await Until(() => browser.Visible));

                // Type "+" and Enter.
                browser.SendKeyPress('+');
                var diag = Diag(browser);
                browser.SendKeyDown(Keys.Enter);
                await Task.Delay(500);
                diag += " AFTER " + Diag(browser) + " visible=" + browser.Visible;
                Choose(browser, "System");
                await Task.Delay(300);
                Choose(browser, "Int32");
                await Task.Delay(300);
                diag += " AFTER2 " + Diag(browser);
                diag += " AFTER3 " + Diag(browser);
                await Task.Delay(500);
                diag += " AFTER2 " + Diag(browser) + " visible=" + browser.Visible;

                Assert.True(await Until(() => view.Canvas.Nodes.Count() == 3), "no node added: " + diag + " pads=" + view.Canvas.Pads.Count() + " " + string.Join(",", view.Canvas.Nodes.Select(n => n.Name)));
                var node = view.Canvas.Nodes.Single(n => n.Bounds.Position.X > 400);
                Assert.Equal("+", node.Name.ToString());
                Assert.True(await Until(() => swaps > 0), "no recompile");
                Assert.NotNull(node.GetSymbol());
            });
        }
    }
}
