/*
 * Development host without a UI. The constructor builds the Roslyn platform from the package
 * provider, then a solution from both, and keeps the solution's compilation as LatestCompilation,
 * which stays fixed for the host's lifetime. No target compilation is exposed. Exceptions reported
 * to the host are rethrown, and disposing disposes the platform before the base host.
 */
using Stride.Core.Mathematics;
using System.Collections.Immutable;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reflection;
using System.Runtime.ExceptionServices;
using VL.Core;
using VL.Core.CompilerServices;
using VL.Lang.Packages;
using VL.Lang.Symbols;
using VL.Model;
using VL.Model.Serialization;
using static VL.Lang.Computed;

namespace VL.Lang
{
    /// <summary>
    /// A minimal attempt to provide a tools host under the NodeBrowser.
    /// It's basically the same as the DefaultHost from VL.UI except that we already create the compilation here.
    /// </summary>
    public sealed class ToolsHost : DevEnvHost
    {
        public ToolsHost(PackageProvider packageProvider)
            : base(entryAssembly: Assembly.GetEntryAssembly(), executionMode: null, idHashStack: null)
        {
            PackageProvider = packageProvider;
            // The platform must exist before Solution.Create, which takes it as an argument.
            Platform = new Platforms.Roslyn.Platform(this, PackageProvider);

            CurrentSolution = Model.Solution.Create(packageProvider, Platform);

            LatestCompilation = CurrentSolution.Compilation;
        }

        public override Model.Solution CurrentSolution { get; }

        public override PackageProvider PackageProvider { get; }

        public Platforms.Roslyn.Platform Platform { get; }

        public override PreCompilation LatestCompilation { get; }

        public override ITargetCompilation? LatestTargetCompilation => null;

        protected override void OnException(ExceptionDispatchInfo exceptionDispatchInfo)
        {
            // Rethrows with the original stack trace, so errors reach the caller instead of being
            // absorbed by the host.
            exceptionDispatchInfo.Throw();
        }

        protected override void Dispose(bool disposing)
        {
            // The platform is disposed before the base host.
            Platform.Dispose();
            base.Dispose(disposing);
        }
    }
}
