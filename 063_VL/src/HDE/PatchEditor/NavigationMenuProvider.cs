/*
 * Builds the editor's navigation menus and keeps them current. There is a global quad menu, plus a
 * row of top-level entries for the document of the selected canvas, with submenus for nodes,
 * categories, dependencies and packages. The whole set is rebuilt when the selected canvas
 * changes, when a solution update carries the AffectMenu flag, or when the package cache is
 * invalidated, and each rebuild ends by calling OnUpdate. Most submenus are filled by callbacks
 * that receive their entry and read document ids, node lists or package tuples from its Tag,
 * resolving them against the current Solution. Commands change the model by deriving a new
 * solution from a document or dependency and making it current.
 */
using Microsoft.Cci;
using NuGet;
using SemanticVersion = NuGet.Versioning.NuGetVersion;
using System;
using System.Linq;
using System.ComponentModel;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.IO;
using System.Windows.Forms;
using System.Text;
using System.Threading;
using System.Text.RegularExpressions;
using VL.Core;
using VL.Lang;
using VL.Lang.PublicAPI;
using VL.Lang.Symbols;
using VL.Lang.View;
using VL.Model;
using VL.Model.Serialization;
using VL.Core.Viewer;
using VL.Lang.Menu;
using VL.Core.CompilerServices;
using System.Reflection;
using VL.UI.Forms;
using VL.HDE.Forms;
using Keys = VL.Lib.IO.Keys;

namespace VL.HDE.PatchEditor
{
    /// <summary>
    /// The session's menu provider. It holds the active canvas, the solution the menus were built
    /// from and the list of top-level entries that hosts render. Dispose detaches it from the
    /// editor and session events it subscribes to in its constructor.
    /// </summary>
    internal class NavigationMenuProvider : IMenuProvider, IDisposable
    {
        /// <summary>
        /// The canvas the menus were last built for, and null when no canvas is selected. The
        /// Solution setter remaps it into each new solution, and RemoveIDItem sets it to null when
        /// it removes the node whose inner canvas this is.
        /// </summary>
        public VL.Model.Canvas ActiveCanvas { get; private set; }

        /// <summary>
        /// Null whenever ActiveCanvas is null. The document-specific top-level entries are built
        /// only when this is non-null.
        /// </summary>
        public VL.Model.Document ActiveDocument => this.ActiveCanvas?.Document;

        /// <summary>
        /// The editor version that the version a document was saved with is compared against.
        /// </summary>
        public SemanticVersion HDEVersion => VersionUtils.Current;

        /// <summary>
        /// Invoked after every rebuild and after the reload, save and save-as commands, so the host
        /// can redraw the menus.
        /// </summary>
        public Action OnUpdate { get; set; }

        /// <summary>
        /// Replaced with a new instance on every rebuild, so read it again after OnUpdate instead
        /// of keeping an earlier reference.
        /// </summary>
        public MenuEntry QuadMenu => FQuadMenu;

        /// <summary>
        /// The top-level entries in build order: the active document, the optional node and
        /// category dropdowns, Edit and Navigate. Empty when no document is active.
        /// </summary>
        public IEnumerable<IMenuEntry> MenuEntries => FMenuEntries;

        /// <summary>
        /// Cleared and refilled by SetupMenues. ActiveDocumentMenu relies on the active document's
        /// entry being added first.
        /// </summary>
        private List<IMenuEntry> FMenuEntries = new List<IMenuEntry>();

        /// <summary>
        /// The editor whose selected canvas drives the menus. It also supplies the standalone flag,
        /// the open patches, the canvas window for Edit entries and canvas navigation.
        /// </summary>
        private EditorControl FPatchEditor;

        /// <summary>
        /// Gives access to the session commands, the recent-documents list and ShowForm for tool
        /// windows.
        /// </summary>
        private SessionManager FSessionManager;

        /// <summary>
        /// Searched by WriteDocumentation for an open documentation window.
        /// </summary>
        private readonly WindowManager FWindowManager;

        private bool FPreventFromMenuUpdate = false;

        /// <summary>
        /// Root of the global menu, filled by AddQuadMenuEntries.
        /// </summary>
        private MenuEntry FQuadMenu;

        /// <summary>
        /// Taken from the session manager at construction. Its PackageProvider and SolutionUpdated
        /// events are subscribed there and unsubscribed in Dispose.
        /// </summary>
        public readonly VLSession Session;

        /// <summary>
        /// The context that was current when the constructor ran. AssemblyCacheInvalidated posts
        /// its rebuild to it.
        /// </summary>
        private SynchronizationContext FSyncContext;

        /// <summary>
        /// Backing field of Solution. Menu handlers resolve every id and node from Tags against it.
        /// </summary>
        private Solution FSolution;

        /// <summary>
        /// Setting this always triggers a rebuild, even when the value is the same solution.
        /// </summary>
        public VL.Model.Solution Solution
        {
            get { return FSolution; }
            set
            {
                // ActiveCanvas is remapped into the new solution before the rebuild, so the menus
                // are built from the canvas as it exists in the solution being shown.
                FSolution = value;
                if (ActiveCanvas != null)
                    ActiveCanvas = value.GetNewElement(ActiveCanvas);
                RebuildMenues();
            }
        }

        /// <summary>
        /// All three arguments are required. The Solution assignment comes last because its setter
        /// runs RebuildMenues, which reads the editor and session fields assigned above.
        /// </summary>
        public NavigationMenuProvider(SessionManager sessionManager, WindowManager windowManager, EditorControl editorControl)
        {
            if (sessionManager == null)
                throw new ArgumentNullException("sessionManager");

            if (windowManager == null)
                throw new ArgumentNullException("windowManager");

            if (editorControl == null)
                throw new ArgumentNullException("editorControl");

            Session = sessionManager.Session;
            // Null if the editor has no selected canvas yet. The first rebuild then produces only
            // the quad menu.
            ActiveCanvas = editorControl.SelectedCanvasView?.Canvas;
            FPatchEditor = editorControl;
            FSessionManager = sessionManager;
            FWindowManager = windowManager;
            // The menus follow the canvas the editor shows; the session's shortcuts look up the menu entries here.
            FPatchEditor.SelectedCanvasChanged += PatchEditor_SelectedCanvasChanged;
            sessionManager.Commands.NavigationMenuProvider = this;
            // Captured so that later cache invalidations rebuild on the thread that constructed
            // the provider.
            FSyncContext = SynchronizationContext.Current;
            // Both subscriptions are undone in Dispose. Without that, the package provider's event
            // would keep this instance alive.
            Session.PackageProvider.CacheInvalidated += AssemblyCacheInvalidated;
            Session.SolutionUpdated += Session_SolutionUpdated;
            // Triggers the first full menu build through the Solution setter.
            Solution = Session.CurrentSolution;
        }

        /// <summary>
        /// Only updates whose Kind carries AffectMenu cause work. The assignment goes through the
        /// editor control's Invoke, so the setter and the rebuild run on the control's thread, and
        /// Invoke blocks the caller until that is done. The returned task is already complete.
        /// </summary>
        private System.Threading.Tasks.Task Session_SolutionUpdated(object sender, SolutionUpdateEventArgs e)
        {
            // A bitwise test: any update whose Kind includes the AffectMenu flag passes, whatever
            // other flags it also carries.
            if ((e.Kind & SolutionUpdateKind.AffectMenu) > 0)
            {
                FPatchEditor.Invoke((Action)(() =>
                {
                    this.Solution = e.Solution;
                }));
            }
            return System.Threading.Tasks.Task.CompletedTask;
        }

        /// <summary>
        /// Rebuilds all menus on every canvas switch. A null view leaves ActiveCanvas null, so only
        /// the quad menu is built.
        /// </summary>
        private void PatchEditor_SelectedCanvasChanged(object sender, SelectedCanvasChangedEventArgs e)
        {
            ActiveCanvas = e.SelectedCanvasView?.Canvas;
            RebuildMenues();
        }

        /// <summary>
        /// The menu of the active document (the first top-level entry), null without a document.
        /// </summary>
        public MenuEntry ActiveDocumentMenu => ActiveDocument != null ? FMenuEntries.FirstOrDefault() as MenuEntry : null;

        public bool PerformShortCut(Keys keys) => FSessionManager.Commands.PerformShortCut(keys);

