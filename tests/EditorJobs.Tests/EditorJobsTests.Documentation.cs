using System.IO;
using System.Linq;
using System.Windows.Forms;
using VL.HDE.Forms;
using VL.HDE.PatchEditor;
using VL.Lang.Menu;
using Xunit;
using static EditorJobs.Tests.EditorHost;

namespace EditorJobs.Tests
{
    public partial class EditorJobsTests
    {
        /// <summary>
        /// Quad menu → Windows → Documentation, the document chosen (no canvas): a Summary typed for it reaches the model when
        /// the (docked) window is closed, Save All writes it to the file and loading reads it back.
        /// </summary>
        [Fact]
        public void ADocumentSummaryTypedInTheDocumentationWindowIsSavedAndReadBack()
        {
            editor.Run(async e =>
            {
                var sm = e.SessionManager;
                var view = e.TheCanvasView();
                var quad = sm.EditorControl.NavigationMenu.Provider.QuadMenu;
                ((MenuEntry)Item(Item(quad, "Windows"), "Documentation")).Click();
                var documentation = sm.GetForm<DocumentationForm>();
                var panel = documentation.Controls.Find("MainPanel", true).Single();
                Assert.True(await Until(() => documentation.Visible && panel.Controls.Count == 1), "no documentation window");
                ((ComboBox)documentation.Controls.Find("CanvasPulldown", true).Single()).SelectedIndex = 0;
                Assert.True(await Until(() => panel.Controls.OfType<DocumentInfoControl>().Any()), "no document documentation");

                var box = panel.Controls.Find("Summary", true).Single().Controls.Find("TextBox", true).OfType<TextBox>().Single();
                box.Focus();
                box.Text = "Adds and counts.";
                // The window is docked (never deactivated): closing it writes the entries.
                documentation.Close();
                Assert.True(await Until(() => sm.GetForm<DocumentationForm>() == null && sm.EditorControl.SelectedCanvasView == view), "documentation not closed");
                Assert.Equal("Adds and counts.", e.Session.CurrentSolution.DocumentMap[e.Document].Summary);
                ((MenuEntry)Item(quad, "Save All")).Click();

                Assert.True(await Until(() => File.ReadAllText(e.Document).Contains("Adds and counts.")), "summary not saved");
                Assert.Equal("Adds and counts.", e.Session.CurrentSolution.DocumentMap[e.Document].Reload().Summary);
            });
        }
    }
}
