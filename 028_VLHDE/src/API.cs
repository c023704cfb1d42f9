using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Drawing;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using System.Windows.Forms;
using ImmutableObjectGraph;
using Microsoft.VisualStudio.Threading;
using Stride.Core.Mathematics;
using VL.HDE.PatchEditor;
using VL.Lang;
using VL.Lang.Packages;
using VL.Lang.PublicAPI;
using VL.Lang.Symbols;
using VL.Lang.View;
using VL.Lib.Collections;
using VL.Lib.Reactive;
using VL.Model;
using VL.UI.Core;
using VL.UI.Forms;
using RectangleF = Stride.Core.Mathematics.RectangleF;
using Message = VL.Lang.Message;

namespace VL.HDE
{
    /// <summary>
    /// Central API for accessing/tinkering with whats going on in an VL environment.
    /// </summary>
    public static class API
    {
        /// <summary>
        /// Cached package descriptions. Null means not yet built or invalidated, so the next call
        /// rebuilds the cache.
        /// </summary>
        static Spread<PackageDescription> vlPackages;

        /// <summary>
        /// The descriptions of the VL packages currently installed.
        /// Set clearCache to true to discard any cached version.
        /// </summary>
        /// <param name="clearCache"></param>
        /// <returns></returns>
        public static Spread<PackageDescription> InstalledVLPackages(bool clearCache)
        {
            if (clearCache)
            {
                vlPackages = null;
            }

            // Builds the spread at most once per cache lifetime. ToSpread materializes the lazy
            // sequence from getPackages, so later provider changes only show up after
            // invalidation.
            return vlPackages ?? (vlPackages = getPackages().ToSpread());
        }

        /// <summary>
        /// Unsubscribes itself, so each subscription fires at most once. The next getPackages call
        /// subscribes again.
        /// </summary>
        static Task PackageProvider_CacheInvalidatedAsync(object sender, EventArgs e)
        {
            var provider = (PackageProvider)sender;
            provider.CacheInvalidated -= PackageProvider_CacheInvalidatedAsync;
            vlPackages = null;
            return Task.CompletedTask;
        }

        internal static IEnumerable<PackageDescription> getPackages()
        {
            // A null session gives no provider and an empty result. A non-null session of another
            // type makes the cast throw.
            var provider = ((DevEnvHost)VLSession.Instance)?.PackageProvider;
            if (provider != null)
            {
                provider.CacheInvalidated += PackageProvider_CacheInvalidatedAsync;
                // This sequence is lazy. The provider's package list is read when the caller
                // enumerates it, not here.
                return provider.VLPackages.Select(p => p.Description);
            }
            return Spread<PackageDescription>.Empty;
        }

        /// <summary>
        /// Weak references let the map and the compilation be collected between calls. If either
        /// has been collected, the map is rebuilt on the next access.
        /// </summary>
        static WeakReference<Dictionary<string, Document>> loadedAndCompiledDocuments = new WeakReference<Dictionary<string, Document>>(null);
        static readonly WeakReference<PreCompilation> latestCompilation = new WeakReference<PreCompilation>(null);

        /// <summary>
        /// All loaded and compiled VL documents mapped to their absolute file paths
        /// The compilation might be currently delayed - in that case it could take some milliseconds to get the updated representation.
        /// </summary>
        public static IReadOnlyDictionary<string, Document> LoadedAndCompiledDocuments
        {
            get
            {
                var comp = ((DevEnvHost)VLSession.Instance)?.LatestTargetCompilation;
                if (comp == null)
                    return ImmutableDictionary<string, Document>.Empty;

                var preCompilation = comp.Compilation;
                var previousCompilation = latestCompilation.GetTarget();
                var map = loadedAndCompiledDocuments.GetTarget();

                // Rebuild when the cached map was collected or the compilation object changed. The
                // comparison is by reference, so an equal but new compilation still triggers a
                // rebuild.
                if ((map is null)
                    || !ReferenceEquals(preCompilation, previousCompilation))
                {
                    var docs = LoadedDocuments;
                    map = new Dictionary<string, Document>();
                    // Only documents that are both in the compilation and in LoadedDocuments are
                    // kept. A compiled path with no loaded document is skipped.
                    foreach (var doc in preCompilation.DocumentSymbols)
                    {
                        var path = doc.Document.FilePath;
                        // Make sure we have the same object instance as described in the LoadedDocuments
                        if (docs.ValueOrDefault(path) is { } d)
                            map.Add(path, d);
                    }

                    // The compilation is recorded only after the map is fully built, so the cache
                    // never pairs a new compilation with a stale map.
                    latestCompilation.SetTarget(preCompilation);
                    loadedAndCompiledDocuments.SetTarget(map);
                }

                return map;
            }
        }

