using System;
using System.IO;
using System.Reactive.Linq;

namespace VL.Core
{
    public static class FileSystemUtils
    {
        /// <summary>
        /// The changes (created, changed, deleted, renamed) of the files matching the filter in the directory (and its
        /// sub directories unless told otherwise), as long as someone subscribes.
        /// </summary>
        public static IObservable<FileSystemEventArgs> WatchDir(this string directory, string filter, bool includeSubdirectories = true)
        {
            return Observable.Create<FileSystemEventArgs>(observer =>
            {
                if (!Directory.Exists(directory))
                    return () => { };

                var watcher = new FileSystemWatcher(directory, filter)
                {
                    IncludeSubdirectories = includeSubdirectories,
                    NotifyFilter = NotifyFilters.FileName | NotifyFilters.DirectoryName | NotifyFilters.LastWrite | NotifyFilters.Size
                };
                FileSystemEventHandler onChange = (s, e) => observer.OnNext(e);
                RenamedEventHandler onRename = (s, e) => observer.OnNext(e);
                watcher.Created += onChange;
                watcher.Changed += onChange;
                watcher.Deleted += onChange;
                watcher.Renamed += onRename;
                watcher.EnableRaisingEvents = true;
                return () =>
                {
                    watcher.EnableRaisingEvents = false;
                    watcher.Dispose();
                };
            });
        }
    }
}
