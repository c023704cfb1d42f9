/*
 * Periodically saves a copy of each open document that has changed into a backup folder with one
 * subfolder per date. A timer follows two settings: one turns it on or off and the other sets its
 * interval. On each tick a background pass gets the current documents from the selector. It saves
 * each document whose content differs from what the previous pass recorded. Each save writes a
 * temporary .vlb file next to the source, copies it into the backup folder and deletes it.
 */
using Microsoft.Extensions.Logging;
using System.Collections.Immutable;
using System.Reactive.Disposables;

namespace VL.Model;

internal class AutoBackup : IDisposable
{
    private readonly System.Timers.Timer FAutobackupTimer;
    /// <summary>
    /// Content each document had at the previous pass, keyed by identity. It is updated for every
    /// document on every pass, even when nothing was written or the save failed, and entries are
    /// never removed.
    /// </summary>
    private readonly Dictionary<DocumentId, Internal.Document> FAutobackupDocs = new Dictionary<DocumentId, Internal.Document>();
    private readonly CompositeDisposable FSubscriptions;
    private readonly ILogger FLogger;
    private readonly Func<Task<ImmutableArray<Document>>> FDocumentSelector;
    private readonly string autoBackupFolder;

    public AutoBackup(string autoBackupFolder, UI.Core.Settings settings, ILogger logger, Func<Task<ImmutableArray<Document>>> documentSelector)
    {
        this.autoBackupFolder = autoBackupFolder;
        FLogger = logger;
        FDocumentSelector = documentSelector;

        FAutobackupTimer = new System.Timers.Timer(TimeSpan.FromMinutes(settings.AutoBackupMinutes.Value).TotalMilliseconds);

        FSubscriptions = new CompositeDisposable
        {
            // Enable/Disable the timer based on auto backup settings
            settings.AutoBackup.Subscribe(a => FAutobackupTimer.Enabled = a),
            // Update the timer interval if the backup settings change
            settings.AutoBackupMinutes.Subscribe(a => FAutobackupTimer.Interval = TimeSpan.FromMinutes(a).TotalMilliseconds),
        };

        if (settings.AutoBackup.Value)
        {
            // Just start once to get things going
            FAutobackupTimer.Start();
        }

        FAutobackupTimer.Elapsed += FAutobackupTimer_Elapsed;
    }

    public string AutoBackupFolder => autoBackupFolder;

    public void Dispose()
    {
        // The settings subscriptions are disposed first, so a later settings change cannot reach a
        // timer that is being disposed.
        FSubscriptions.Dispose();
        FAutobackupTimer.Elapsed -= FAutobackupTimer_Elapsed;
        FAutobackupTimer.Dispose();
    }

    private void FAutobackupTimer_Elapsed(object? sender, System.Timers.ElapsedEventArgs e)
    {
        // The pass runs off the timer thread and nothing awaits it, so failures show up only in
        // the log.
        _ = Task.Run(async () =>
        {
            try
            {
                var time = DateTime.Now;
                var dateDir = time.ToString("yyyy-MM-dd");
                var folder = Path.Combine(AutoBackupFolder, dateDir);
                var prefix = time.ToString("HH-mm-ss");
                var backupID = 0;

                // Save all documents that changed since the last backup
                foreach (var doc in await FDocumentSelector())
                {
                    // A document seen for the first time is backed up only if it has unsaved
                    // changes. After that, any change of content since the last pass triggers a
                    // backup.
                    if (!FAutobackupDocs.ContainsKey(doc.Identity))
                    {
                        if (doc.IsChanged)
                        {
                            SaveAutoBackupDoc(folder, prefix, backupID++, doc);
                        }
                    }
                    else
                    {
                        if (doc.Green != FAutobackupDocs[doc.Identity])
                            SaveAutoBackupDoc(folder, prefix, backupID++, doc);
                    }
                    FAutobackupDocs[doc.Identity] = doc.Green;
                }
            }
            catch (Exception ex)
            {
                FLogger.LogWarning("Auto-backup failed: " + ex);
            }
        });
    }

    private void SaveAutoBackupDoc(string folder, string prefix, int backupID, Document doc)
    {
        // For example, prefix 14-05-09, backupID 2 and file Foo.vl give 14-05-09_002_Foo.vl.
        var backupName = $"{prefix}_{backupID:D3}_{doc.FileName}";
        // The temporary copy sits in the document's own directory with a .vlb extension, for
        // example 14-05-09_002_Foo.vlb.
        var tempPath = Path.Combine(Path.GetDirectoryName(doc.FilePath) !, Path.ChangeExtension(backupName, "vlb"));
        var backupPath = Path.Combine(folder, backupName);
        try
        {
            FLogger.LogInformation("Auto-backup {doc}", doc.FilePath);

            Directory.CreateDirectory(folder);
            doc.SaveTo(tempPath);
            File.Copy(tempPath, backupPath, overwrite: true);
            File.Delete(tempPath);
        }
        catch (Exception ex)
        {
            // Each document catches its own errors, so one failed save does not stop the rest of
            // the pass.
            FLogger.LogWarning(ex, "Auto-backup failed for: " + tempPath);
        }
    }
}