        /// <summary>
        /// Opening is synchronous. The task is returned already completed, after all files were
        /// tried and any error box was closed.
        /// </summary>
        public Task DoOpenDocumentsAsync(string[] fileNames)
        {
            DoOpenDocuments(fileNames);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Detaches the three handlers attached in the constructor.
        /// </summary>
        public void Dispose()
        {
            FPatchEditor.SelectedCanvasChanged -= PatchEditor_SelectedCanvasChanged;
            Session.PackageProvider.CacheInvalidated -= AssemblyCacheInvalidated;
            Session.SolutionUpdated -= Session_SolutionUpdated;
        }

        /// <summary>
        /// The rebuild is posted rather than run inline, so it happens later on the captured
        /// context while this handler returns a completed task at once.
        /// </summary>
        Task AssemblyCacheInvalidated(object sender, EventArgs args)
        {
            FSyncContext.Post(_ => 
                {
                    RebuildMenues();
                }, null);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Times a full rebuild and traces the elapsed milliseconds. OnUpdate runs after
        /// SetupMenues, so listeners see the new entries.
        /// </summary>
        internal void RebuildMenues()
        {
            var s = new System.Diagnostics.Stopwatch();
            s.Start();
            SetupMenues();
            OnUpdate?.Invoke();
            Trace.TraceInformation("Updating the menu took {0} ms", s.ElapsedMilliseconds);
        }

        /// <summary>
        /// Rebuilds the entries from the current ActiveCanvas and settings. Submenus are not built
        /// here: their entries carry a Tag and a fill callback that adds the children to the entry
        /// it is given.
        /// </summary>
        private void SetupMenues()
        {
            FMenuEntries.Clear();
            // The quad menu is recreated even without an active document, since its commands are
            // global.
            FQuadMenu = new MenuEntry("", null, () => true, AddQuadMenuEntries) { ContainsShortcutKeys = true };

            var document = ActiveDocument;
            if (document != null)
            {
                // The active document's entry is labelled with its full file path.
                var activeDocumentEntry = new MenuEntry(document.FilePath, null, () => true, AddActiveDocumentEntries) { ContainsShortcutKeys = true };
                // Flagged Error when the document has any missing dependency, and Info otherwise.
                activeDocumentEntry.MessageSeverity = (document.HasAnyMissingDependency()) ? MessageSeverity.Error : MessageSeverity.Info;
                // Adds the newer-or-older version hint without a tooltip.
                AddDocVersionHint(ref activeDocumentEntry, document);
                FMenuEntries.Add(activeDocumentEntry);

                // The settings are read on each rebuild, so a changed toggle takes effect at the
                // next rebuild.
                if (VL.UI.Core.SettingsManager.Settings.NavigationShowNodeDropDown.Value)
                {
                    var allNodes = document.AllTopLevelDefinitions.Where(df => !df.IsAForward);
                    // The Tag pairs the non-forward definitions with true, so each listed node
                    // shows its category in brackets.
                    var nodesEntry = new MenuEntry(document.FilePath, null, () => true, AddNodesByAlphabet) { Tag = new Tuple<IEnumerable<Node>, bool>(allNodes, true) };
                    FMenuEntries.Add(nodesEntry);
                }

                if (VL.UI.Core.SettingsManager.Settings.NavigationShowCategoryDropDown.Value)
                {
                    var allNodes = document.AllTopLevelDefinitions.Where(df => !df.IsAForward);
                    // Here the Tag is the plain node sequence that AddNodesByCategory expects, not
                    // a tuple.
                    var nodesCategoryEntry = new MenuEntry(document.FilePath, null, () => true, AddNodesByCategory) { Tag = allNodes };
                    FMenuEntries.Add(nodesCategoryEntry);
                }

                var activeCanvas = ActiveCanvas;
                if (activeCanvas != null)
                {
                    var editMenu = new MenuEntry("Edit") { ContainsShortcutKeys = true };
                    FMenuEntries.Add(editMenu);

                    // The Edit entries come from the menu factory of the active canvas window.
                    // This relies on ActiveCanvasWindow being set whenever a canvas is active.
                    foreach (var editEntry in FPatchEditor.ActiveCanvasWindow.MenuFactory.GetEditMenu(activeCanvas))
                        editMenu.AddEntry(editEntry);
                }

                var navigateMenu = new MenuEntry("Navigate") { ContainsShortcutKeys = true };
                FMenuEntries.Add(navigateMenu);

                // OpenParentCanvas reads ActiveCanvas.ParentCanvas when it runs, not when the menu
                // is built.
                navigateMenu.AddEntry(new MenuEntry("OneUp", Shortcuts.OneUp, OpenParentCanvas));
                navigateMenu.AddEntry(new MenuEntry("Previous Tab", Shortcuts.HistoryPrevious, this.NavigateToPrevious));
                navigateMenu.AddEntry(new MenuEntry("Next Tab", Shortcuts.HistoryNext, this.NavigateToNext));
            }
        }

        /// <summary>
        /// Compares the document's saved version with HDEVersion and sets the entry's RenderHints,
        /// plus a tooltip naming the editor version when showTooltip is true. The newer case
        /// returns early, so only one hint applies. A hint replaces any RenderHints set on the
        /// entry before.
        /// </summary>
        private void AddDocVersionHint(ref MenuEntry menuEntry, Document document, bool showTooltip = false)
        {
            var loadedVersion = document.Version;

            // A document saved with a newer version than this editor is flagged as newer,
            // and one saved with an older version as older. Equal versions get no hint.
            if (loadedVersion > HDEVersion)
            {
                menuEntry.RenderHints = new RenderHints() { VersionHint = VersionHint.DocNewerThanHDE };
                if (showTooltip)
                    menuEntry.Tooltip = Tooltips.DocNewerThanHDE(HDEVersion.ToString());

                return;
            }

            if (loadedVersion < HDEVersion)
            {
                menuEntry.RenderHints = new RenderHints() { VersionHint = VersionHint.DocOlderThanHDE };

                if (showTooltip)
                    menuEntry.Tooltip = Tooltips.DocOlderThanHDE(HDEVersion.ToString());
            }
        }

        /// <summary>
        /// What is typed in the documentation window goes into the model before saving: docked, the window is not
        /// deactivated when the user turns to this menu.
        /// </summary>
        void WriteDocumentation() => FWindowManager.Windows.OfType<VL.HDE.Forms.DocumentationForm>().FirstOrDefault()?.Save();

        /// <summary>
        /// Fills the global menu in a fixed order: document commands, the document and category
        /// browsers, run control, windows, settings, backups and About, with Quit last in
        /// standalone mode. The entries are created each time this callback runs, so session
        /// commands registered later appear the next time it fills the menu.
        /// </summary>
        private void AddQuadMenuEntries(MenuEntry menuEntry)
        {
            var newEntry = new MenuEntry(
                "New",
                Shortcuts.NewDocument,
                NewDocument);
            menuEntry.AddEntry(newEntry);

            var openEntry = new MenuEntry(
                "Open",
                Shortcuts.OpenDocument,
                OpenDocumentViaDialog);
            menuEntry.AddEntry(openEntry);

            menuEntry.AddEntry(new MenuEntry(
                "Save Roots",
                Shortcuts.SaveRoots,
                (e) => { WriteDocumentation(); Session.SaveRootDocuments(); }));

            menuEntry.AddEntry(new MenuEntry(
                "Save All",
                Shortcuts.SaveAll,
                (e) => { WriteDocumentation(); Session.SaveAllDocuments(); }));

            // Exporting is offered only in standalone mode.
            if (FPatchEditor.IsStandalone)
            {
                menuEntry.AddEntry(new MenuEntry(
                    "Export current definition",
                    Shortcuts.ApplicationExporterWindow,
                    ExportAssembly));
            }
            menuEntry.AddEntry(new MenuSeparator());

            // Its children are built by AddOpenDocuments.
            var docsEntry = new MenuEntry("Documents", null, () => true, AddOpenDocuments);
            menuEntry.AddEntry(docsEntry);

            // A deferred query over all session documents that excludes forward definitions. The
            // Categories entry's condition and AddNodesByCategory both evaluate it.
            var allNodes = Session.Documents.SelectMany(d => d.AllTopLevelDefinitions.Where(df => !df.IsAForward));
            var categoryEntry = new MenuEntry("Categories", null, () => allNodes.Any(), AddNodesByCategory) { Tag = allNodes };
            menuEntry.AddEntry(categoryEntry);

            if (FPatchEditor.IsStandalone)
            {
                // In standalone mode the executables are the session's root process definitions.
                var allExeNodes = FPatchEditor.IsStandalone ? Session.RootProcessDefinitions : Session.Documents.SelectMany(d => d.GetAllNonGenericDefinitions());
                var nodesEntry = new MenuEntry(FPatchEditor.IsStandalone ? "Executables" : "FENROLIO Nodes", null, () => allExeNodes.Any(), AddExecNodesByAlphabet) { Tag = allExeNodes, ContainsShortcutKeys = true };
                menuEntry.AddEntry(nodesEntry);
            }

            menuEntry.AddEntry(new MenuSeparator());

            menuEntry.AddEntry(new MenuEntry(
                "Run",
                Shortcuts.Start,
                MakeSureRunningNoRestart));
            menuEntry.AddEntry(new MenuEntry(
                "Step",
                Shortcuts.Step,
                Step));
            menuEntry.AddEntry(new MenuEntry(
                "Pause",
                Shortcuts.Pause,
                Pause));
            menuEntry.AddEntry(new MenuEntry(
                "Stop",
                Shortcuts.Stop,
                Stop));

            menuEntry.AddEntry(new MenuSeparator());

            // Marked as containing shortcut keys, because all of its children are bound to window
            // shortcuts.
            var windowsEntry = new MenuEntry("Windows") { ContainsShortcutKeys = true };
            windowsEntry.AddEntry(new MenuEntry(
                "Documentation",
                Shortcuts.DocumentationWindow,
                ShowDocumentation));
            windowsEntry.AddEntry(new MenuEntry(
                "Console",
                Shortcuts.ConsoleWindow,
                ShowHideWindow<ConsoleForm>));
            windowsEntry.AddEntry(new MenuEntry(
                "Code",
                Shortcuts.CodeWindow,
                ShowHideWindow<VL.HDE.Forms.CodeViewerForm>));
            windowsEntry.AddEntry(new MenuEntry(
                "Solution Explorer",
                Shortcuts.SolutionExplorer,
                ShowHideWindow<SolutionExplorer>));
            windowsEntry.AddEntry(new MenuEntry(
                "Solution Explorer .NET Dependencies",
                Shortcuts.SolutionExplorerImports,
                ShowHideWindowShift<SolutionExplorer>));
            // The visible commands editor extensions register (VL.HDE.Command): their shortcuts are looked up in this menu.
            foreach (var command in FSessionManager.Commands.Commands.Values.Where(c => c.IsVisible))
                windowsEntry.AddEntry(new MenuEntry(command.Path, command.Shortcut, _ => command.Execute(), () => command.IsEnabled));
            menuEntry.AddEntry(windowsEntry);

            // Keys.None: none of the settings commands has a shortcut.
            var settingsEntry = new MenuEntry("Settings", Keys.None);
            settingsEntry.AddEntry(new MenuEntry("Open in editor", Keys.None, (_) => VL.UI.Core.SettingsManager.OpenInEditor()));
            settingsEntry.AddEntry(new MenuEntry("Show in explorer", Keys.None, (_) => VL.UI.Core.SettingsManager.ShowInExplorer()));
            settingsEntry.AddEntry(new MenuEntry("Reset to defaults", Keys.None, (_) => VL.UI.Core.SettingsManager.ResetToDefaults()));
            menuEntry.AddEntry(settingsEntry);

            // Enabled only while the backup folder exists. Clicking hands the folder path to the
            // shell.
            menuEntry.AddEntry(new MenuEntry(
                "Show Backups",
                Keys.None,
                e => Process.Start(VLSession.AutoBackupFolder),
                () => Directory.Exists(VLSession.AutoBackupFolder)));

            var aboutEntry = new MenuEntry("About", Keys.None);
            // A single informational line with the running editor's version.
            aboutEntry.AddEntry(new MenuEntry("Version: " + HDEVersion.ToString()));
            menuEntry.AddEntry(aboutEntry);

            // Quit is offered only in standalone mode, after a separator.
            if (FPatchEditor.IsStandalone)
            {
                menuEntry.AddEntry(new MenuSeparator());
                menuEntry.AddEntry(new MenuEntry(
                    "Quit",
                    Shortcuts.Quit,
                    Quit));
            }
        }

        /// <summary>
        /// Lists root documents first, then a separator, then the remaining session documents, each
        /// group sorted by Name. Root entries get AllowRemove true and the others false, which
        /// later enables or disables their Remove and Save As context entries. A missing file takes
        /// precedence over missing dependencies when choosing the error tooltip.
        /// </summary>
        private void AddOpenDocuments(MenuEntry menuEntry)
        {
            foreach (var d in Session.RootDocuments.OrderBy(d => d.Name))
            {
                // Clicking opens the document through the identity in the Tag. The fill callback
                // builds its Nodes, Categories and Dependencies submenus.
                var docEntry = new MenuEntry(d.FileName, OpenDocument, () => true, AddDocumentEntries)
                {
                    Tag = new Tag(d.Identity, menuEntry, new HashSet<DocumentId>(), true)
                };

                AddDocVersionHint(ref docEntry, d);


                if (!d.Exists)
                {
                    docEntry.MessageSeverity = MessageSeverity.Error;
                    docEntry.Tooltip = "Document not found!";
                }
                else if (d.HasAnyMissingDependency())
                {
                    docEntry.MessageSeverity = MessageSeverity.Error;
                    docEntry.Tooltip = "Dependencies missing!";
                }
                // Checked is set to false rather than left unset. RemoveIDItem and the package
                // handlers act only on siblings whose Checked has a value and is true.
                docEntry.Checked = false;
                menuEntry.AddEntry(docEntry);
            }

            menuEntry.AddEntry(new MenuSeparator());

            // Non-root documents are those not contained in RootDocuments.
            foreach (var d in Session.Documents.Where(d => !Session.RootDocuments.Contains(d)).OrderBy(d => d.Name))
            {
                var docEntry = new MenuEntry(d.FileName, OpenDocument, () => true, AddDocumentEntries)
                {
                    Tag = new Tag(d.Identity, menuEntry, new HashSet<DocumentId>(), false)
                };

                AddDocVersionHint(ref docEntry, d);
                if (!d.Exists)
                {
                    docEntry.MessageSeverity = MessageSeverity.Error;
                    docEntry.Tooltip = "Document not found!";
                }
                else if (d.HasAnyMissingDependency())
                {
                    docEntry.MessageSeverity = MessageSeverity.Error;
                    docEntry.Tooltip = "Dependencies missing!";
                }
                docEntry.Checked = false;
                menuEntry.AddEntry(docEntry);
            }
        }

        /// <summary>
        /// Expects the Tag to be an IEnumerable&lt;Node&gt;. Process definitions are dropped and
        /// each node is mapped into the current Solution. Main-category nodes come first, then a
        /// separator only when both groups exist, then one submenu per other category ordered by
        /// FullName. Example: nodes in Main, Math and Collections give Main, separator,
        /// Collections, Math.
        /// </summary>
        private void AddNodesByCategory(MenuEntry menuEntry)
        {
            var allNodes = (menuEntry.Tag as IEnumerable<Node>)
                .Where(n => !n.IsProcessDefinition)
                .Select(n => Solution.GetNewElement(n));

            var mainCategoryNodes = allNodes.Where(p => p.Category == VL.Lang.Symbols.Category.Main).Where(df => !df.IsAForward);
            if (mainCategoryNodes.Any())
            {
                // False hides the bracketed category on each item, since the submenu already names
                // it.
                var nodesEntry = new MenuEntry(VL.Lang.Symbols.Category.Main.Name, null, () => true, AddNodesByAlphabet) { Tag = new Tuple<IEnumerable<Node>, bool>(mainCategoryNodes, false) };
                menuEntry.AddEntry(nodesEntry);
            }

            // Except removes the Main nodes, and the rest are grouped by their Category.
            var categories = allNodes.Except(mainCategoryNodes)
                                     .GroupBy(p => p.Category)
                                     .OrderBy(c => c.Key.FullName);

            if (categories.Any() && (mainCategoryNodes.Any()))
                menuEntry.AddEntry(new MenuSeparator());

            foreach (var nodesInCategory in categories)
            {
                // Each category's Tag holds only its own nodes, again without category labels.
                var nodesEntry = new MenuEntry(nodesInCategory.Key.FullName, null, () => nodesInCategory.Any(), AddNodesByAlphabet) { Tag = new Tuple<IEnumerable<Node>, bool>(nodesInCategory, false) };
                menuEntry.AddEntry(nodesEntry);
            }
        }

        /// <summary>
        /// Expects the Tag to be an IEnumerable&lt;Node&gt;, mapped into the current Solution and
        /// sorted by Name. In standalone mode each node gets run-control children, which carry
        /// shortcut keys only for nodes of the active document and Keys.None for all others.
        /// </summary>
        private void AddExecNodesByAlphabet(MenuEntry menuEntry)
        {
            var nodes = (menuEntry.Tag as IEnumerable<Node>)
                .Select(n => Solution.GetNewElement(n))
                .OrderBy(r => r.Name);

            foreach (var node in nodes)
            {
                var nodeEntry = AddNodeEntry(node, menuEntry);
                nodeEntry.ContainsShortcutKeys = true;

                if (FPatchEditor.IsStandalone)
                {
                    nodeEntry.AddEntry(new MenuEntry("Run", node.Document == ActiveDocument ? Shortcuts.Start : Keys.None, MakeSureRunningNoRestart));
                    nodeEntry.AddEntry(new MenuEntry("Step", node.Document == ActiveDocument ? Shortcuts.Step : Keys.None, Step));
                    nodeEntry.AddEntry(new MenuEntry("Stop", node.Document == ActiveDocument ? Shortcuts.Pause : Keys.None, Pause));
                    nodeEntry.AddEntry(new MenuEntry("Set Active", (Action<MenuEntry>)null));
                }
            }
        }

        /// <summary>
        /// Creates the document in the application's startup folder and opens its canvas. Any
        /// exception is caught and dropped, so a failure shows nothing to the user.
        /// </summary>
        private void NewDocument(MenuEntry entry)
        {
            try
            {
                var doc = AddNewDocument(Application.StartupPath);
                OpenCanvasOfDocument(doc, false);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Picks a document name unique among the session's documents and creates the document
        /// synchronously through the session's task factory. It adds the base packages, then either
        /// the standalone or the integration packages, marks the document saved, and restores and
        /// updates the solution. The returned document is the one in the updated solution, not the
        /// earlier instance.
        /// </summary>
        public VL.Model.Document AddNewDocument(string path)
        {
            var docName = new UniqueNameProvider("-", Session.Documents.Select(d => d.Name)).GetUniqueName("callmenames");
            var fileName = Path.Combine(path, $"{docName}.vl");

            // TaskFactory.Run blocks until the asynchronous creation completes and returns its
            // result.
            var document = Session.TaskFactory.Run(() => Session.NewDocumentAsync(fileName));

            document = AddBasicDependencies(document);
            if (FPatchEditor.IsStandalone)
            {
                document = AddStandaloneDependencies(document);
            }
            else { document = AddIntegrationDependencies(document); }

            // WithIsSaved(true) is applied after the dependency edits, so those edits still leave
            // the document marked saved.
            document = document.WithIsSaved(true);

            // The dependencies were added after NewDocumentAsync's restore: restore them (resolve the packages) with the update.
            var solution = Session.TaskFactory.Run(async () => await Session.UpdateAsync(await Session.RestoreAsync(document.Solution)));
            return solution.GetNewElement(document);
        }

        /// <summary>
        /// Adds each listed package at the version available to the session. IDs not found in
        /// AvailableNugets are skipped without notice. Each call returns a new document, so doc is
        /// reassigned to keep the earlier additions.
        /// </summary>
        private Document AddDependenciesFromPackageIDs(Document doc, IEnumerable<string> packageIDs)
        {
            foreach (var s in packageIDs)
            {
                // FirstOrDefault takes the first match by Id, so when one package is available in
                // several versions, the order of AvailableNugets decides which version is used.
                var p = Session.AvailableNugets.FirstOrDefault(n => n.Id == s);
                if (p != null)
                {
                    doc = doc.GetOrAddPackageDependency(s, p.Version).Document;
                }

            }

            return doc;
        }

        private Document AddBasicDependencies(Document doc)
        {
            // Both of these are added in every mode, before the mode-specific package.
            string[] packages = new[] { "VL.Core", "VL.CoreLib" };
            return AddDependenciesFromPackageIDs(doc, packages);
        }

        private Document AddIntegrationDependencies(Document doc)
        {
            string[] packages = new[] { "VL.CoreLib.FENROLIO" };
            return AddDependenciesFromPackageIDs(doc, packages);
        }

        private Document AddStandaloneDependencies(Document doc)
        {
            string[] packages = new[] { "VL.CoreLib.Standalone" };
            return AddDependenciesFromPackageIDs(doc, packages);
        }

        /// <summary>
        /// The Tag must be a Tag. Its identity can resolve to a DocumentDependency (from the Files
        /// list), and then the referenced document is opened; otherwise the element is treated as a
        /// Document.
        /// </summary>
        private void OpenDocument(MenuEntry menuEntry)
        {
            var element = Solution.GetDescendent((menuEntry.Tag as Tag).Identity);

            if (element is DocumentDependency docDep)
            {
                OpenCanvasOfDocument(docDep.ReferencedDocument, false);
                return;
            }

            var document = element as Document;
            OpenCanvasOfDocument(document, false);
        }

        /// <summary>
        /// The Tag holds the full path of a .vl file inside a package, as set in ShowNugetInfos.
        /// </summary>
        private void OpenVLFile(MenuEntry menuEntry)
        {
            var fileName = menuEntry.Tag as string;
            DoOpenDocuments(fileName.YieldReturn().ToArray());
        }

        /// <summary>
        /// Several files can be picked. Cancelling the dialog opens nothing.
        /// </summary>
        private void OpenDocumentViaDialog(MenuEntry menuEntry)
        {
            var openFileDialog = new OpenFileDialog()
            {
                Title = "Open Document",
                Filter = "VL Documents (*.vl)|*.vl|All Files (*.*)|*.*",
                Multiselect = true
            };

            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                DoOpenDocuments(openFileDialog.FileNames);
            }
        }

        /// <summary>
        /// Loads each file in turn and opens its canvas; a null result opens nothing and is not an
        /// error. An exception for one file does not stop the others: its name and message are
        /// collected and all are shown in one box after the loop. Example: two failing files give
        /// one box with two paragraphs.
        /// </summary>
        public void DoOpenDocuments(string[] fileNames)
        {
            var result = new StringBuilder();
            var error = false;
            foreach (var fileName in fileNames)
            {
                try
                {
                    var doc = Session.TaskFactory.Run(() => Session.LoadDocumentAsync(fileName));
                    if (doc != null)
                        OpenCanvasOfDocument(doc, false);
                }
                catch (Exception e)
                {
                    error = true;
                    result.Append($"{fileName} crashed after loading. \r\n\r\n        {e.Message}\r\n\r\n");
                }
            }

            if (error)
                MessageBox.Show(result.ToString());
        }

        /// <summary>
        /// True makes the editor show the document's own patch (Def); false lets the editor choose
        /// (Auto).
        /// </summary>
        internal void OpenCanvasOfDocument(Document document, bool forceShowDocumentPatch = false)
        {
            FPatchEditor.ShowDocument(document, forceShowDocumentPatch ? ShowSpecialPatch.Def : ShowSpecialPatch.Auto);
        }

        /// <summary>
        /// Used by Document Patch, which always forces the document patch of the active document.
        /// </summary>
        private void OpenCanvasOfActiveDocument(MenuEntry menuEntry)
        {
            OpenCanvasOfDocument(this.ActiveDocument, true);
        }

        /// <summary>
        /// The Tag must be the DocumentId placed by AddActiveDocumentEntries.
        /// </summary>
        private void ReloadDocument(MenuEntry menuEntry)
        {
            // Reload returns a new solution with the document reread from its file: its dependencies are unresolved
            // there, so the session restores it (as the automatic reload does) before it becomes current.
            Solution.GetDocument((DocumentId)menuEntry.Tag).Reload().Solution.RestoreAndMakeCurrent();
            OnUpdate?.Invoke();
        }

        /// <summary>
        /// The Tag must be a DocumentId. The saved solution becomes current with DontCompile. The
        /// recent-documents path is then read from Solution.
        /// </summary>
        private void SaveDocument(MenuEntry menuEntry)
        {
            Solution.GetDocument((DocumentId)menuEntry.Tag).Save().Solution.MakeCurrent(SolutionUpdateKind.DontCompile);
            // Listed as recent, as the session's own Save and Save As do.
            FSessionManager.AddToRecentDocuments(Solution.GetDocument((DocumentId)menuEntry.Tag).FilePath);
            OnUpdate?.Invoke();
        }

        /// <summary>
        /// The Tag must be a DocumentId. The dialog starts in the document's folder, with its file
        /// name filled in. Cancelling changes nothing and skips OnUpdate.
        /// </summary>
        private void SaveDocumentAs(MenuEntry menuEntry)
        {
            var doc = Solution.GetDocument((DocumentId)menuEntry.Tag);
            SaveFileDialog sfd = new SaveFileDialog()
            {
                Filter = "VL Documents (*.vl)|*.vl|All Files (*.*)|*.*",
                InitialDirectory = Path.GetDirectoryName(doc.FilePath),
                FileName = Path.GetFileName(doc.FilePath)
            };
            var oldDocPath = doc.FilePath;
            if (sfd.ShowDialog() == DialogResult.OK)
            {
                var solution = doc.SaveAs(sfd.FileName).Solution;
                // Outside standalone mode the document is loaded again from its old path, so the
                // original file stays in the solution beside the copy. If that load yields null,
                // the saved solution is used as it is.
                if (!FPatchEditor.IsStandalone)
                {
                    solution = Session.TaskFactory.Run(() => solution.LoadDocumentAsync(oldDocPath))?.Solution ?? solution;
                }

                // Unlike Save, the document is reread from its new path (ids, relative dependencies): the session restores
                // and compiles it, as the session's own Save As does, so the running patch keeps its symbols and values.
                solution.RestoreAndMakeCurrent();
                FSessionManager.AddToRecentDocuments(sfd.FileName);
                OnUpdate?.Invoke();
            }
        }

        /// <summary>
        /// Only switches the user runtime to Running; the entry argument is unused.
        /// </summary>
        private void MakeSureRunningNoRestart(MenuEntry entry)
        {
            Session.UserRuntime.SwitchMode(RunMode.Running);
        }

        /// <summary>
        /// Switches to Stepping and then requests one external step, whose task is not awaited.
        /// </summary>
        private void Step(MenuEntry entry)
        {
            var rt = Session.UserRuntime;
            rt.SwitchMode(RunMode.Stepping);
            rt.ExternalStepAsync();
        }

        /// <summary>
        /// Pause and Stop each only switch the runtime's mode.
        /// </summary>
        private void Pause(MenuEntry entry)
        {
            Session.UserRuntime.SwitchMode(RunMode.Paused);
        }

        private void Stop(MenuEntry entry)
        {
            Session.UserRuntime.SwitchMode(RunMode.Stopped);
        }

        private void ExportAssembly(MenuEntry entry)
        {
            // The CIL backend that compiled the selected definitions into ./export is gone: the
            // current editor exports the document of the selected canvas with its app exporter (its window model: the
            // document's file, so that a restored layout's export window names it again).
            var file = ActiveDocument?.FilePath;
            // With no active document, file is null and is passed as the window model and in the
            // match.
            FSessionManager.ShowForm<AppExporterForm>(file, c => Equals(c.WindowModel, file));
        }

        /// <summary>
        /// The Tag holds a file path. explorer.exe receives "/select, &lt;path&gt;" and opens the
        /// containing folder with the file selected. A null or empty Tag does nothing.
        /// </summary>
        private void ShowInExplorer(MenuEntry menuEntry)
        {
            if (!string.IsNullOrEmpty(menuEntry.Tag as string))
            {
                string argument = "/select, " + menuEntry.Tag;

                System.Diagnostics.Process.Start("explorer.exe", argument);
            }
        }

        /// <summary>
        /// "/open, &lt;path&gt;" opens the folder itself. It is used for the installed-packages
        /// folder.
        /// </summary>
        private void OpenInExplorer(MenuEntry menuEntry)
        {
            if (!string.IsNullOrEmpty(menuEntry.Tag as string))
            {
                string argument = "/open, " + menuEntry.Tag;

                System.Diagnostics.Process.Start("explorer.exe", argument);
            }
        }

        /// <summary>
        /// Starts the program associated with .txt files and passes it the path, so the .vl file
        /// opens as text. A null or empty Tag does nothing.
        /// </summary>
        private void OpenInEditor(MenuEntry menuEntry)
        {
            var filePath = menuEntry.Tag as string;
            if (!string.IsNullOrEmpty(filePath))
            {
                Process.Start(ViewHelper.FileExtentionInfo(ViewHelper.AssocStr.Executable, ".txt"), filePath);
            }
        }

        /// <summary>
        /// Quits only after the editor's QueryClose returns true. Environment.Exit(0) follows
        /// Application.Exit so the process ends even when something would keep it running.
        /// </summary>
        private void Quit(MenuEntry entry)
        {
            if (FPatchEditor.QueryClose())
            {
                Application.Exit();
                Environment.Exit(0);
            }
        }

        /// <summary>
        /// Reached only with an active document, since SetupMenues creates this entry only then,
        /// and every block here dereferences ActiveDocument. Builds dependencies, patch creation,
        /// file commands, the other open documents and the saved-version line.
        /// </summary>
        private void AddActiveDocumentEntries(MenuEntry menuEntry)
        {
            var dependenciesEntry = new MenuEntry("Dependencies", null, () => true, AddDependencyEntries) { ContainsShortcutKeys = true };
            // The Tag pairs the document with this very entry. AddDependencyEntries fills it, and
            // InstallNuget and RemoveNuget later scan its children.
            dependenciesEntry.Tag = new Tuple<DocumentId, MenuEntry>(ActiveDocument.Identity, dependenciesEntry);
            dependenciesEntry.MessageSeverity = (ActiveDocument.HasAnyMissingDependency()) ? MessageSeverity.Error : MessageSeverity.Info;
            menuEntry.AddEntry(dependenciesEntry);

            menuEntry.AddEntry(new MenuEntry(
                "Document Patch",
                Shortcuts.OpenDefinitions,
                OpenCanvasOfActiveDocument));
            menuEntry.AddEntry(new MenuSeparator());

            // Both patch entries carry a null category. Add Node at Cursor also places an instance
            // of the new patch at the mouse position.
            menuEntry.AddEntry(new MenuEntry(
                "Add Patch",
                Shortcuts.NewPatch,
                e => NewPatch(e))
            { Tag = new Tuple<DocumentId, Category>(ActiveDocument.Identity, null) });

            menuEntry.AddEntry(new MenuEntry(
                "Add Node at Cursor",
                Shortcuts.NewPatchAndApplication,
                e => NewPatch(e, true))
            { Tag = new Tuple<DocumentId, Category>(ActiveDocument.Identity, null) });

            menuEntry.AddEntry(new MenuEntry(
                "Close",
                Shortcuts.CloseDocument,
                CloseActiveDocument));
            menuEntry.AddEntry(new MenuEntry(
                "Reload",
                Shortcuts.ReloadDocument,
                ReloadDocument)
            { Tag = ActiveDocument.Identity });
            menuEntry.AddEntry(new MenuEntry(
                "Save",
                Shortcuts.SaveDocument,
                SaveDocument)
            { Tag = ActiveDocument.Identity });
            menuEntry.AddEntry(new MenuEntry(
                "Save As...",
                Shortcuts.SaveDocumentAs,
                SaveDocumentAs)
            { Tag = ActiveDocument.Identity });
            menuEntry.AddEntry(new MenuEntry(
                "Explore",
                Shortcuts.ShowInExplorer,
                ShowInExplorer)
            { Tag = ActiveDocument?.FilePath });
            menuEntry.AddEntry(new MenuEntry(
                "View as Text",
                Shortcuts.EditAsText,
                OpenInEditor)
            { Tag = ActiveDocument?.FilePath });

            // Documents of the open patches, minus the active one. Except also removes duplicates,
            // so a document with several open patches appears once.
            var openedDocs = FPatchEditor.OpenPatches.Select(c => c.Document).Except(ActiveDocument.YieldReturnIfNotNull());
            if (openedDocs.Any())
            {
                menuEntry.AddEntry(new MenuSeparator());

                foreach (var d in openedDocs.OrderBy(d => d.Name))
                {
                    var docEntry = new MenuEntry(d.FileName, OpenDocument, () => true, AddDocumentEntries)
                    {
                        Tag = new Tag(d.Identity, menuEntry, new HashSet<DocumentId>(), true)
                    };

                    AddDocVersionHint(ref docEntry, d);
                    // Unlike AddOpenDocuments, only the severity is set, with no tooltip: a
                    // missing file and missing dependencies both give Error.
                    docEntry.MessageSeverity = (!d.Exists || d.HasAnyMissingDependency()) ? MessageSeverity.Error : MessageSeverity.Info;
                    docEntry.Checked = false;
                    menuEntry.AddEntry(docEntry);
                }
            }

            menuEntry.AddEntry(new MenuSeparator());

            // When the document has no version, the label ends right after "version: ".
            var docVersionEntry = new MenuEntry("last saved with version: " + ActiveDocument.Version?.ToString());
            AddDocVersionHint(ref docVersionEntry, ActiveDocument, true);
            menuEntry.AddEntry(docVersionEntry);
        }

        /// <summary>
        /// The Tag must be a Tag whose identity is a DocumentId.
        /// </summary>
        private void AddDocumentEntries(MenuEntry menuEntry)
        {
            var tag = menuEntry.Tag as Tag;
            var doc = Solution.GetDocument((DocumentId)tag.Identity);

            AddDocumentMenuEntries(menuEntry, doc, tag.ParentMenuEntry, tag.DocumentIDs, tag.AllowRemove);
        }

        /// <summary>
        /// Builds a document's submenus and context entries; a null document gets only the context
        /// entries. allowRemove is the condition of both Remove and Save As, so non-root documents
        /// in the Documents list get both disabled. Shortcut keys go only to the active document's
        /// context entries.
        /// </summary>
        private void AddDocumentMenuEntries(MenuEntry menuEntry, Document document, MenuEntry parentMenu, HashSet<DocumentId> seenDocuments, bool allowRemove = true)
        {
            if (document != null)
            {
                var allNodes = document.AllTopLevelDefinitions.Where(df => !df.IsAForward);
                // The condition counts all top-level definitions, forwards included, while the
                // listed nodes exclude forwards.
                var nodesEntry = new MenuEntry("Nodes", null, () => document.AllTopLevelDefinitions.Any(), AddNodesByAlphabet)
                {
                    Tag = new Tuple<IEnumerable<Node>, bool>(allNodes, true)
                };
                menuEntry.AddEntry(nodesEntry);

                var categoryEntry = new MenuEntry("Categories", null, () => document.AllTopLevelDefinitions.Any(), AddNodesByCategory) { Tag = allNodes };
                menuEntry.AddEntry(categoryEntry);

                var depEntry = new MenuEntry("Dependencies", null, () => true, AddDependencyEntries);
                // As in the active document menu, the Tag pairs the document with this
                // Dependencies entry.
                depEntry.Tag = new Tuple<DocumentId, MenuEntry>(document.Identity, depEntry);
                depEntry.MessageSeverity = (document.HasAnyMissingDependency()) ? MessageSeverity.Error : MessageSeverity.Info;
                menuEntry.AddEntry(depEntry);

                if (FPatchEditor.IsStandalone)
                {
                    // Standalone mode lists the document's non-generic definitions as its
                    // executables.
                    var exeNodes = document.GetAllNonGenericDefinitions();
                    var execEntry = new MenuEntry(FPatchEditor.IsStandalone ? "Executables" : "FENROLIO Nodes", null, () => exeNodes.Any(), AddExecNodesByAlphabet) { Tag = exeNodes };
                    menuEntry.AddEntry(execEntry);
                }

                menuEntry.AddEntry(new MenuSeparator());

                var docVersionEntry = new MenuEntry("last saved with version: " + document.Version?.ToString());
                AddDocVersionHint(ref docVersionEntry, document, true);
                menuEntry.AddEntry(docVersionEntry);
            }

            // The Tag is the parent menu. RemoveIDItem removes every checked entry among that
            // menu's children, not only this one.
            menuEntry.AddContextEntry(new MenuEntry("Remove", Keys.None, RemoveIDItem, () => allowRemove) { Tag = parentMenu });

            // A null document leaves the tags of the following entries empty.
            menuEntry.AddContextEntry(new MenuEntry(
                "Save",
                document == ActiveDocument ? Shortcuts.SaveDocument : Keys.None, SaveDocument)
            { Tag = document?.Identity });
            menuEntry.AddContextEntry(new MenuEntry(
                "Save As...",
                document == ActiveDocument ? Shortcuts.SaveDocumentAs : Keys.None,
                SaveDocumentAs, () => allowRemove)
            { Tag = document?.Identity });
            menuEntry.AddContextEntry(new MenuSeparator());
            menuEntry.AddContextEntry(new MenuEntry(
                "Explore",
                document == ActiveDocument ? Shortcuts.ShowInExplorer : Keys.None,
                ShowInExplorer)
            { Tag = document?.FilePath });
            menuEntry.AddContextEntry(new MenuEntry(
                "View as Text",
                document == ActiveDocument ? Shortcuts.EditAsText : Keys.None,
                OpenInEditor)
            { Tag = document?.FilePath });
        }

        /// <summary>
        /// The Tag pairs the document id with the Dependencies entry itself. Package dependencies
        /// whose id is not in AvailableNugets are listed first as error entries with Install and
        /// Remove reference actions, followed by a separator when any exist. Then come the VL and
        /// .NET package lists, file dependencies, package management and the forward-dependency
        /// toggles.
        /// </summary>
        private void AddDependencyEntries(MenuEntry menuEntry)
        {
            var tag = menuEntry.Tag as Tuple<DocumentId, MenuEntry>;
            DocumentId docId = tag.Item1;
            MenuEntry depEntry = tag.Item2;

            var doc = Solution.GetDocument(docId);
            bool missing = false;
            foreach (var nugetDep in doc.Dependencies.OfType<NugetDependency>())
            {
                // Matched by id only: a package available in a different version does not count as
                // missing.
                if (!Session.AvailableNugets.Select(n => n.Id).Contains(nugetDep.PackageId))
                {
                    // Example: a missing package referenced at 1.0.0 is labelled "<id>  [1.0.0]";
                    // a dependency without a version shows "- no version -".
                    string vers = nugetDep.Version?.ToString() ?? "- no version -";
                    var missingVL = new MenuEntry(nugetDep.PackageId + "  [" + vers + "]")
                    { Tag = new NugetTag(doc.Identity, nugetDep.PackageId, nugetDep.Version) };
                    missingVL.MessageSeverity = MessageSeverity.Error;
                    missingVL.Checked = false;
                    missingVL.Tooltip = "Package missing! Rightclick for options.";
                    menuEntry.AddEntry(missingVL);
                    // Both context actions get the Dependencies entry as their Tag, so they act on
                    // every checked missing-package entry there, not only the one clicked.
                    var installEntry = new MenuEntry("Install", Keys.None, InstallNuget) { Tag = depEntry };
                    missingVL.AddContextEntry(installEntry);
                    var removeEntry = new MenuEntry("Remove reference", Keys.None, RemoveNuget) { Tag = depEntry };
                    missingVL.AddContextEntry(removeEntry);
                    missing = true;
                }
            }
            if (missing)
                menuEntry.AddEntry(new MenuSeparator());


            var vlEntry = new MenuEntry("VL Nugets", null, () => Session.AvailableNugets.Any(), AddVLNugetEntries) { Tag = docId };
            menuEntry.AddEntry(vlEntry);
            var netEntry = new MenuEntry(".NET Nugets", null, () => Session.AvailableNugets.Any(), AddNETNugetEntries) { Tag = docId };
            menuEntry.AddEntry(netEntry);

            var filesEntry = new MenuEntry("Files", null, () => true, AddFileDependencies) { Tag = docId, ContainsShortcutKeys = true };
            // Flagged Error when any file dependency of the document is missing.
            filesEntry.MessageSeverity = (doc.HasMissingDependency<IFileDependency>()) ? MessageSeverity.Error : MessageSeverity.Info;
            menuEntry.AddEntry(filesEntry);

            menuEntry.AddEntry(new MenuSeparator());

            var manageNuget = new MenuEntry("Manage Nugets", null, () => true, AddManageNugetEntries) { Tag = docId };
            menuEntry.AddEntry(manageNuget);

            // Deferred ids of all dependencies ordered by Name. They are evaluated when the
            // Forward Dependencies entry checks its condition or is filled.
            var allDependenciesIDs = doc.Dependencies.OfType<VL.Model.Dependency>().OrderBy(dr => dr.Name).Select(d => (ElementId)d.Identity);
            var forwardsEntry = new MenuEntry("Forward Dependencies", null, () => allDependenciesIDs.Any(), AddAllDependencies) { Tag = allDependenciesIDs };
            menuEntry.AddEntry(forwardsEntry);
        }

        /// <summary>
        /// Lists the session's relevant packages, each checked when the document references it. The
        /// label adds the referenced version in brackets only when it differs from the available
        /// one. Any child with errors also marks this submenu as Error.
        /// </summary>
        private void AddVLNugetEntries(MenuEntry menuEntry)
        {
            var document = Solution.GetDocument((DocumentId)menuEntry.Tag);
            // Only VL package references are compared here.
            var refd = document.Dependencies.OfType<NugetDependency>().Where(n => n.Package.IsVlPackage()).ToArray();

            foreach (var nuget in Session.RelevantNugets.OrderBy(n => n.Id))
            {
                string ver = "";
                bool isUsed = GetReferencedVersion(refd, nuget.Id, nuget.Version, out ver);

                var packEntry = new MenuEntry(nuget.Id + "  " + ver, null, AddRemoveNuget, () => true, ShowNugetInfos) { Tag = new Tuple<DocumentId, string, SemanticVersion>(document.Identity, nuget.Id, nuget.Version) };
                packEntry.Checked = isUsed;
                if (isUsed)
                {
                    AddTooltipAndErrorMarker(refd, nuget, packEntry); 
                }
                menuEntry.AddEntry(packEntry);
                if (packEntry.MessageSeverity == MessageSeverity.Error) menuEntry.MessageSeverity = MessageSeverity.Error;
            }
        }

        /// <summary>
        /// The .NET list is every available package except the relevant ones, compared against the
        /// document's non-VL references.
        /// </summary>
        private void AddNETNugetEntries(MenuEntry menuEntry)
        {
            var document = Solution.GetDocument((DocumentId)menuEntry.Tag);
            var refd = document.Dependencies.OfType<NugetDependency>().Where(n => !n.Package.IsVlPackage()).ToArray();

            foreach (var nuget in Session.AvailableNugets.Except(Session.RelevantNugets).OrderBy(n => n.Id))
            {
                string ver = "";
                bool isUsed = GetReferencedVersion(refd, nuget.Id, nuget.Version, out ver);

                var packEntry = new MenuEntry(nuget.Id + "  " + ver, null, AddRemoveNuget, () => true, ShowNugetInfos) { Tag = new Tuple<DocumentId, string, SemanticVersion>(document.Identity, nuget.Id, nuget.Version) };
                packEntry.Checked = isUsed;
                if (isUsed)
                {
                    AddTooltipAndErrorMarker(refd, nuget, packEntry);
                }
                menuEntry.AddEntry(packEntry);
                if (packEntry.MessageSeverity == MessageSeverity.Error) menuEntry.MessageSeverity = MessageSeverity.Error;
            }
        }

        /// <summary>
        /// Callers run this only after GetReferencedVersion found a dependency whose Name equals
        /// the package id, the same lookup as here, so currentDependency is non-null.
        /// </summary>
        private static void AddTooltipAndErrorMarker(NugetDependency[] referencedNugets, VL.Lang.Packages.PackageInfo nuget, MenuEntry packEntry)
        {
            var currentDependency = referencedNugets.FirstOrDefault(d => d.Name == nuget.Id);
            packEntry.MessageSeverity = (currentDependency.HasErrors()) ? MessageSeverity.Error : MessageSeverity.Info;
            packEntry.Tooltip = currentDependency.GetInfoString();
        }

        private void AddManageNugetEntries(MenuEntry menuEntry)
        {
            var nugetWeb = new MenuEntry("Find on nuget.org", Keys.None, FindNugets);
            menuEntry.AddEntry(nugetWeb);

            // The Tag is PacksPath, opened in explorer by OpenInExplorer.
            var packFolder = new MenuEntry("Show installed", Keys.None, OpenInExplorer) { Tag = this.PacksPath };
            menuEntry.AddEntry(packFolder);

            var cmdLineEntry = new MenuEntry("Commandline", Keys.None, CmdLineToNugetExe);
            menuEntry.AddEntry(cmdLineEntry);
        }

        public void FindNugets(MenuEntry menuentry)
        {
            Process.Start("https://nuget.org");
        }

        /// <summary>
        /// In integration mode this is lib\packs next to the executable. In standalone mode it is a
        /// packages folder reached by going six directories up from the executable's folder.
        /// </summary>
        private string PacksPath
        {
            get
            {
                if (!FPatchEditor.IsStandalone)
                {
                    return Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), @"lib\packs");
                }
                else
                {
                    return Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), @"..\..\..\..\..\..\public-vl\packages");
                }
            }
        }

