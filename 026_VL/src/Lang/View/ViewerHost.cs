#nullable enable
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Reactive.Disposables;
using System.Reactive.Threading.Tasks;
using System.Runtime.CompilerServices;
using System.Threading;
using Microsoft.Extensions.DependencyInjection;
using VL.AppServices;
using VL.Core;
using VL.Core.Diagnostics;
using VL.Core.Import;
using VL.HDE.PatchEditor;
using VL.Lang.Platforms;
using VL.Lang.Symbols;
using VL.Model;
using VL.Skia;
using VL.Core.CompilerServices;
using VL.Core.Utils;

namespace VL.Lang.View;

#nullable enable
// This class extends AppHostBase so that it can be used during load time of documents
// or during interaction with them.
// - The AppHostBase gets exposed to the document in order to e.g. access the current PatchGraph
// - Providing a correct CustomTypeRegistry allows Import to deserialize types with proper resolvers
// - The provided NodeFactoryCache is used for (reflection based or not) instantiations
// - Last not least we use the host to piggyback exceptions reported by VL nodes onto the live main app
sealed class ViewerHost : VL.AppServices.AppHostBase
{
    /// <summary>
    /// One instance per process is created from the first session passed in and reused for all
    /// later calls.
    /// </summary>
    static ViewerHost? s_instane;
    readonly VL.Model.VLSession session;

    VL.Lang.Symbols.ITargetCompilation? lastCompilation;

    /// <summary>
    /// Every call passes the session's latest compilation on, so the host's scope stays in step
    /// with it.
    /// </summary>
    public static ViewerHost GetViewerHost(VL.Model.VLSession session)
    {
        if (s_instane == null)
        {
            // Tied to the session's lifetime through DisposeBy, although Dispose itself does
            // nothing here.
            s_instane = new ViewerHost(session).DisposeBy(session);
        }

        // Ask for the latest target compilation (if any)
        s_instane.Update(session.LatestTargetCompilation);

        return s_instane;
    }

    private ViewerHost(VL.Model.VLSession session)
        : base(session.TypeRegistry, session.EditorRuntime?.Services)
    {
        this.session = session;
        RootContext = NodeContext.Create(this, default(UniqueId));

        // Not sure if this rather belongs to SkiaAppHost
        Services.RegisterService(session.GetThreadLocalRenderContextProvider());
    }

    public override string AppPath
    {
        get => session.AppPath;
    }

    /// <summary>
    /// No app instance backs this host.
    /// </summary>
    public override IVLObject? App
    {
        get => null;
    }

    public override NodeFactoryCache NodeFactoryCache
    {
        get => session.NodeFactoryCache;
    }

    public override SynchronizationContext? SynchronizationContext
    {
        get => session.SynchronizationContext;
    }

    internal override NodeContext RootContext { get; }

    public override string? GetDocumentPath(UniqueId documentId)
    {
        return session.GetDocumentPath(documentId);
    }

    public override string? GetPackagePath(string packageId)
    {
        return session.GetPackagePath(packageId);
    }

    protected override void OnException(System.Runtime.ExceptionServices.ExceptionDispatchInfo exceptionDispatchInfo)
    {
        // Forward the exception to the main session for proper reporting
        session.ReportException(exceptionDispatchInfo);
    }

    public void Update(VL.Lang.Symbols.ITargetCompilation? compilation)
    {
        // The scope is rebuilt only when the compilation instance changes, since rebuilding it is
        // costly per call.
        if (compilation != null && lastCompilation != compilation)
        {
            lastCompilation = compilation;
            using (MakeCurrent())
            {
                // Runs inside MakeCurrent so that the scope is set up with this host active and
                // tracing turned off.
                SetScope(compilation.GetExtensionAssemblies(), refreshNow: true);
            }
        }
    }

    /// <summary>
    /// Activates this host, turns off patch tracing and shields runtime command exceptions, all
    /// together; disposing the result undoes them all, and the optional scope is entered last.
    /// </summary>
    public IDisposable MakeCurrent(Scope? scope = null)
    {
        var disposable = new System.Reactive.Disposables.CompositeDisposable
        {
            base.MakeCurrent(),
            PatchTracer.StartNoTracing(),
            RuntimeCommandException.Shield()
        };

        if (scope != null)
            disposable.Add(scope.MakeCurrent());

        return disposable;
    }

    protected override void Dispose(bool disposing)
    {
        // The host is used and reused, so don't dispose it here
    }
}
