using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using Microsoft.VisualStudio.Threading;
using VL.Core;
using VL.Lang.Packages;
using VL.Lang.Symbols;
using VL.Lib.Collections;
using VL.Lib.Reactive;
using VL.Model;
using System.Reactive.Linq;

namespace VL.Lang.PublicAPI
{
    public static class Session
    {
        private static VL.Lang.Platforms.RuntimeHost? GetCurrentRuntime()
        {
            return ServiceRegistry.Current.GetService<VL.Lang.Platforms.RuntimeHost>();
        }
        private static Spread<PackageDescription> vlPackages;

        public static Node? FilterHelpBrowserForNode;

        public static Spread<PackageDescription> InstalledVLPackages(bool clearCache)
        {
            if (clearCache)
                vlPackages = null!;

            // The spread is built once and kept until cleared by the caller or by the provider's
            // cache invalidation.
            return vlPackages ?? (vlPackages = (GetPackages().ToSpread()));
        }

        internal static IEnumerable<PackageDescription> GetPackages()
        {
            var provider = ServiceRegistry.CurrentOrGlobal.GetService<PackageProvider>();
            if (provider != null)
            {
                // Subscribes on every call; the handler unsubscribes itself, so a later call after
                // invalidation subscribes again.
                provider.CacheInvalidated += PackageProvider_CacheInvalidatedAsync;
                return provider.VLPackages.Select(p => p.Description);
            }
            return Spread<PackageDescription>.Empty;
        }

        private static Task PackageProvider_CacheInvalidatedAsync(object sender, EventArgs e)
        {
            (sender as PackageProvider)!.CacheInvalidated -= PackageProvider_CacheInvalidatedAsync;
            vlPackages = null!;
            return Task.CompletedTask;
        }

        /// <summary>
        /// All loaded documents. May not all compiled yet and may not compile without errors.
        /// </summary>
        public static System.Collections.Generic.IReadOnlyDictionary<string, Document> LoadedDocuments
        {
            get
            {
                return Solution.Current?.DocumentMap ?? ImmutableDictionary<string, Document>.Empty;
            }
        }

        /// <summary>
        /// Weak references let the derived dictionary and the compilation it came from be collected
        /// between reads.
        /// </summary>
        private static WeakReference<Dictionary<string, Document>?> loadedAndCompiledDocuments = new(null);

        private static readonly WeakReference<PreCompilation?> latestCompilation = new(null);

        /// <summary>
        /// The loaded documents that compiled successfully. Note: It may take many minutes until all documents are compiled!
        /// </summary>
        public static IReadOnlyDictionary<string, Document> LoadedAndCompiledDocuments
        {
            get
            {
                var compilation = VLSession.Instance?.LatestTargetCompilation;
                if (compilation is null)
                    return ImmutableDictionary<string, Document>.Empty;

                var currentCompilation = compilation.Compilation;
                var latestCompilation = Session.latestCompilation.GetTarget();
                var lacd = loadedAndCompiledDocuments.GetTarget();

                // Rebuilt when the cached dictionary was collected or the compilation changed,
                // compared by reference.
                if (lacd is null || !ReferenceEquals(currentCompilation, latestCompilation))
                {
                    var ldocs = LoadedDocuments;

                    lacd = new Dictionary<string, Document>();
                    foreach (var docSymbols in currentCompilation.DocumentSymbols)
                    {
                        var docPath = docSymbols.Document.FilePath;
                        // Only documents that are both loaded and present in the compilation are
                        // kept, keyed by file path.
                        var doc = ldocs.ValueOrDefault(docPath);
                        if (doc != null)
                        {
                            lacd.Add(docPath, doc);
                        }
                    }
                    // The compilation is stored together with the dictionary so the next read can
                    // tell whether it is still current.
                    Session.latestCompilation.SetTarget(currentCompilation);
                    loadedAndCompiledDocuments.SetTarget(lacd);
                }

                return lacd;
            }
        }



        public class SelectionNotification
        {
            public SelectionNotificationType Type;
            public Spread<object> Selection;
            public Canvas? Canvas;
        }

        public enum SelectionNotificationType
        {
            StartingUp,
            CanvasChanged,
            SelectionChanged
        }

        /// <summary>
        /// The UI part of the selection stream.
        /// </summary>
        public static readonly BehaviorSubject<SelectionNotification> Selection_ForUI
            = new BehaviorSubject<SelectionNotification>(
                new SelectionNotification { Type = SelectionNotificationType.StartingUp, Canvas = null, Selection = Spread<object>.Empty }
            );

