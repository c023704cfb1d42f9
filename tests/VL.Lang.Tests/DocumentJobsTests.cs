using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using VL.Core;
using VL.Lang.Symbols;
using VL.Model;
using Xunit;

namespace VL.Lang.Tests
{
    /// <summary>
    /// The document jobs on AddAndCount.vl (a process "Application" whose Update adds 2.5 + 4.5 into the pad Sum and
    /// adds 1 to the pad Counter each frame), through the session as the editor drives it.
    /// </summary>
    [Collection(SessionHost.Collection)]
    public class DocumentJobsTests
    {
        const string DocumentFile = "AddAndCount.vl";

        [Fact]
        public void LoadingTheDocumentReadsItsPatch() => PumpContext.Run(async () =>
        {
            using var host = SessionHost.Start();
            var path = host.CopyDocument(DocumentFile);

            var document = await host.Session.LoadDocumentAsync(path);

            Assert.Empty(host.Session.Exceptions);
            Assert.NotNull(document);
            Assert.Equal(path, document.FilePath);
            Assert.True(document.IsSaved);
            Assert.Contains(host.Session.RootDocuments, d => d.FilePath == path);

            // Restore resolved the platform dependency the + nodes come from.
            var dependency = Assert.Single(document.Dependencies.OfType<PlatformDependency>());
            Assert.Equal("mscorlib", dependency.Location);
            Assert.False(string.IsNullOrEmpty(dependency.ResolvedAssemblyFile));

            var application = Assert.Single(document.Patch.Children.OfType<Node>());
            var master = application.Children.OfType<Patch>().First();
            Assert.Equal(new[] { "Counter", "Sum" }, master.Slots.Select(s => s.Name.ToString()).ToArray());
            Assert.Equal(3, master.Links.Count());
            // A sub-patch's nodes are the master patch's nodes it names as participating elements.
            var update = master.SubPatches.Single(p => p.Name.ToString() == "Update");
            Assert.Equal(2, update.Nodes.Count());
        });

        [Fact]
        public void CompilingTheDocumentEmitsItsEntryPoint() => PumpContext.Run(async () =>
        {
            using var host = SessionHost.Start();
            var path = host.CopyDocument(DocumentFile);

            await host.Session.LoadDocumentAsync(path);

            Assert.Empty(host.Session.Exceptions);
            var errors = host.Session.LatestCompilation.GetMessages(false).Where(m => m.Severity >= MessageSeverity.Error);
            Assert.Empty(errors);

            var targetCompilation = host.Session.LatestTargetCompilation;
            Assert.NotNull(targetCompilation);
            var docSymbols = targetCompilation.Compilation.GetDocSymbols(path);
            var entryPoint = Assert.Single(docSymbols.GetEntryPoints());
            Assert.NotNull(targetCompilation.GetImplementingAssembly(entryPoint));
            Assert.NotNull(targetCompilation.GetClrType(entryPoint.StateType));
        });

        [Fact]
        public void RunningTheEntryPointAddsAndCountsEachFrame() => PumpContext.Run(async () =>
        {
            using var host = SessionHost.Start();
            var path = host.CopyDocument(DocumentFile);
            await host.Session.LoadDocumentAsync(path);

            host.Run(frames: 3);

            Assert.Null(host.Runtime.LatestException);
            Assert.Empty(host.Session.Exceptions);
            var instance = Assert.Single(host.Runtime.ImplicitEntryPointInstances);
            Assert.NotNull(instance.App);
            Assert.Equal(3, instance.App.ReadProperty("Counter"));
            Assert.Equal(7f, instance.App.ReadProperty("Sum"));
        });

        [Fact]
        public void SavingAndReloadingKeepsTheDocumentAndItsResult() => PumpContext.Run(async () =>
        {
            string savedPath;
            using (var host = SessionHost.Start())
            {
                var path = host.CopyDocument(DocumentFile);
                var document = await host.Session.LoadDocumentAsync(path);
                host.Run(frames: 2);

                savedPath = Path.Combine(host.Folder, "Saved.vl");
                var saved = host.Session.SaveAs(document, savedPath);

                Assert.Empty(host.Session.Exceptions);
                Assert.True(saved.IsSaved);
                Assert.True(File.Exists(savedPath));

                // Every element of the original is in the saved file under its id (the document's own id is
                // renewed when another copy of the file was opened before in this process).
                Assert.Equal(ElementIds(path), ElementIds(savedPath));

                // Reading the saved file back and writing it again gives the same text (but for the document's own
                // id: the file it was saved from, read in this process, holds the same id, so the reread copy gets a new one).
                var reloaded = Document.DeserializeFrom(savedPath);
                var rewritten = new StringWriter();
                reloaded.Green.SerializeTo(rewritten, savedPath, isLocal: true);
                Assert.Equal(WithoutDocumentId(XDocument.Load(savedPath)), WithoutDocumentId(XDocument.Parse(rewritten.ToString())));
            }

            // The saved document compiles and computes the same in a new session.
            using (var host = SessionHost.Start())
            {
                await host.Session.LoadDocumentAsync(savedPath);
                host.Run(frames: 3);

                Assert.Null(host.Runtime.LatestException);
                var instance = Assert.Single(host.Runtime.ImplicitEntryPointInstances);
                Assert.Equal(3, instance.App.ReadProperty("Counter"));
                Assert.Equal(7f, instance.App.ReadProperty("Sum"));
            }
        });

        [Fact]
        public void ALiveValueIsRenderedNoDeeperThanItsRecursionLimit()
        {
            var lists = new List<object> { new List<object> { new List<object> { 1 } } };

            Assert.Equal("[1] System.Object\n[1] System.Object\n[1] System.Object", lists.Render(recursionLimit: 2));
        }

        static string WithoutDocumentId(XDocument document)
        {
            document.Root.SetAttributeValue("Id", null);
            return document.ToString();
        }

        static string[] ElementIds(string path) =>
            XDocument.Load(path).Root.Descendants().Select(e => (string)e.Attribute("Id")).Where(id => id != null).OrderBy(id => id).ToArray();
    }
}
