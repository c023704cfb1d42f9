using System.IO;
using System.Linq;
using VL.Model;
using Xunit;
using static EditorJobs.Tests.EditorHost;

namespace EditorJobs.Tests
{
    public partial class EditorJobsTests
    {
        /// <summary>
        /// The document menu's Save (the document button's menu) records the document as recent, as the session's own Save
        /// does: RecentDocuments.txt in the user folder (the folder the installer makes, README) lists it for the next start.
        /// </summary>
        [Fact]
        public void SavingADocumentRecordsItAsRecent()
        {
            editor.Run(async e =>
            {
                Directory.CreateDirectory(VLSession.UserAppDataFolder);
                var provider = e.SessionManager.EditorControl.NavigationMenu.Provider;
                Assert.True(await Until(() => provider.ActiveDocument?.FilePath == e.Document), "no active document");
                ((VL.Lang.Menu.MenuEntry)Entry(provider.ActiveDocumentMenu.Entries, "Save")).Click();

                Assert.Equal(e.Document, e.SessionManager.RecentDocuments.First().Path);
                var file = Path.Combine(VLSession.UserAppDataFolder, "RecentDocuments.txt");
                Assert.True(await Until(() => File.Exists(file) && File.ReadAllLines(file).First().StartsWith(e.Document + ";")), "not in " + file);
            });
        }
    }
}