        /// <summary>
        /// Opens a command prompt whose working directory is PacksPath, without arguments.
        /// </summary>
        public void CmdLineToNugetExe(MenuEntry menuentry)
        {
            var process = new Process();
            var pInfo = new ProcessStartInfo();
            pInfo.WorkingDirectory = PacksPath;
            pInfo.FileName = "cmd.exe";
            process.StartInfo = pInfo;
            process.Start();
        }

        /// <summary>
        /// Returns true when the list has a dependency whose Name equals packageId and which has a
        /// version. The out text is that version without its prerelease part, bracketed with &gt;
        /// or &lt; when the loaded version is newer or older, and empty when they are equal.
        /// Example: loaded 1.3.0 and referenced 1.2.0-beta give "[&gt; 1.2.0]" and true; no
        /// reference gives "" and false.
        /// </summary>
        private bool GetReferencedVersion(IEnumerable<NugetDependency> referencedDependencies, string packageId, SemanticVersion loadedVersion, out string referencedVersion)
        {
            var searchResult = referencedDependencies.FirstOrDefault(n => n.Name == packageId);

            var refVersion = searchResult?.Version;
            if (refVersion != null)
            {
                // Split('-')[0] drops everything from the first hyphen. The comparisons below
                // still use the full versions.
                referencedVersion = refVersion.ToString().Split('-')[0];
                if (loadedVersion > refVersion)
                {
                    referencedVersion = "[> " + referencedVersion + "]";
                }
                else if (loadedVersion < refVersion)
                {
                    referencedVersion = "[< " + referencedVersion + "]";
                }
                else
                {
                    referencedVersion = "";
                }

                return true;
            }

            referencedVersion = "";
            return false;
        }

