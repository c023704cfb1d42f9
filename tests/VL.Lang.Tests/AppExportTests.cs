using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using VL.Lang.Export;
using Xunit;

namespace VL.Lang.Tests
{
    /// <summary>
    /// The export job on AddAndCount.vl, through the exporter the editor's AppExporterForm drives (051's
    /// AppExporter: read the options, export = generate the C# solution and dotnet publish its entry project).
    /// </summary>
    [Collection(SessionHost.Collection)]
    public class AppExportTests
    {
        const string DocumentFile = "AddAndCount.vl";

        [Fact]
        public void ExportingTheDocumentBuildsAnAppThatRunsIt() => PumpContext.Run(async () =>
        {
            // As the editor (026 SessionManager) does before it uses MSBuild.
            VL.Applications.MSBuildLocatorFix.RegisterDefaults();
            using var host = SessionHost.Start();
            var path = host.CopyDocument(DocumentFile);
            await host.Session.LoadDocumentAsync(path);

            var exporter = new AppExporter(host.Session, path);
            var options = exporter.ReadExportOptions();
            options.OutputDirectory = Path.Combine(host.Folder, "Export");

            var exe = await exporter.ExportAsync(options);

            Assert.Empty(host.Session.Exceptions);
            Assert.Equal(Path.Combine(options.OutputDirectory, "AddAndCount", "AddAndCount.exe"), exe);
            Assert.True(File.Exists(exe));
            // The options were stored next to the document.
            Assert.True(File.Exists(exporter.PropsFile));
            // The generated solution names each project by the braced GUID its configuration lines use.
            var sln = File.ReadAllLines(Directory.GetFiles(Path.Combine(options.OutputDirectory, "src"), "*.sln").Single());
            Assert.All(sln.Where(l => l.StartsWith("Project(")), l => Assert.Matches(@", ""\{[0-9A-F-]{36}\}""$", l));

            // The app's host creates the patch's Application and updates it each frame in its window (under Xvfb here);
            // an exception in Create or Update would end the process.
            using var app = Process.Start(new ProcessStartInfo("mono", $"\"{exe}\"")
            {
                UseShellExecute = false,
                RedirectStandardError = true,
                RedirectStandardOutput = true,
            });
            var exited = await Task.Run(() => app.WaitForExit(5000));
            if (!exited)
                app.Kill();
            app.WaitForExit();
            var output = app.StandardError.ReadToEnd() + app.StandardOutput.ReadToEnd();
            Assert.False(exited, output);
            Assert.DoesNotContain("Exception", output);
        });

        [Fact]
        public void ADocumentWithErrorsIsNotExported() => PumpContext.Run(async () =>
        {
            VL.Applications.MSBuildLocatorFix.RegisterDefaults();
            using var host = SessionHost.Start();
            var path = host.CopyDocument(DocumentFile, text => text.Replace(
                @"<Choice Kind=""OperationNode"" Name=""+"" />
              <FullNameCategoryReference ID=""System.Int32"" />",
                @"<Choice Kind=""OperationNode"" Name=""NoSuchOperation"" />
              <FullNameCategoryReference ID=""System.Int32"" />"));
            await host.Session.LoadDocumentAsync(path);

            var exporter = new AppExporter(host.Session, path);
            var options = exporter.ReadExportOptions();
            options.OutputDirectory = Path.Combine(host.Folder, "Export");

            await Assert.ThrowsAsync<CompileException>(() => exporter.ExportAsync(options));
            Assert.False(Directory.Exists(options.OutputDirectory));
        });

        [Fact]
        public void OptionsAreStoredBesideTheDocumentAndFormerSettingsAreRead() => PumpContext.Run(async () =>
        {
            VL.Applications.MSBuildLocatorFix.RegisterDefaults();
            using var host = SessionHost.Start();
            var path = host.CopyDocument(DocumentFile);
            await host.Session.LoadDocumentAsync(path);
            var exporter = new AppExporter(host.Session, path);
            Assert.Equal(Path.Combine(host.Folder, "AddAndCount.props"), exporter.PropsFile);

            // Nothing stored: the session's export folder and the defaults.
            var options = exporter.ReadExportOptions();
            Assert.Equal(host.Session.ExportFolder, options.OutputDirectory);
            Assert.Equal(OutputType.WinExe, options.OutputType);
            Assert.Equal(AssetBehavior.RelativeToOutput, options.AssetBehavior);
            Assert.True(options.CleanBuildDirectory);

            // A folder beside the document is stored relative to the props file, and read back in full.
            options.OutputDirectory = Path.Combine(host.Folder, "Out");
            options.OutputType = OutputType.Exe;
            exporter.WriteExportOptions(options);
            Assert.Contains("$(MsBuildThisFileDirectory)Out", File.ReadAllText(exporter.PropsFile));
            var read = exporter.ReadExportOptions();
            Assert.Equal(options.OutputDirectory, Path.GetFullPath(read.OutputDirectory));
            Assert.Equal(OutputType.Exe, read.OutputType);

            // The former settings: VLTargetOS when no RuntimeIdentifier is stored, and the former asset behaviour names.
            File.WriteAllText(exporter.PropsFile, @"<Project><PropertyGroup><VLTargetOS>Windows</VLTargetOS><VLAssetBehavior>PointToOriginal</VLAssetBehavior></PropertyGroup></Project>");
            var former = exporter.ReadExportOptions();
            Assert.Equal("win-x64", (string)former.RuntimeIdentifier);
            Assert.Equal(AssetBehavior.RelativeToDocument, former.AssetBehavior);
        });
    }
}
