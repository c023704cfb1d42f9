using MagicOnion;
using MagicOnion.Client;
using Microsoft.Extensions.Logging;
using System.Threading.Channels;
using System.Windows.Forms;
using VL.Core;
using VL.Core.Boygrouping;
using VL.HDE.PatchEditor;
using VL.Model;
using VL.Model.Internal;
using VL.Lang.Symbols;
using Document = VL.Model.Document;
using Pad = VL.Model.Pad;
using VL.UI.Forms;
using System.Reactive.Subjects;
using VL.Lang.Platforms;
using System.Reactive.Disposables;
using VL.Lang;


namespace FENROLIO.Boygroup;

internal class BoygroupClient : IBoygroupClient, IBoygroupClientStatusProvider, IAsyncDisposable
{
    readonly CancellationToken cancellationToken;
    readonly VLSession session;
    readonly SessionManager sessionManager;
    readonly IFileSystem fileSystem;
    readonly ILogger logger;
    readonly string fileSystemPrefix;

    readonly Channel<ModelUpdate> editChannel;
    readonly DocumentManager documentManager;
    readonly Task modelUpdateTask;

    readonly SerialDisposable setValueSubscription = new SerialDisposable();

    /// <summary>
    /// Per document, the identity each serialized id got when the client first read it: every later read of the
    /// server's file (after a save) and every element the server sends keeps that identity, as a document's reload
    /// does, so the diffs against the shown document match its elements and its open canvases stay.
    /// </summary>
    readonly Dictionary<string, Dictionary<string, uint>> idMaps = new(StringComparer.OrdinalIgnoreCase);

    public string WorkingDirectory { get; internal init; } = string.Empty;
    public string ServerAddress { get; internal init; } = string.Empty;

    public BoygroupClient(SessionManager sessionManager, VLSession session, IFileSystem fileSystem, DocumentManager documentManager, string fileSystemPrefix, CancellationToken cancellationToken)
    {
        this.sessionManager = sessionManager;
        this.session = session;
        this.fileSystem = fileSystem;
        this.logger = session.LoggerFactory.CreateLogger<BoygroupClient>();
        this.documentManager = documentManager;
        this.fileSystemPrefix = fileSystemPrefix;
        this.cancellationToken = cancellationToken;
        
        editChannel = Channel.CreateUnbounded<ModelUpdate>(new UnboundedChannelOptions { SingleReader = true });
        modelUpdateTask = Task.Run(() => ProcessEditsAsync(cancellationToken), cancellationToken);
    }

    public async ValueTask DisposeAsync()
    {
        try
        {
            editChannel.Writer.Complete();
            await modelUpdateTask;
        }
        catch (OperationCanceledException)
        {
            // Ignore
        }

        setValueSubscription.Dispose();
    }

    public void OnStart()
    {
        session.UserRuntime?.SwitchMode(RunMode.Running);
    }

    public void OnPause()
    {
        session.UserRuntime?.SwitchMode(RunMode.Paused);
    }

    public void OnStep()
    {
        session.UserRuntime?.SwitchMode(RunMode.Stepping);
        session.UserRuntime?.ExternalStepAsync();
    }

    public void OnStop()
    {
        session.UserRuntime?.SwitchMode(RunMode.Stopped);
    }

    public void OnShutdown()
    {
        session.SynchronizationContext.Post(_ => Application.ExitThread(), state: null);
    }

    public void OnDocumentsUpdated(ModelUpdate modelUpdate)
    {
        editChannel.Writer.TryWrite(modelUpdate);
    }

    public void OnPadPressedOrBanged(PadEvent padEvent)
    {
        var document = session.CurrentSolution.DocumentMap.ValueOrDefault(fileSystemPrefix + padEvent.FilePath);
        if (document == null)
            return;
        var pad = document.GetDescendents().FirstOrDefault(e => e.SerializedId == padEvent.PadId) as Pad;
        if (pad == null)
            return;

        var runtime = session.GetRuntimes();
        var handle = new BehaviorSubject<VL.Lang.PatchHandle>(new VL.Lang.PatchHandle(0));

        if (padEvent.IsDown)
        {
            if (padEvent.IsBang)
            {
                setValueSubscription.Disposable = RuntimeUtils.ChangeValue(
                    runtime, 
                    onNode: pad, 
                    handle, 
                    value: _ => padEvent.Value, 
                    isBang: true);
            }
            else {
                setValueSubscription.Disposable = RuntimeUtils.ChangeValue(
                     runtime,
                     onNode: pad,
                     handle,
                     value: _ => padEvent.Value,
                     isBang: false);
            }
       
        }
        else
        {
            if (padEvent.IsBang) { 
            
                // banging is instantaneous
            }
            else
            {
                setValueSubscription.Disposable = null; // dispose ChangeValue subscription
            }
        }
    }

