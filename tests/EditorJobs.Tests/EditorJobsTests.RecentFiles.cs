using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using VL.Model;
using Xunit;
using static EditorJobs.Tests.EditorHost;

namespace EditorJobs.Tests
{
    public partial class EditorJobsTests
    {
        /// <summary>
        /// The canvas window tab's "Save AddAndCount.vl" saves through the session, which records the document as recent:
        /// RecentDocuments.txt in the user folder (the folder the installer makes, README) lists it for the next start.
        /// </summary>
        [Fact]
        public void SavingADocumentRecordsItAsRecent()
        {
            editor.Run(async e =>
            {
                Directory.CreateDirectory(VLSession.UserAppDataFolder);
                var window = e.TheCanvasView().CanvasWindow;
                var entries = (IEnumerable<ToolStripMenuItem>)window.GetType().GetMethod("GetTabContextMenuEntries", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(window, null);
                entries.Single(i => i.Text == "Save " + DocumentFile).PerformClick();

                Assert.Equal(e.Document, e.SessionManager.RecentDocuments.First().Path);
                var file = Path.Combine(VLSession.UserAppDataFolder, "RecentDocuments.txt");
                Assert.True(await Until(() => File.Exists(file) && File.ReadAllLines(file).First().StartsWith(e.Document + ";")), "not in " + file);
            });
        }
    }
}