        /// <summary>
        /// The Tag is the (document, id, version) tuple set by the package lists. Summary, version
        /// and authors lines come first, then the package's .vl and .dll files, where clicking a
        /// .vl entry opens that file.
        /// </summary>
        private void ShowNugetInfos(MenuEntry menuEntry)
        {
            var tag = menuEntry.Tag as Tuple<DocumentId, string, SemanticVersion>;
            var packageName = tag.Item2;
            var loadedVersion = tag.Item3;
            // The package is matched by both id and version from the tag and is used without a
            // null check.
            var package = Session.AvailableNugets.FirstOrDefault(n => n.Id == packageName && n.Version == loadedVersion);

            var summary = new MenuEntry(TrimSummary(package.Nuspec?.GetSummary()) ?? "- no summary -");
            // The tooltip keeps the untrimmed summary.
            summary.Tooltip = package.Nuspec?.GetSummary();
            var version = new MenuEntry(package.Version?.ToString() ?? "- no version -");
            var authors = new MenuEntry(package.Nuspec?.GetAuthors() ?? "- no author -");
            menuEntry.AddEntry(summary);
            menuEntry.AddEntry(version);
            menuEntry.AddEntry(authors);
            menuEntry.AddEntry(new MenuSeparator());

            foreach (var file in package.Files.Select(f => f.PackagePath).Where(f => f.EndsWith(".vl", StringComparison.OrdinalIgnoreCase) || f.EndsWith(".dll", StringComparison.OrdinalIgnoreCase)))
            {
                if (file.EndsWith(".vl"))
                {
                    var menu = new MenuEntry(file, Keys.None, OpenVLFile) { Tag = Path.Combine(package.PackagePath, file) };
                    menuEntry.AddEntry(menu);
                }
                else
                {
                    var menu = new MenuEntry(file);
                    menuEntry.AddEntry(menu);
                }
            }
        }