        /// <summary>
        /// Gets the streams of all loaded VL documents mapped to their absolute file paths
        /// </summary>
        public static IReadOnlyDictionary<string, Document> LoadedDocuments => Solution.Current?.DocumentMap ?? ImmutableDictionary<string, Document>.Empty;

        /// <summary>
        /// Gives access to all the selected VL elements in all canvases of this app
        /// </summary>
        public static BehaviorSubject<SelectionNotification> Selection_ForUI => CanvasView.Selection_ForUI;

        /// <summary>
        /// Gives access to all the selected VL elements in all canvases of this app
        /// </summary>
        public static IObservable<SelectionNotification> Selection => Selection_ForUI;

        /// <summary>
        /// Gives the Id of the canvas currently visible to the user
        /// </summary>
        [Obsolete("Use ActiveLiveCanvasStream")]
        public static IChannel<uint> ActiveCanvasStream => CanvasView.ActiveCanvasStream;

        /// <summary>
        /// Holds the current element under the mouse cursor
        /// </summary>
        public static IChannel<object> HoveredElement => ViewHelpers.HoveredElement;

        /// <summary>
        /// Gives an observable with the elements which are selected in the active user canvas
        /// </summary>
        /// <returns></returns>
        public static IObservable<Spread<ILiveElement>> GetSelectedElementsInActiveCanvas()
        {
            // Elements that are not ILiveElement are dropped, so the spread can be shorter than
            // the raw selection.
            return Selection.Select(
                notification => notification.Selection.OfType<ILiveElement>().ToSpread()
            );
        }

        /// <summary>
        /// Gives an observable with the VL objects which are selected in the active user canvas
        /// <remarks>The collection can contain types other than VL.Lang.PublicAPI.ILiveElement</remarks>
        /// </summary>
        /// <returns></returns>
        public static IChannel<Spread<object>> CurrentSelection { get; } = Channel.Create(
            Selection_ForUI.Value?.Selection ?? Spread<object>.Empty);

        /// <summary>
        /// Binds CurrentSelection and the selection subject both ways. Channel writes go out as Set
        /// notifications, and a null write becomes an empty spread. Every notification, whatever
        /// its source, is written back into the channel.
        /// </summary>
        static API()
        {
            CurrentSelection.Subscribe(s => Selection_ForUI.OnNext(new SelectionNotification(SelectionNotificationType.Set, s ?? Spread<object>.Empty, null)));
            Selection.Subscribe(n => CurrentSelection.Value = n.Selection);
        }

        /// <summary>
        /// Gives the live canvas currently visible to the user
        /// </summary>
        public static IChannel<ILiveCanvas> ActiveLiveCanvasStream => CanvasView.ActiveLiveCanvasStream;

        /// <summary>
        /// Gives access to all the messages from all hosts
        /// </summary>
        public static IObservable<ImmutableHashSet<Message>> LatestMessagesFromAllRuntimes => RuntimeUtils.LatestMessagesFromAllRuntimes;

        /// <summary>
        /// Gives access to all the messages from the compiler
        /// </summary>
        public static IChannel<ImmutableHashSet<Message>> LatestMessagesFromCompiler => VLSession.Instance.LatestMessagesFromCompiler;

        /// <summary>
        /// Gives access to all the messages from all hosts and the compiler 
        /// </summary>
        public static IObservable<ImmutableHashSet<Message>> Messages => FMessages ?? (FMessages = messages());

        /// <summary>
        /// Built on first access and then shared, so every subscriber gets the same combined
        /// observable.
        /// </summary>
        static IObservable<ImmutableHashSet<Message>> FMessages = null;

        static IObservable<ImmutableHashSet<Message>> messages()
        {
            // CombineLatest emits only after both sources have produced a value. Each runtime
            // message is added to the compiler set, and duplicates collapse because the result is
            // a set.
            return LatestMessagesFromCompiler
                .CombineLatest(LatestMessagesFromAllRuntimes, (a, b) => a.AddRange(b));
        }

