/*
 * Wraps a FileSystemWatcher that is rebuilt whenever the directory, the filter or the subdirectory
 * flag changes. Its Changed, Created and Renamed events become full paths pushed through one
 * subject.
 */
using System;
using System.IO;
using System.Reactive.Linq;
using System.Reactive.Subjects;

namespace VL.Lib.IO
{
    /// <summary>
    /// FileWatcher: watches the files matching the filter in a directory (and its subdirectories when asked);
    /// Changed pushes the path of each file that was changed, created or renamed.
    /// </summary>
    public sealed class Watcher : IDisposable
    {
        readonly Subject<Path> changed = new Subject<Path>();
        FileSystemWatcher watcher;
        string directory, filter;
        bool includeSubdirectories;

        public IObservable<Path> Changed => changed;

        public void Update(string Directory, string Filter, bool Include_Subdirectories)
        {
            var dir = Directory;
            // A null watcher also forces a rebuild, so a missing directory is retried on every
            // update and is picked up once it exists.
            if (dir == directory && Filter == filter && Include_Subdirectories == includeSubdirectories && watcher != null)
                return;
            directory = dir;
            filter = Filter;
            includeSubdirectories = Include_Subdirectories;
            watcher?.Dispose();
            watcher = null;
            if (string.IsNullOrEmpty(dir) || !System.IO.Directory.Exists(dir))
                return;
            // An empty filter watches all files.
            watcher = new FileSystemWatcher(dir, string.IsNullOrEmpty(Filter) ? "*" : Filter)
            {
                IncludeSubdirectories = Include_Subdirectories,
                NotifyFilter = NotifyFilters.LastWrite | NotifyFilters.FileName | NotifyFilters.Size,
            };
            // FileSystemWatcher raises these events on its own threads, so subscribers may be
            // called off the update thread, and a single save can push the same path more than
            // once.
            watcher.Changed += (s, e) => changed.OnNext(new Path(e.FullPath));
            watcher.Created += (s, e) => changed.OnNext(new Path(e.FullPath));
            watcher.Renamed += (s, e) => changed.OnNext(new Path(e.FullPath));
            watcher.EnableRaisingEvents = true;
        }

        public void Dispose()
        {
            watcher?.Dispose();
            watcher = null;
            changed.OnCompleted();
        }
    }
}