        private string TrimSummary(string summary)
        {
            // Summaries shorter than 100 characters are returned unchanged. Longer ones have their
            // line breaks turned into spaces and, if still 100 characters or more, are cut to 100
            // characters plus "...".
            if (summary == null || summary.Length < 100)
                return summary;

            // Turns each \r\n, each lone \r and each \n into one space.
            summary = Regex.Replace(summary, @"\r\n?|\n", " ");
            // Example: a 101-character summary with one \r\n shrinks to 100 characters, which is
            // not below 100, so it comes back as all 100 characters plus "...".
            return summary.Length < 100 ? summary : summary.Substring(0, 100) + "...";
        }

        /// <summary>
        /// The Tag must be a DocumentId. The two add commands always appear, with shortcuts only
        /// for the active document. Without document symbols nothing else is listed. Otherwise each
        /// file dependency, sorted by name, gets an entry flagged Error when it is unused or when
        /// the compilation reports an error for it.
        /// </summary>
        private void AddFileDependencies(MenuEntry menuEntry)
        {
            var docId = (DocumentId)menuEntry.Tag;
            var doc = Solution.GetDocument(docId);

            var addExistingEntry = new MenuEntry(
                "Add Existing...",
                docId == ActiveDocument?.Identity ? Shortcuts.AddDependency : Keys.None,
                AddExistingDependency)
            { Tag = docId };

            var addGacEntry = new MenuEntry(
                "Add .NET Framework Assembly",
                docId == ActiveDocument?.Identity ? Shortcuts.AddGACDependency : Keys.None,
                AddGACDependency)
            { Tag = docId };

            menuEntry.AddEntry(addExistingEntry);
            menuEntry.AddEntry(addGacEntry);

            var docSymbol = doc.GetDocSymbols();
            if (docSymbol == null)
                return;

            var allDependenciesGraph = docSymbol.Dependencies.OfType<VL.Lang.Symbols.IFileDependencySymbol>().OrderBy(dr => dr.Name);

            if (allDependenciesGraph.Any())
                menuEntry.AddEntry(new MenuSeparator());

            foreach (var dependency in allDependenciesGraph)
            {
                MenuEntry d;
                // A used document dependency becomes a submenu with the referenced document's own
                // menus, disabled while that document is null. Every other file dependency gets
                // Remove, plus Explore when it is used.
                if (dependency is IDocumentDependencySymbol documentDependency && !documentDependency.IsUnused)
                {
                    d = new MenuEntry(documentDependency.Name, OpenDocument, () => documentDependency.ReferencedDocument != null, AddDocumentDependencyEntry)
                    {
                        Tag = new Tag(documentDependency.TracingId, menuEntry, new HashSet<DocumentId>(), true)
                    };
                }
                else
                {
                    d = new MenuEntry(dependency.Name)
                    {
                        Tag = new Tag(dependency.Element.TracingId, menuEntry, new HashSet<DocumentId>(), true)
                    };
                    d.AddContextEntry(new MenuEntry("Remove", Keys.None, RemoveIDItem, null) { Tag = menuEntry });
                    if (!dependency.IsUnused)
                        d.AddContextEntry(new MenuEntry("Explore", Keys.None, ShowInExplorer) { Tag = dependency.FilePath });
                }
                d.MessageSeverity = (dependency.IsUnused || docSymbol.Compilation.GetMessages(dependency).Any(m => m.Severity == MessageSeverity.Error)) ? MessageSeverity.Error : MessageSeverity.Info;
                d.Tooltip = dependency.GetInfoString();
                d.Checked = false;
                menuEntry.AddEntry(d);
            }
        }