        /// <summary>
        /// The node of wich the help patch should be shown on invocation of GetHowTosForNode, null if the helpbrowser shouldn't be filtered
        /// </summary>
        public static Node FilterHelpBrowserForNode
        {
            get { return BubbleView.FilterHelpBrowserForNode; }
            set { BubbleView.FilterHelpBrowserForNode = value; }
        }

        /// <summary>
        /// Returns patches containing informations for the given node as a list of paths.
        /// </summary>
        /// <param name="node">The node of wich the help patch should be returned.</param>
        /// <param name="highPriority">HowTo patch for given node</param>
        /// <param name="lowPriority">Other patches that are wether searched nor filtered out for high priority help patches</param>
        /// <param name="containingNode">List of paths - where the helppatch for the defnition of the node is first and if beeing patched or canned there the each container definition follow like [impl,category,part,dialog,document]</param>
        public static void GetHowTosForNode(Node node, out List<string> highPriority, out List<string> lowPriority, out List<string> containingNode) => GetHowTosForNode(node, node.GetScope(), out highPriority, out lowPriority, out containingNode);

        /// <summary>
        /// The cast throws when the session is not a DevEnvHost.
        /// </summary>
        static void GetHowTosForNode(Node node, Scope scope, out List<string> highPriority, out List<string> lowPriority, out List<string> containingNode)
        {
            var helpResolver = new HelpPatchResolver(((DevEnvHost)VLSession.Instance).PackageProvider, scope);

            // Blocks the calling thread until resolution completes. The tuple items map in order
            // to high priority, low priority and containing node.
            var res = VLSession.Instance.TaskFactory.Run(async () => await helpResolver.ResolveAsync(node));
            highPriority = res.Item1;
            lowPriority = res.Item2;
            containingNode = res.Item3;
        }

        /// <summary>
        /// For a given node returns an action that allows to open the HelpPatch (if any) in the editor as a zoomsplit.
        /// </summary>
        /// <param name="node"></param>
        /// <returns>The action ready to be executed or null in case there is no help patch.</returns>
        public static async Task<System.Action> GetHelpPatchOpenerAsync(Node node)
        {
            // Without an editor or a help file the result is null, so callers must check before
            // invoking.
            var editor = SessionManager.Instance?.EditorControl;
            if (editor is null)
                return null;

            var file = await editor.GetHelpPatchOfNodeAsync(node);
            if (file is null)
                return null;

            // The returned action does not open anything by itself. Each invocation schedules the
            // opening on the session without awaiting it.
            return new System.Action(() => 
            { 
                editor.Session.RunAndForget(() => editor.ShowHelpPatchOfNodeAsync(node, file)); 
            });
        }

        /// <summary>
        /// Current VL version number as text.
        /// </summary>
        public static string VersionString
        {
            get { return VL.Core.VersionUtils.Current.ToString(); }
        }

        /// <summary>
        /// Indicates if the current host is running in preview.
        /// </summary>
        public static bool IsPreview
        {
            get { return VLSession.HostIsPreview; }
        }

        /// <summary>
        /// Indicates if this is a debug compilation of VL.Core.
        /// </summary>
        public static bool IsDebug
        {
            get { return VLSession.IsDebug; }
        }

        /// <summary>
        /// Gives the users data folder.
        /// </summary>
        public static string UserAppDataFolder
        {
            get { return VLSession.UserAppDataFolder; }
        }

        /// <summary>
        /// Gives the documents folder containg all the user defined files.
        /// </summary>
        public static string UserDocumentFolder
        {
            get { return VLSession.UserDocumentFolder; }
        }

        /// <summary>
        /// Gives the folder containing automatic backups of all edited VL documents per user and per application.
        /// On every ne save the file is being moved to that folder (if same volume) or copied. The file gets a random name.
        /// </summary>
        public static string AutoBackupFolder
        {
            get { return VLSession.AutoBackupFolder; }
        }

        /// <summary>
        /// Gives the documents folder containg all the sketch documents
        /// </summary>
        public static string SketchesFolder
        {
            get { return VLSession.SketchesFolder; }
        }

        /// <summary>
        /// Gives the folder where locally cloned VL packages are searched
        /// </summary>
        public static string UserPackagesFolder
        {
            // Returns an empty string rather than null when no session exists.
            get { return VLSession.Instance?.SessionConfiguration.UserPackagesFolder ?? string.Empty; }
        }

