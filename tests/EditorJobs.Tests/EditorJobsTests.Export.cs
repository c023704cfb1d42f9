using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using VL.Lang.Menu;
using VL.UI.Forms;
using Xunit;
using static EditorJobs.Tests.EditorHost;

namespace EditorJobs.Tests
{
    public partial class EditorJobsTests
    {
        static IMenuEntry Find(IMenuEntry menu, string name) =>
            menu.Entries.FirstOrDefault(e => e.Name == name) ?? menu.Entries.Select(e => Find(e, name)).FirstOrDefault(e => e != null);

        /// <summary>
        /// The document's export folder (stored beside it) lies under a regular file, so it cannot be made. Quad
        /// menu → Export current definition (F10) → Export: the window shows "Export failed" with the reason, and the
        /// exporter's progress messages reported before the failure do not cover it.
        /// </summary>
        [Fact]
        public void TheExportWindowShowsWhyAnExportFailed()
        {
            editor.Run(async e =>
            {
                var sm = e.SessionManager;
                var view = e.TheCanvasView();
                var folder = Path.GetDirectoryName(e.Document);
                File.WriteAllText(Path.Combine(folder, "not-a-folder.txt"), "a file");
                File.WriteAllText(Path.ChangeExtension(e.Document, ".props"),
                    "<Project><PropertyGroup><VLExportPath>$(MsBuildThisFileDirectory)not-a-folder.txt/Exports</VLExportPath></PropertyGroup></Project>");

                ((MenuEntry)Find(sm.EditorControl.NavigationMenu.Provider.QuadMenu, "Export current definition")).Click();
                AppExporterForm form = null;
                Assert.True(await Until(() => (form = sm.GetForm<AppExporterForm>()) != null && form.Visible), "no export window");
                try
                {
                    var controls = form.Controls.OfType<TableLayoutPanel>().Single().Controls.Cast<Control>().ToList();
                    var export = controls.OfType<Button>().Single();
                    var status = controls.Last();
                    export.PerformClick();
                    Assert.True(await Until(() => export.Enabled && status.Text.StartsWith("Export failed"), 60), "status: " + status.Text);
                    // The progress messages posted before the failure have come through by now.
                    await Task.Delay(1000);
                    Assert.StartsWith("Export failed: ", status.Text);
                    Assert.Contains("not-a-folder.txt", status.Text);
                }
                finally
                {
                    form.Close();
                    File.Delete(Path.ChangeExtension(e.Document, ".props"));
                }
                Assert.True(await Until(() => sm.GetForm<AppExporterForm>() == null && sm.EditorControl.SelectedCanvasView == view), "export window not closed");
            });
        }
    }
}