        /// <summary>
        /// The Tag identity must resolve to a DocumentDependency. Its referenced document's menus
        /// are built with the tag's parent menu and remove flag.
        /// </summary>
        private void AddDocumentDependencyEntry(MenuEntry menuEntry)
        {
            var tag = menuEntry.Tag as Tag;
            var docDep = Solution.GetDescendent(tag.Identity) as DocumentDependency;

            AddDocumentMenuEntries(menuEntry, docDep.ReferencedDocument, tag.ParentMenuEntry, tag.DocumentIDs, tag.AllowRemove);
        }

        /// <summary>
        /// The Tag is the deferred id sequence from AddDependencyEntries. Checked shows whether
        /// each dependency is forwarded, and an unused dependency symbol is flagged Error.
        /// </summary>
        private void AddAllDependencies(MenuEntry menuEntry)
        {
            var forwardsGraph = (menuEntry.Tag as IEnumerable<ElementId>).Select(id => Solution.GetDescendent(id) as Dependency);
            foreach (var dependency in forwardsGraph)
            {
                var d = new MenuEntry(dependency.Name, CheckDependency) { Tag = (ElementId)dependency.Identity };
                d.Checked = dependency.IsForward;

                if (dependency.GetSymbol() is IDependencySymbol sym)
                {
                    d.MessageSeverity = (sym.IsUnused) ? MessageSeverity.Error : MessageSeverity.Info;
                    d.Tooltip = sym.GetInfoString();
                }
                menuEntry.AddEntry(d);
            }
        }

