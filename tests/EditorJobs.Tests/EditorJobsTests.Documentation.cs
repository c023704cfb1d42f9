using System.IO;
using System.Linq;
using System.Threading.Tasks;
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
        /// Quad menu → Windows → Documentation shows the patch's definition (Application): a Summary typed for the document (chosen
        /// in the pulldown) reaches the model when the user shows the patch again (quad menu → Documents), which hides the docked
        /// window; one typed for the Application (shown again) when the quad menu's Save All is clicked with the window still showing.
        /// Save All writes both to the file and loading reads them back; the document stays saved when the compile of the written
        /// entries ends after the save and when closing the window writes them once more.
        /// </summary>
        [Fact]
        public void SummariesTypedInTheDocumentationWindowAreSavedAndReadBack()
        {
            editor.Run(async e =>
            {
                var sm = e.SessionManager;
                var view = e.TheCanvasView();
                var quad = sm.EditorControl.NavigationMenu.Provider.QuadMenu;
                VL.Model.Node Application(VL.Model.Document d) => d.AllTopLevelDefinitions.Single(n => n.Name == "Application");
                async Task<DocumentationForm> Open<TInfo>()
                {
                    ((MenuEntry)Item(Item(quad, "Windows"), "Documentation")).Click();
                    var documentation = sm.GetForm<DocumentationForm>();
                    Assert.True(await Until(() => documentation.Visible && documentation.Controls.Find("MainPanel", true).Single().Controls.OfType<TInfo>().Any()), "no " + typeof(TInfo).Name);
                    return documentation;
                }
                TextBox Summary(DocumentationForm documentation) =>
                    documentation.Controls.Find("Summary", true).Single().Controls.Find("TextBox", true).OfType<TextBox>().Single();

                var documentation = await Open<TaggedInfoControl>();
                ((ComboBox)documentation.Controls.Find("CanvasPulldown", true).Single()).SelectedIndex = 0;
                Summary(await Open<DocumentInfoControl>()).Text = "Adds and counts.";
                ((MenuEntry)Item(Item(quad, "Documents"), DocumentFile)).Click();
                Assert.True(await Until(() => !documentation.Visible && sm.EditorControl.SelectedCanvasView == view), "patch not shown again");
                Assert.Equal("Adds and counts.", e.Session.CurrentSolution.DocumentMap[e.Document].Summary);
                Summary(await Open<TaggedInfoControl>()).Text = "Counts up.";
                ((MenuEntry)Item(quad, "Save All")).Click();
                var compilation = e.Session.CurrentSolution.Compilation;

                Assert.True(await Until(() => File.ReadAllText(e.Document).Contains("Counts up.")), "summaries not saved");
                var reloaded = e.Session.CurrentSolution.DocumentMap[e.Document].Reload();
                Assert.Equal(("Adds and counts.", "Counts up."), (reloaded.Summary, Application(reloaded).Summary));
                Assert.True(await Until(() => e.Session.CurrentSolution.Compilation != compilation), "not compiled " + e.Output);
                Assert.False(e.Session.CurrentSolution.DocumentMap[e.Document].IsChanged, "marked changed by the compile after Save All");
                sm.GetForm<DocumentationForm>().Close();
                Assert.True(await Until(() => sm.EditorControl.SelectedCanvasView == view), "patch not shown again");
                Assert.False(e.Session.CurrentSolution.DocumentMap[e.Document].IsChanged, "marked changed by closing the window");
            });
        }
    }
}