    async Task ProcessEditsAsync(CancellationToken cancellationToken)
    {
        try
        {
            var reader = editChannel.Reader;
            var updateKind = SolutionUpdateKind.None;
            var accumulatedChanges = new Dictionary<string, DocumentState>(StringComparer.OrdinalIgnoreCase);

            while (await reader.WaitToReadAsync(cancellationToken))
            {
                updateKind = SolutionUpdateKind.None;
                accumulatedChanges.Clear();

                while (reader.TryRead(out var item))
                {
                    updateKind |= item.UpdateKind;
                    foreach (var state in item.ChangedDocuments)
                    {
                        accumulatedChanges[state.FilePath] = state;
                    }
                }

                try
                {
                    await ProcessBatchAsync(updateKind, accumulatedChanges, cancellationToken);
                }
                catch (Exception e)
                {
                    logger.LogError(e, "Failed to process model update");
                }
            }
        }
        catch (OperationCanceledException) { }
    }

    async Task ProcessBatchAsync(SolutionUpdateKind updateKind, Dictionary<string, DocumentState> changedDocuments, CancellationToken cancellationToken)
    {
        var oldSolution = session.CurrentSolution;

        // The green path
        var newGreen = oldSolution.Green;

        // We must restore when new dependencies are introduced
        var restoreNeeded = false;

        // Per document, whether the server's document is saved
        var savedFlags = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase);

        foreach (var (filePath, state) in changedDocuments)
        {
            var prefixedPath = fileSystemPrefix + state.FilePath;
            if (!idMaps.TryGetValue(prefixedPath, out var idMap))
                idMaps[prefixedPath] = idMap = new Dictionary<string, uint>();
            var baselineDocument = await documentManager.GetOrLoadBaselineAsync(prefixedPath, state.Hash, fileSystem, idMap);
            if (baselineDocument == null)
            {
                logger.LogWarning("Baseline document for {FilePath} with hash {Hash} not found. Skipping.", prefixedPath, state.Hash);
                continue;
            }
            var diffs = state.Diffs.Select(d => ToDiff(d, prefixedPath, idMap)).ToArray();
            // The server's document differs from its file in the saved flag only while it has unsaved changes. Applied
            // diffs rebuild a document as unsaved, so the flag is set as the server's.
            var isSaved = !state.Diffs.Any(d => d.Path.IsEmpty && d.ChangedProperties?.Contains("isSaved") == true);
            // Avoid recreating the entire document if only one or two elements have changed.
            var newDocument = baselineDocument.ApplyDiffs(diffs).WithIsSaved(isSaved);
            savedFlags[prefixedPath] = isSaved;

            var oldDocument = oldSolution.DocumentMap.ValueOrDefault(prefixedPath)?.Green;
            if (oldDocument == null)
            {
                newGreen = newGreen.AddChild(newDocument);
                restoreNeeded = true;
            }
            else
            {
                var documentDiffs = VL.Model.Internal.ElementDiffUtils.Diff(oldDocument, newDocument);
                var finalDocument = oldDocument.ApplyDiffs(documentDiffs).WithIsSaved(isSaved);
                newGreen = (VL.Model.Internal.Solution) newGreen.ReplaceDescendent(finalDocument);
                restoreNeeded |= documentDiffs.Any(e => e.NewElement is VL.Model.Internal.Dependency);
            }
        }

        // Now replace the green of the current solution
        var newSolution = session.CurrentSolution.WithGreen(newGreen);

        if (restoreNeeded)
        {
            newSolution = await session.RestoreAsync(newSolution, null, cancellationToken, null);
        }

        await session.UpdateAsync(newSolution, updateKind, null, null, cancellationToken);

        // While the update is made, the canvases write their view state (debug mode, measured bounds) into the documents,
        // which marks a document changed as an edit does. As a canvas window keeps the flag through its first sync, the
        // client keeps the flag of the server's document.
        var flagged = session.CurrentSolution.UpdateChildren((Document d) => savedFlags.TryGetValue(d.FilePath, out var saved) ? d.WithIsSaved(saved) : d);
        if (flagged != session.CurrentSolution)
            await session.UpdateAsync(flagged, SolutionUpdateKind.UpdateUI, null, null, cancellationToken);

        // Check if any of the changed documents are roots that are not yet in the list of root documents
        foreach (var (filePath, state) in changedDocuments)
        {
            if (state.IsRoot)
            {
                var prefixedPath = fileSystemPrefix + state.FilePath;
                if (session.CurrentSolution.DocumentMap.TryGetValue(prefixedPath, out var document) && !session.IsRootDocument(document.Identity))
                {
                    session.AddAsRootDocument(document);
                    await ShowInUIAsync(session.CurrentSolution.DocumentMap[prefixedPath]);
                }
            }
        }
    }

    async Task ShowInUIAsync(Document document)
    {
        // We're also only interested once the change can actually be shown in the UI
        await session.TaskFactory.SwitchToMainThreadAsync(cancellationToken);

        sessionManager.EditorControl.ShowDocument(document, ShowSpecialPatch.App);
    }

    ElementDiff ToDiff(ElementDiffRaw rawDiff, string filePath, Dictionary<string, uint> idMap)
    {
        VL.Model.Internal.Element? newElement = null;
        if (rawDiff.NewElementAsXml is not null)
        {
            newElement = VL.Model.Internal.Element.DeserializeFrom<VL.Model.Internal.Element>(new StringReader(rawDiff.NewElementAsXml), filePath, idMap);
        }
        return new ElementDiff(rawDiff.Type, rawDiff.Path, newElement, rawDiff.ChangedProperties, rawDiff.NewChildOrder);
    }

    public bool IsConnected { get; internal set; }
}