        /// <summary>
        /// Gives the folder where themes are stored which were set inside VL.
        /// </summary>
        public static string UserThemesFolder
        {
            get { return VLSession.UserThemesFolder; }
        }

        /// <summary>
        /// Gives the folder where debug themes inside VL are stored
        /// </summary>
        public static string DebugThemesFolder
        {
            get { return VLSession.DebugThemesFolder; }
        }

        /// <summary>
        /// If a new version is availabe gives the url to the web download page.
        /// </summary>
        public static string NewVersionUrl
        {
            get { return VLSession.Instance?.NewVersionUrl; }
        }

        /// <summary>
        /// Show a tooltip at a specific location within a form.
        /// Use <see cref="HideTooltip"/> to hide it.
        /// </summary>
        /// <param name="parentForm">The form to show the tooltip in.</param>
        /// <param name="tooltipLocationInScreenPix">The location to show the top-left corner of the tooltip at, in screen space.</param>
        /// <param name="element">An element to show a tooltip for using the default algorithm.</param>
        public static void ShowTooltip(Form parentForm, Vector2 tooltipLocationInScreenPix, object element)
        {
            // The cast truncates toward zero, so 12.7 becomes 12.
            var p = new System.Drawing.Point((int)tooltipLocationInScreenPix.X, (int)tooltipLocationInScreenPix.Y);
            var anchor = System.Drawing.ContentAlignment.TopLeft;

            Tooltip.PrepareTooltip(parentForm, p, anchor, false, 450);

            // Elements that are not live elements get an empty scope.
            var scope = (element as ILiveElement)?.Element?.GetScope() ?? Scope.Empty;
            var sub = ViewHelpers.ShowTooltip(element, scope, null, "");
            // Storing the subscription lets HideTooltip end it by setting it to null.
            Tooltip.Instance.Subscription = sub;
        }

        /// <summary>
        /// Show a tooltip at a specific location within a form.
        /// Use <see cref="HideTooltip"/> to hide it.
        /// </summary>
        /// <param name="parentForm">The form to show the tooltip in.</param>
        /// <param name="tooltipLocationInScreenPix">The location to show the top-left corner of the tooltip at, in screen space.</param>
        /// <param name="layer">The layer to draw in the tooltip.</param>
        /// <param name="hectoDIPSize">The size in DIPs (/100) of the area to draw.</param>
        public static void ShowTooltip(Form parentForm, Vector2 tooltipLocationInScreenPix, VL.Skia.ILayer layer, Vector2 hectoDIPSize)
        {
            var p = new System.Drawing.Point((int)tooltipLocationInScreenPix.X, (int)tooltipLocationInScreenPix.Y);
            var anchor = System.Drawing.ContentAlignment.TopLeft;

            Tooltip.PrepareTooltip(parentForm, p, anchor, false, 450);

            // hectoDIPSize is in hundreds of DIPs, so it is scaled to DIPs, converted to pixels,
            // then scaled by the TooltipScaling percentage. For example, a 200x100 pixel size at
            // scaling 150 becomes 300x150.
            var size = (hectoDIPSize * 100).DIPToPixel();
            size *= (float)VL.UI.Core.SettingsManager.Settings.TooltipScaling.Value / 100f;

            // The size is truncated to whole pixels.
            Tooltip.Instance.SetLayerAndSize(layer, new System.Drawing.Size((int)size.X, (int)size.Y));
        }

        /// <summary>
        /// Hides a tooltip shown by <see cref="ShowTooltip"/>.
        /// </summary>
        public static void HideTooltip()
        {
            // Hiding is best effort: any exception while clearing or hiding is swallowed.
            try
            {
                var toolTip = Tooltip.Instance;
                if (toolTip != null)
                {
                    // The subscription is ended before the tooltip is hidden.
                    toolTip.Subscription = null;
                    toolTip.Hide();
                }
            } 
            catch (Exception) { }
        }

        /// <summary>
        /// The main window bounds in screen DIPs - with their origin in the top-left
        /// </summary>
        public static RectangleF MainWindowBounds
        {
            get
            {
                // With no main form the result is a default, all-zero rectangle.
                var mainForm = SessionManager.Instance.MainForm;
                return mainForm == null ? default : mainForm.Bounds.DIP().ToStride();
            }
        } 
    }
}
