using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.VisualStudio.Threading;
using VL.AppServices.Logging;
using VL.Core;
using VL.Core.Logging;
using VL.Lang.Platforms;
using VL.Lang.Symbols;
using VL.Lang.Tests;
using VL.Model;
using VL.UI.Forms;
using Xunit;

namespace HdePackages.Tests
{
    /// <summary>
    /// The editor's plug-ins come as HDE packages: a folder in a package repository whose document is a *.HDE.vl
    /// (002's build lays out VL.Audio.HDE: VL.Audio.HDE.vl + lib/). The package provider lists it as HDE package, the
    /// session adds it to the solution as 026 SessionManager does, the package compiler compiles it, and the editor
    /// runtime takes its compiled assembly as an editor extension.
    /// </summary>
    [Collection(SessionHost.Collection)]
    public class HdePackagesTests
    {
        static string PackageRepository => typeof(HdePackagesTests).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>()
            .Single(a => a.Key == "PackageRepository").Value;

        /// <summary>
        /// A package repository with only the audio package (the build lays the other plug-ins' packages out beside it); one
        /// per process: the plug-in assembly is loaded once, from there.
        /// </summary>
        internal static readonly Lazy<string> AudioPackageRepository = new(() =>
        {
            var source = Path.Combine(PackageRepository, "VL.Audio.HDE");
            var repository = Path.Combine(Path.GetTempPath(), "HdePackages.Tests", Guid.NewGuid().ToString("N"), "packages");
            foreach (var file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
            {
                var target = Path.Combine(repository, "VL.Audio.HDE", file.Substring(source.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
            return repository;
        });

        [Fact]
        public void TheAudioPackageIsListedAsHdePackageAndLoadedOnTheEditorsPath() => PumpContext.Run(async () =>
        {
            var folder = Path.Combine(Path.GetTempPath(), "HdePackages.Tests", Guid.NewGuid().ToString("N"));
            var configuration = new SessionConfiguration
            {
                PackageRepositories = new[] { AudioPackageRepository.Value },
                UserPackagesFolder = Path.Combine(folder, "Packages"),
            };
            var loggerFactory = LoggerFactoryImpl.Create(LogSource.Default, NullLoggerFactory.Instance, recorder: null, attachToConsole: false);
            var logger = loggerFactory.CreateLogger("fenrolio");
            var taskContext = new JoinableTaskContext(Thread.CurrentThread, SynchronizationContext.Current);
            using var session = new TestSession(configuration, loggerFactory, logger, taskContext);

            var package = session.AvailableNugets.Single(p => p.Id == "VL.Audio.HDE");
            Assert.True(package.IsHDEPackage);

            // As SessionManager.InitializeAsync: the HDE packages join the solution (restored, compiled), then the editor
            // runtime starts.
            var packageIds = session.AvailableNugets.Where(p => p.IsHDEPackage).Select(p => p.Id).ToList();
            await session.UpdateAsync(session.CurrentSolution.WithPackageIds(packageIds), SolutionUpdateKind.DocumentsAndDependents & ~SolutionUpdateKind.AddToHistory, null, null, default);
            var solution = await session.RestoreAsync(null, null, default, null);
            await session.UpdateAsync(solution, SolutionUpdateKind.DocumentsAndDependents, null, null, default);

            Assert.Contains("VL.Audio.HDE", session.CurrentSolution.PackageIds);
            var compilation = session.LatestTargetCompilation;
            // The package is taken from its compiled assembly (VL.Audio.HDE.vl.dll), as an editor extension.
            Assert.Contains(compilation.Compilation.DocumentsAndPackages, s => s.FileNameWithExtension == "VL.Audio.HDE.vl");
            var extension = Assert.Single(compilation.GetExtensionAssemblies());
            Assert.Equal("VL.Audio.HDE.vl", extension.GetName().Name);
            // (The editor runtime running it, with the editor's services: EditorPluginTests.)
            Assert.Empty(session.Exceptions);
        });
    }
}
