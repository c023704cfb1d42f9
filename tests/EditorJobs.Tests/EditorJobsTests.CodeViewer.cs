using System.Linq;
using VL.HDE.Forms;
using VL.Lang.Menu;
using Xunit;
using static EditorJobs.Tests.EditorHost;

namespace EditorJobs.Tests
{
    public partial class EditorJobsTests
    {
        /// <summary>
        /// Quad menu → Windows → Code: the code viewer ("Decompiled IL Code") shows the C# the Roslyn backend generated for the
        /// active patch's definition (kept in the emitted assembly's embedded sources; no decompiler is needed).
        /// </summary>
        [Fact]
        public void TheCodeWindowShowsTheGeneratedCodeOfTheActivePatch()
        {
            editor.Run(async e =>
            {
                var sm = e.SessionManager;
                var view = e.TheCanvasView();
                var quad = sm.EditorControl.NavigationMenu.Provider.QuadMenu;
                ((MenuEntry)Item(Item(quad, "Windows"), "Code")).Click();
                var code = sm.GetForm<CodeViewerForm>();
                Assert.NotNull(code);
                var text = Get(code, "FTextEditor") as System.Windows.Forms.Control;
                Assert.True(await Until(() => code.Visible && text.Text.Contains("/* Application */") && text.Text.Contains("class AddAndCountApplication_P")), "code window shows: [" + text.Text + "] " + Get(code, "CanvasView") + " " + e.Session.LatestTargetCompilation);
                code.Close();
                Assert.True(await Until(() => sm.GetForm<CodeViewerForm>() == null && sm.EditorControl.SelectedCanvasView == view), "code window not closed");
            });
        }
    }
}
