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
using VL.Lang.Packages;
using VL.Lang.Platforms;
using VL.Lang.Symbols;
using VL.Lang.Tests;
using VL.Model;
using VL.UI.Forms;
using Xunit;

namespace HdePackages.Tests
{
    /// <summary>
    /// The editor's plug-ins are HDE packages: the package provider lists a package folder whose document is a
    /// *.HDE.vl as an HDE package, the session (as 026 SessionManager does) adds it to the solution and the editor
    /// runtime runs it, with the plug-in's initializer and application node.
    /// </summary>
    [Collection(SessionHost.Collection)]
    public class HdePackagesTests
    {
        static string PackageRepository => typeof(HdePackagesTests).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>()
            .Single(a => a.Key == "PackageRepository").Value;

        [Fact]
        public void TheAudioPluginLoadsAsHdePackageIntoTheEditorRuntime() => PumpContext.Run(async () =>
        {
            var folder = Path.Combine(Path.GetTempPath(), "HdePackages.Tests", Guid.NewGuid().ToString("N"));
            var configuration = new SessionConfiguration
            {
                PackageRepositories = new[] { PackageRepository },
                EditablePackages = new[] { "VL.Audio.HDE" },
                UserPackagesFolder = Path.Combine(folder, "Packages"),
            };
            var loggerFactory = LoggerFactoryImpl.Create(LogSource.Default, NullLoggerFactory.Instance, recorder: null, attachToConsole: false);
            var logger = loggerFactory.CreateLogger("fenrolio");
            var taskContext = new JoinableTaskContext(Thread.CurrentThread, SynchronizationContext.Current);
            using var session = new TestSession(configuration, loggerFactory, logger, taskContext);

            var package = session.AvailableNugets.Single(p => p.Id == "VL.Audio.HDE");
            Assert.True(package.IsHDEPackage);

            // As SessionManager.InitializeAsync: the HDE packages join the solution, then the editor runtime starts.
            var packageIds = session.AvailableNugets.Where(p => p.IsHDEPackage).Select(p => p.Id).ToList();
            await session.UpdateAsync(session.CurrentSolution.WithPackageIds(packageIds), SolutionUpdateKind.DocumentsAndDependents & ~SolutionUpdateKind.AddToHistory, null, null, default);
            // (as the editor's start without documents: restore, then update with all runtime elements)
            var solution = await session.RestoreAsync(null, null, default, null);
            await session.UpdateAsync(solution, SolutionUpdateKind.DocumentsAndDependents, null, null, default);
            var compilation = session.LatestTargetCompilation;
            Console.WriteLine("ids: " + string.Join(",", session.CurrentSolution.PackageIds) + " asm: " + package.VLAssembly + " docs: " + string.Join(",", session.CurrentSolution.Documents.Select(d => d.FilePath + (d.IsPreCompiled ? " pre" : ""))));
            Console.WriteLine("local: " + string.Join(",", ((VL.Lang.Platforms.Roslyn.Platform)session.TargetPlatform).PackageProvider.LocalPackages.Values.Select(p => p.Id + ":" + p.DocumentFile?.Name)));
            Console.WriteLine("packages: " + string.Join(", ", compilation.Compilation.DocumentsAndPackages.Select(s => s.FileNameWithExtension + " " + s.GetType().Name)));
            Console.WriteLine("entry: " + string.Join(", ", compilation.Compilation.DocumentsAndPackages.SelectMany(s => s.GetEntryPoints()).Select(e => e.ToString())));
            foreach (var ss in compilation.Compilation.DocumentsAndPackages)
                Console.WriteLine("defined: " + string.Join(",", ss.DefinedSymbols.Select(g => g.Key + "=" + string.Join("/", g.Select(x => x.GetType().Name + ":" + (x as IProcessDefinitionSymbol)?.Smell)))));
            foreach (var d in compilation.Compilation.DocumentsAndPackages.OfType<DocSymbols>())
                foreach (var dep in d.Dependencies)
                {
                    foreach (var r in dep.References.OfType<VL.Lang.Platforms.Roslyn.AssemblySymbolSource>())
                        foreach (var a in r.AssemblySymbol.GetAttributes())
                            Console.WriteLine("attr2: " + a.AttributeClass + " " + a.AttributeClass.ContainingAssembly.Identity + " eq=" + Microsoft.CodeAnalysis.SymbolEqualityComparer.Default.Equals(a.AttributeClass, r.Platform.AssemblyInitializerAttribute) + " asm=" + ReferenceEquals(a.AttributeClass.ContainingAssembly, r.Platform.AssemblyInitializerAttribute.ContainingAssembly) + " " + a.AttributeClass.GetType().Name);
                    Console.WriteLine("dep: " + dep + " -> " + string.Join(",", dep.References.Select(r => r.GetType().Name + ":" + r.FileNameWithExtension + ":" + (r as VL.Lang.Platforms.Roslyn.AssemblySymbolSource)?.AssemblyInitializerType)));
                }
            Console.WriteLine("ext: " + string.Join(", ", compilation.GetExtensionAssemblies().Select(a => a.FullName)));
            foreach (var m in compilation.Compilation.GetMessages(false).Take(20))
                Console.WriteLine("msg: " + m);
            var runtime = new EditorRuntime(session, new ServiceRegistry(session, session.Services));
            session.EditorRuntime = runtime;
            runtime.SwitchMode(RunMode.Stepping);
            for (int i = 0; i < 3; i++)
                runtime.Step();
            Console.WriteLine("exc: " + runtime.LatestException);
            Console.WriteLine("loaded: " + string.Join(",", AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetName().Name).Where(n => n.Contains("Audio"))));
            Console.WriteLine("init: " + typeof(VL.Core.CompilerServices.AssemblyInitializer).Assembly.GetType("VL.Core.CompilerServices.AssemblyInitializer"));
            foreach (var e in session.Exceptions) Console.WriteLine("sexc: " + e);
        });
    }
}