        /// <summary>
        /// Flips IsForward and makes the resulting solution current. An id that no longer resolves
        /// to a Dependency does nothing.
        /// </summary>
        private void CheckDependency(MenuEntry menuEntry)
        {
            var dependency = Solution.GetDescendent((ElementId)menuEntry.Tag) as Dependency;
            dependency?
                .WithIsForward(!dependency.IsForward)
                .Solution.MakeCurrent();
        }

        /// <summary>
        /// The Tag must be a DocumentId. ActiveDocument must be non-null, since its Identity is
        /// read for the shortcut.
        /// </summary>
        private void AddCanvasesByDocument(MenuEntry menuEntry)
        {
            var docId = (DocumentId)menuEntry.Tag;
            menuEntry.AddEntry(new MenuEntry(
                "Add Patch",
                docId == ActiveDocument.Identity ? Shortcuts.NewPatch : Keys.None,
                e => NewPatch(e))
            { Tag = new Tuple<DocumentId, Category>(docId, null) });
            menuEntry.AddEntry(new MenuSeparator());

            foreach (var p in Solution.GetDocument(docId).AllTopLevelCanvases.OrderBy(t => t.Name))
            {
                AddCanvasEntry(p, menuEntry);
            }
        }

        private void AddExistingDependency(MenuEntry menuEntry)
        {
            AddExistingDependencyWithFileDialog(Solution.GetDocument((DocumentId)menuEntry.Tag));
        }

        private void AddGACDependency(MenuEntry menuEntry)
        {
            AddGACDependencyWithDialog(Solution.GetDocument((DocumentId)menuEntry.Tag));
        }

        private void AddNewDependency(MenuEntry menuEntry)
        {
            var doc = Solution.GetDocument((DocumentId)menuEntry.Tag);
            var newDep = doc.GetOrAddFileDependency(doc.FilePath);
            newDep.Document.Solution.MakeCurrent();
        }

        /// <summary>
        /// The Tag is the (document, id, version) tuple. The entry's Checked value at the time the
        /// handler runs decides: true adds the package at the tagged version; false removes the
        /// first package dependency with that id, which must exist or First throws.
        /// </summary>
        public void AddRemoveNuget(MenuEntry menuEntry)
        {
            var tag = menuEntry.Tag as Tuple<DocumentId, string, SemanticVersion>;
            var doc = Solution.GetDocument(tag.Item1);
            var packageId = tag.Item2;
            var version = tag.Item3;

            if (menuEntry.Checked.Value)
            {
                doc = doc.GetOrAddPackageDependency(packageId, version).Document;
            }
            else
            {
                doc = doc.RemoveChild(doc.Dependencies.OfType<NugetDependency>().Where(d => d.PackageId == packageId).First());
            }

            FPreventFromMenuUpdate = true;
            doc.Solution.MakeCurrent();
            FPreventFromMenuUpdate = false;
        }

        /// <summary>
        /// Scans the Dependencies entry given as the Tag for children that are checked, whose first
        /// context entry is enabled and that carry a NugetTag. For each one, a cmd window runs
        /// nuget install in PacksPath with -Prerelease. Example: id Foo.Bar at 1.2.0 gives "/k
        /// nuget install Foo.Bar -Version 1.2.0 -Prerelease".
        /// </summary>
        private void InstallNuget(MenuEntry menuEntry)
        {
            var nugets = (menuEntry.Tag as MenuEntry).Entries
            .Where(e => 
            {
                if (e.Checked.HasValue)
                {
                    if (e.Checked.Value)
                    {
                        return e.ContextEntries.First().Enabled;
                    }
                }
                return false;
            })
            .Where(e => e.Tag is NugetTag)
            .Select(e => e.Tag as NugetTag);

            foreach (var nuget in nugets)
            {
                // A null id, or an id with any character other than letters, digits, '_', '.' or
                // '-', is skipped, so only such ids reach the command line.
                if (!Regex.IsMatch(nuget.PackageId ?? string.Empty, @"^[A-Za-z0-9_.\-]+$"))
                    continue;

                var process = new Process();
                string addendum = " -Version " + nuget.Version;
                if (nuget.Version == new SemanticVersion("0.0.0.0"))
                {
                    addendum = "";
                }
                // /k keeps the command window open after nuget finishes.
                Process.Start(new ProcessStartInfo { WorkingDirectory = PacksPath, FileName = "cmd.exe", Arguments = "/k nuget install " + nuget.PackageId + addendum + " -Prerelease" });
            }
        }

        /// <summary>
        /// Selects entries the same way as InstallNuget. Each removal is applied to the solution
        /// produced by the one before, and the result is made current once.
        /// </summary>
        public void RemoveNuget(MenuEntry menuEntry)
        {
            var nugets = (menuEntry.Tag as MenuEntry).Entries
             .Where(e =>
             {
                 if (e.Checked.HasValue)
                 {
                     if (e.Checked.Value)
                     {
                        return e.ContextEntries.First().Enabled;
                     }
                 }
                 return false;
             })
             .Where(e => e.Tag is NugetTag)
             .Select(e => e.Tag as NugetTag);

            Solution sol = Solution;
            foreach (var nuget in nugets)
            {
                var doc = sol.GetDocument(nuget.DocumentId);
                // First throws if the document has no package dependency with that id.
                sol = doc.RemoveChild(doc.Dependencies.OfType<NugetDependency>().Where(d => d.PackageId == nuget.PackageId).First()).Solution;
            }
            FPreventFromMenuUpdate = true;
            sol.MakeCurrent();
            FPreventFromMenuUpdate = false;
        }
        /// <summary>
        /// For each selected file, warns when an already loaded non-dynamic assembly has the same
        /// file name but a different location; the file is still added. All selected files are then
        /// added in one call and the solution is made current.
        /// </summary>
        public static void AddExistingDependencyWithFileDialog(Document document)
        {
            var openFileDialog = new OpenFileDialog()
            {
                Title = "Add Dependency",
                Filter = "All known Files (*.vl, *.dll)|*.vl;*.dll|VL Documents (*.vl)|*.vl|Dynamic Library (*.dll)|*.dll|All Files (*.*)|*.*",
                Multiselect = true
            };

            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                var dlls = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic);
                foreach (var filepath in openFileDialog.FileNames)
                {
                    var existing = dlls.FirstOrDefault(a => a.Location != filepath && Path.GetFileName(a.Location) == Path.GetFileName(filepath));
                    if (existing != null)
                    {
                        MessageBox.Show("You've just referenced the following assembly:\r\n\r\n" + filepath + "\r\n\r\nBut an assembly with the same name is already loaded from:\r\n\r\n" + existing.Location + "\r\n\r\nBeware that in this case I cannot swap the assemblies. This means that the one you just referenced will not be in use until you save & restart!", "Achtung!", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                }

                document = document.GetOrAddFileDependencies(openFileDialog.FileNames);
                document.Solution.MakeCurrent();
            }
        }

        /// <summary>
        /// The dialog is created once and kept in a static field for all later calls, and its
        /// selection is cleared before each showing. References with a full path are added by file
        /// name, and the others by name.
        /// </summary>
        public static void AddGACDependencyWithDialog(Document document)
        {
            if (FReferenceDialog == null)
            {
                FReferenceDialog = new ReferenceDialog();
                FReferenceDialog.HideFileBrowseTab = true;
                FReferenceDialog.Text = "Select Assembly";
            }

            FReferenceDialog.ClearSelection();
            if (FReferenceDialog.ShowDialog() == DialogResult.OK)
            {
                document = document.GetOrAddPlatformDependencies(FReferenceDialog.References.Select(r => r.FullPath != null ? Path.GetFileName(r.FullPath) : r.Name));
                document.Solution.MakeCurrent();
            }
        }

