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
using VL.Core.Reactive;
using VL.Lang.Platforms;
using VL.Lang.Symbols;
using VL.Lang.Tests;
using VL.Model;
using VL.UI.Forms;
using Xunit;
using _VL_IO_OSC_.IO.OSC;

namespace OSCHDE.Tests
{
    /// <summary>
    /// The editor loads the OSC, OSCQuery, MIDI and Redis plug-ins as HDE packages (their builds lay out
    /// VL.IO.*.HDE/{VL.IO.*.HDE.vl, lib/}): the session compiles the packages, the editor runtime runs them and the
    /// plug-ins' initializers register the module views on its factory.
    /// </summary>
    public class EditorPackagesTests
    {
        static string PackageRepository => typeof(EditorPackagesTests).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>()
            .Single(a => a.Key == "PackageRepository").Value;

        [Fact]
        public void TheEditorRunsThePluginPackagesAndTheirModuleViewsAreRegistered() => PumpContext.Run(async () =>
        {
            var folder = Path.Combine(Path.GetTempPath(), "OSCHDE.Tests", Guid.NewGuid().ToString("N"));
            var configuration = new SessionConfiguration
            {
                PackageRepositories = new[] { PackageRepository },
                UserPackagesFolder = Path.Combine(folder, "Packages"),
            };
            var loggerFactory = LoggerFactoryImpl.Create(LogSource.Default, NullLoggerFactory.Instance, recorder: null, attachToConsole: false);
            var taskContext = new JoinableTaskContext(Thread.CurrentThread, SynchronizationContext.Current);
            using var session = new TestSession(configuration, loggerFactory, loggerFactory.CreateLogger("fenrolio"), taskContext);

            // As SessionManager.InitializeAsync: the HDE packages join the solution (restored, compiled), then the editor
            // runtime starts.
            var packageIds = new[] { "VL.IO.OSC.HDE", "VL.IO.OSCQuery.HDE", "VL.IO.Midi.HDE", "VL.IO.Redis.HDE" };
            Assert.All(packageIds, id => Assert.True(session.AvailableNugets.Single(p => p.Id == id).IsHDEPackage));
            await session.UpdateAsync(session.CurrentSolution.WithPackageIds(packageIds), SolutionUpdateKind.DocumentsAndDependents & ~SolutionUpdateKind.AddToHistory, null, null, default);
            var solution = await session.RestoreAsync(null, null, default, null);
            await session.UpdateAsync(solution, SolutionUpdateKind.DocumentsAndDependents, null, null, default);

            var runtime = new EditorRuntime(session, new ServiceRegistry(session, session.Services));
            session.EditorRuntime = runtime;
            runtime.SwitchMode(RunMode.Stepping);
            runtime.Step();
            Assert.Null(runtime.LatestException);

            // One app host per package (its Application); each runs the initializers of all editor extensions.
            Assert.Equal(4, runtime.ImplicitEntryPointInstances.Count());
            foreach (var host in runtime.ImplicitEntryPointInstances)
            {
                using (host.MakeCurrent())
                {
                    var module = OSC_C.Create(NodeContext.Create(host), null);
                    Assert.IsType<_VL_IO_OSC_HDE_.IO.OSC.Modules.OSCModuleView2_C>(host.Factory.CreateServiceSafe<IModuleView>(module));
                    module.Dispose();
                }
                foreach (var moduleType in new[] { typeof(_VL_IO_OSCQuery_.IO.OSCQuery.OSCQueryServer_C), typeof(_VL_IO_Midi_.IO.Midi.MIDI_C),
                    typeof(_MIDIControllerModule_.IO.Midi.Modules.MidiControllerModule_C), typeof(VL.IO.Redis.RedisClient) })
                    Assert.NotNull(host.Factory.GetServiceFactory(moduleType, typeof(IModuleView)));
            }
            Assert.Empty(session.Exceptions);
        });
    }
}