        public static IObservable<Spread<ILiveElement>> GetSelectedElementsInActiveCanvas()
        {
            return Selection.Select(notification => notification.Selection.OfType<ILiveElement>().ToSpread());
        }

        /// <summary>
        /// The stream of selection notifications of this session.
        /// </summary>
        public static IObservable<SelectionNotification> Selection => Selection_ForUI;

        public static VL.Lib.Reactive.Channel<uint> ActiveCanvasStream = new VL.Lib.Reactive.Channel<uint>();

        public static VL.Lib.Reactive.Channel<object> HoveredElement = new Channel<object>();

        public static bool Selection_ForUI_Initialized;

        public static VL.Lib.Reactive.Channel<ILiveCanvas> ActiveLiveCanvasStream = new VL.Lib.Reactive.Channel<ILiveCanvas>();

        /// <summary>
        /// Provides a live data hub for the given serialized id.
        /// </summary>
        public static ILiveDataHub? GetLiveDataHubForSerializedID(string id)
        {
            // Searches the whole solution tree on each call and takes the first data hub with that
            // id.
            var dataHub = Solution.Current?.GetDescendents().OfType<DataHub>().FirstOrDefault(e => e.SerializedId == id);
            if (dataHub != null)
            { 
                var canvas = dataHub.ParentCanvas;
                return new LiveDataHub(dataHub, new BehaviorSubject<PatchHandle>(canvas.SelectHandle(null)), Symbols.SymbolRendering.ElementPart.IncomingPart, () => { });
            }
            return null;
        }

        public static void GetHowTosForNode(Node node, out List<string>? highPriority, out List<string>? lowPriority, out List<string>? containingNode)
            => GetHowTosForNode(node, node.GetScope(null), out highPriority, out lowPriority, out containingNode);

        private static void GetHowTosForNode(Node node, Symbols.Scope? scope, out List<string>? highPriority, out List<string>? lowPriority, out List<string>? containingNode)
        {
            // Throws if no session instance exists.
            var resolver = new HelpPatchResolver(VLSession.Instance!.PackageProvider, scope);
            (highPriority, lowPriority, containingNode) = VLSession.Instance.TaskFactory.Run(() => resolver.ResolveAsync(node));
        }

        public static string VersionString => VersionUtils.Current.ToString();

        /// <summary>
        /// Returns true if the host is a "Preview" build
        /// </summary>
        public static bool IsPreview => VLSession.Instance != null && VLSession.HostIsPreview;

        /// <summary>
        /// True if fenrolio was started standalone
        /// </summary>
        public static bool IsStandalone => VLSession.Instance?.IsStandalone ?? true;

        /// <summary>
        /// True if the host is a debug build
        /// </summary>
        public static bool IsDebug => VLSession.Instance != null && VLSession.IsDebug;

        /// <summary>
        /// AppData vL folder
        /// </summary>
        public static string? UserAppDataFolder => VLSession.Instance != null ? VLSession.UserAppDataFolder : null;

        /// <summary>
        /// Documents vL folder
        /// </summary>
        public static string? UserDocumentFolder => VLSession.Instance != null ? VLSession.UserDocumentFolder : null;

        /// <summary>
        /// Autobackup folder - for internal use
        /// </summary>
        public static string? AutoBackupFolder => VLSession.Instance != null ? VLSession.AutoBackupFolder : null;

        /// <summary>
        /// Sketches folder
        /// </summary>
        public static string? SketchesFolder => VLSession.Instance != null ? VLSession.SketchesFolder : null;

        /// <summary>
        /// User packages folder
        /// </summary>
        public static string? UserPackagesFolder => VLSession.Instance?.SessionConfiguration.UserPackagesFolder;

        /// <summary>
        /// User themes folder
        /// </summary>
        public static string? UserThemesFolder => VLSession.Instance != null ? VLSession.UserThemesFolder : null;

        /// <summary>
        /// The folder that fenrolio is using to search for themes when running in debug mode
        /// </summary>
        public static string? DebugThemesFolder => VLSession.Instance != null ? VLSession.DebugThemesFolder : null;

        /// <summary>
        /// Returns the list of recent sketches
        /// </summary>
        public static Spread<string> GetRecentSketches(int count = 20) => VLSession.Instance?.GetRecentSketches(count).ToSpread() ?? Spread<string>.Empty;

        /// <summary>
        /// If there's a new fenrolio version available it will return the url to the page. Otherwise returns null
        /// </summary>
        public static string? NewVersionUrl => VLSession.Instance?.NewVersionUrl;
    }
}