        private static ReferenceDialog FReferenceDialog;

        /// <summary>
        /// Closes the active document, passing showDialogIfChanged: true. ActiveDocument must be
        /// non-null.
        /// </summary>
        public void CloseActiveDocument(MenuEntry menuEntry)
        {
            Session.CloseDocument(ActiveDocument.Identity, showDialogIfChanged: true);
        }

        /// <summary>
        /// The Tag is the parent menu. Removal targets every child there whose Checked is true and
        /// whose first context entry is enabled. The children's tags are resolved by the first kind
        /// that yields any element: Tag identities, then ElementIds, then Elements, then Nodes.
        /// Node removals first close the node's inner canvas. All removals are chained on one
        /// solution that is made current once.
        /// </summary>
        private void RemoveIDItem(MenuEntry menuEntry)
        {
            var tag = (menuEntry.Tag as MenuEntry);
            var relevantEntries = tag.Entries
                .Where(e =>
                {
                    if (e.Checked.HasValue)
                    {
                        if (e.Checked.Value)
                        {
                            return e.ContextEntries.First().Enabled;
                        }
                    }
                    return false;
                });

            // These are deferred queries: each None check and the loop below enumerate them again
            // against Solution.
            var indentifiable = relevantEntries.Where(e => e.Tag is Tag).Select(e => Solution.GetDescendent((e.Tag as Tag).Identity));
            if (indentifiable.None())
            {
                indentifiable = relevantEntries.Select(e => e.Tag).OfType<ElementId>().Select(id => Solution.GetDescendent(id));
            }
            if (indentifiable.None())
            {
                indentifiable = relevantEntries.Select(e => e.Tag).OfType<Element>().Select(e => Solution.GetNewElement(e));
            }
            if (indentifiable.None())
            {
                indentifiable = relevantEntries.Select(e => e.Tag).OfType<Node>().Select(n => Solution.GetNewElement(n));
            }

            var newSolution = Solution;
            foreach (var element in indentifiable)
            {
                var node = element as Node;
                if (node != null)
                {
                    var inner = node.InnerCanvas;
                    if (inner != null)
                    {
                        FPatchEditor.CloseCanvas(inner);
                    }

                    // When the removed node's inner canvas is the active one, ActiveCanvas is
                    // cleared so the next rebuild does not use it.
                    if (ActiveCanvas?.Identity == inner?.Identity)
                        ActiveCanvas = null;
                }

                newSolution = newSolution.RemoveDescendent(element);
            }
            newSolution.MakeCurrent();
        }

        /// <summary>
        /// The Tag is (DocumentId, Category). instanciate true makes AddNewPatch also place a node
        /// of the new patch.
        /// </summary>
        private void NewPatch(MenuEntry menuEntry, bool instanciate = false)
        {
            var tag = menuEntry.Tag as Tuple<DocumentId, Category>;
            var doc = Solution.GetDocument(tag.Item1);
            AddNewPatch(doc, tag.Item2, instanciate);
        }

        /// <summary>
        /// The Tag is (nodes, showCategory). Type definitions come first, then a separator only
        /// when both groups exist, then the remaining nodes, each group sorted by Name.
        /// </summary>
        private void AddNodesByAlphabet(MenuEntry menuEntry)
        {
            var tag = menuEntry.Tag as Tuple<IEnumerable<Node>, bool>;
            var nodes = tag.Item1.Select(n => Solution.GetNewElement(n));
            var showCategory = tag.Item2;

            var typeDefinitions = nodes.Where(n => n.IsAnyTypeDefinition);
            var nonTypeDefinitions = nodes.Except(typeDefinitions);

            foreach (var node in typeDefinitions.OrderBy(t => t.Name))
            {
                AddNodeEntry(node, menuEntry, showCategory);
            }

            if (typeDefinitions.Any() && nonTypeDefinitions.Any())
                menuEntry.AddEntry(new MenuSeparator());

            foreach (var node in nonTypeDefinitions.OrderBy(t => t.Name))
            {
                AddNodeEntry(node, menuEntry, showCategory);
            }
        }

        /// <summary>
        /// The label is the canvas name, plus the parent definition's category in brackets when
        /// there is one, prefixed "&gt; " when it is the active canvas. Remove acts on the checked
        /// siblings in menuEntry.
        /// </summary>
        private MenuEntry AddCanvasEntry(Canvas canvas, MenuEntry menuEntry)
        {
            string name = canvas.Name;
            if (canvas.ParentDefinition != null)
            {
                name = name + " [" + canvas.ParentDefinition.Category.GetInfoString(VL.Lang.Symbols.SymbolRendering.FullNameRendering) + "]";
            }
            if (canvas == ActiveCanvas)
            {
                name = "> " + name;
            }

            var canvasEntry = new MenuEntry(name, Keys.None, me => FPatchEditor.OpenCanvas(canvas)) { Tag = canvas };
            canvasEntry.Checked = false;
            menuEntry.AddEntry(canvasEntry);
            canvasEntry.AddContextEntry(new MenuEntry("Remove", Keys.None, RemoveIDItem) { Tag = menuEntry });

            return canvasEntry;
        }

        /// <summary>
        /// When showCategory is true the label adds the node's category FullName in brackets.
        /// Clicking opens the node's canvas through the session's RunAndForget.
        /// </summary>
        private MenuEntry AddNodeEntry(Node node, MenuEntry menuEntry, bool showCategory = true)
        {
            string name = node.Name.ToString();
            if (showCategory)
            {
                string cat = node.Category.FullName;
                name = name + " [" + cat + "]";
            }

            var canvasEntry = new MenuEntry(name, Keys.None, me => Session.RunAndForget(() => FPatchEditor.OpenCanvasOfNodeAsync(node, true))) { Tag = node };
            canvasEntry.Checked = false;
            menuEntry.AddEntry(canvasEntry);
            canvasEntry.AddContextEntry(new MenuEntry("Remove", Keys.None, RemoveIDItem) { Tag = menuEntry });

            return canvasEntry;
        }

        /// <summary>
        /// A null document falls back to the active document, and with neither nothing happens. The
        /// patch gets a name unique among the document's top-level definition names and a free 200
        /// by 60 place on the document canvas.
        /// </summary>
        public void AddNewPatch(Document document, Category category = null, bool instanciate = false)
        {
            document = document ?? ActiveDocument;

            if (document != null)
            {
                var topLevelDefs = document.AllTopLevelDefinitions.Select(p => p.Name.NamePart);
                var usp = new UniqueNameProvider(string.Empty, topLevelDefs);

                var idProvide = usp.GetUniqueName("Patch");
                // The new patch goes into the document's patch.
                var node = document.Patch.AddNode<Patch>(
                    document.Canvas.FindSpaceInPatchForRect(new Size2(200, 60), ModelExtensions.DefLeftTopExtraPixels),
                    ChoiceBasedNodeReference.ContainerRegionRef,
                    null,
                    document.Canvas,
                    idProvide,
                    category);

                // Without instanciate, the new solution becomes current and the patch's canvas
                // opens. With it, a node of the patch is added at the mouse in the active canvas's
                // patch instead.
                if (instanciate)
                {
                    // WithFreshCompilation comes before GetSymbol so the symbol of the just-added
                    // patch's process definition can be found.
                    node = node.Solution.WithFreshCompilation().GetNewElement(node);

                    var symbol = node.SinglePatch.ProcessDefinition.GetSymbol() as INodeDefinitionSymbol;
                    var reference = new ChoiceBasedNodeReference(node.Name, ElementKind.ProcessNode, null);

                    // Requires an active canvas; its counterpart in the new document becomes the
                    // parent of the node.
                    var parent = node.Document.GetNewElement(ActiveCanvas);
                    // The cursor's screen position is turned into editor client coordinates, then
                    // into world space of the selected canvas view, where the node is placed.
                    var mousePosition = FPatchEditor.PointToClient(Cursor.Position);
                    var worldMousePosition = FPatchEditor.SelectedCanvasView.ToWorldSpace(new System.Drawing.PointF(mousePosition.X, mousePosition.Y));
                    parent.ParentNode.AddNode(worldMousePosition, reference, symbol, parent).Solution.MakeCurrent();
                }
                else
                {
                    node.Solution.MakeCurrent();
                    // Single requires the new patch to have exactly one canvas.
                    FPatchEditor.OpenCanvas(node.Patches.First().Canvases.Single());
                }
            }
        }

        /// <summary>
        /// Requires ActiveCanvas to be non-null.
        /// </summary>
        private void OpenParentCanvas(MenuEntry menuEntry)
        {
            FPatchEditor.OpenCanvas(ActiveCanvas.ParentCanvas);
        }

        /// <summary>
        /// Previous and Next step through the editor navigation menu's history.
        /// </summary>
        private void NavigateToPrevious(MenuEntry menuEntry)
        {
            FPatchEditor.NavigationMenu.NavigateToPreviousHistoryItem();
        }

        private void NavigateToNext(MenuEntry menuEntry)
        {
            FPatchEditor.NavigationMenu.NavigateToNextHistoryItem();
        }

        private void CutPatch(MenuEntry menuEntry)
        {

        }

        private void CopyPatch(MenuEntry menuEntry)
        {

        }

        private void PastePatch(MenuEntry menuEntry)
        {

        }

        /// <summary>
        /// The entry argument is unused. ShowForm decides how the window is shown.
        /// </summary>
        private void ShowHideWindow<TWindow>(MenuEntry entry) where TWindow : Form
        {
            FSessionManager.ShowForm<TWindow>();
        }

        private void ShowHideWindowShift<TWindow>(MenuEntry entry) where TWindow : Form
        {
            FSessionManager.ShowForm<TWindow>();
        }

        /// <summary>
        /// Opens the documentation window, which WriteDocumentation saves from before Save Roots
        /// and Save All.
        /// </summary>
        private void ShowDocumentation(MenuEntry entry)
        {
            FSessionManager.ShowForm<VL.HDE.Forms.DocumentationForm>();
        }
    }
}
