/*
 * Reloads documents whose .vl files change on disk, but only while the auto-reload setting is on.
 * Each solution update and each change to that setting rebuilds a file watcher for every directory
 * that holds a document, and the new watchers replace the old ones. File events that arrive close
 * together are gathered into one batch. The batch is handled on the main thread: the affected
 * documents are reloaded or removed, then the solution is restored and handed to the session.
 */
using Microsoft.Extensions.Logging;
using Microsoft.VisualStudio.Threading;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using VL.Core.Utils;

namespace VL.Model;

internal class AutoDocumentReload : IDisposable
{
    private readonly IDisposable settingsSubscription;
    private readonly VLSession session;
    private readonly UI.Core.Settings settings;
    /// <summary>
    /// Holds the live watcher pipeline. Assigning a new one disposes the old one, so only one set
    /// of watchers exists at a time.
    /// </summary>
    private readonly SerialDisposable FDocumentSubscriptions = new SerialDisposable();

    public AutoDocumentReload(VLSession session, UI.Core.Settings settings)
    {
        this.session = session;
        this.settings = settings;

        session.SolutionUpdated += OnSolutionUpdatedAsync;

        // The new value is ignored here because MonitorDocuments reads the setting itself, so this
        // call both starts and stops watching.
        settingsSubscription = settings.AutoReloadDocuments.Subscribe(a =>
        {
            MonitorDocuments(this.session.CurrentSolution);
        });
    }

    public void Dispose()
    {
        settingsSubscription.Dispose();
        session.SolutionUpdated -= OnSolutionUpdatedAsync;
        FDocumentSubscriptions.Dispose();
    }

    Task OnSolutionUpdatedAsync(object? sender, SolutionUpdateEventArgs e)
    {
        MonitorDocuments(e.Solution);
        return Task.CompletedTask;
    }

    void MonitorDocuments(Solution solution)
    {
        if (session.IsDisposed)
            return;

        if (!settings.AutoReloadDocuments.Value)
        {
            FDocumentSubscriptions.Disposable = null;
            return;
        }

        // A set, so a directory that holds several documents gets only one watcher.
        using var dirs = VL.Core.Utils.Pooled.GetHashSet<string>();

        // Determine all the current directories where we have a document
        foreach (var document in solution.Documents)
            dirs.Add(Path.GetDirectoryName(document.FilePath)!);

        // Observe file changes in there
        var observeDocumentChanges = Observable.Merge(dirs.Value.Select(dir => VL.Core.FileSystemUtils.WatchDir(dir, "*.vl")));

        // Coalesce events coming in close proximity into one event
        var reloads = observeDocumentChanges
            .Buffer(observeDocumentChanges.Throttle(TimeSpan.FromSeconds(0.5)))
            .Where(e => e.Count > 0)
            .SelectMany(async events => // Will leave it closed, but let's make sure that the outer gets then run on the main thread - otherwise task will udpate document on another thread
            {
                // A batch is emitted only after half a second passes with no new file event, so a
                // burst of events becomes a single reload.
                await session.TaskFactory.SwitchToMainThreadAsync();
                try
                {
                    // Removes duplicate paths, since one file can raise several events in the same
                    // batch.
                    var updatedPaths = events.Select(e => e.FullPath).ToHashSet();

                    var solution = session.CurrentSolution;
                    var map = solution.DocumentMap;
                    foreach (var path in updatedPaths)
                    {
                        if (map.TryGetValue(path, out var doc))
                        {
                            session.DefaultLogger.LogInformation("Auto-reload {doc}", path);

                            // A changed path that no longer exists counts as a deleted file, and
                            // its document is removed from the solution.
                            if (File.Exists(path))
                            {
                                solution = solution.ReplaceDescendent(doc.Reload());
                            }
                            else
                            {
                                solution = solution.RemoveChild(doc);
                            }
                        }
                    }

                    // ensure the nodes are singletons with the same document as parent
                    solution = await session.RestoreAsync(solution);

                    return await session.UpdateAsync(solution);
                }
                catch (Exception e)
                {
                    // The exception is caught so the subscription stays alive, because an
                    // exception thrown out of SelectMany would end the sequence and stop every
                    // later reload.
                    session.DefaultLogger.LogError(e, "Exception while reloading the solution");
                    return solution;
                }
            });

        // The subscription has no handlers and only keeps the pipeline running.
        FDocumentSubscriptions.Disposable = reloads.Subscribe();
    }
}
