/*
 * Implements IFileSystem on top of a remote IFileSystemService. Queries and directory creation are
 * forwarded to the service, reads fetch a whole file through it, and writes go through
 * BoygroupStream, which queues copied buffers on a channel that a background task sends as chunks
 * on a client stream. Watching is local: Watch hands out one Subject per directory, filter and
 * recursion key, and subscribers only hear of changes when NotifyFileChanged is called with a
 * path, which is checked against every key. Deleting files is not supported.
 */
using System.Collections.Concurrent;
using System.IO;
using System.Reactive.Disposables;
using System.Reactive.Subjects;
using System.Text.RegularExpressions;
using System.Threading.Channels;
using CommunityToolkit.HighPerformance.Buffers;
using Grpc.Core;
using MagicOnion;
using MagicOnion.Client;
using VL.Core;

namespace FENROLIO.Boygroup;

internal class BoygroupFileSystem : IFileSystem
{
    private readonly IFileSystemService fileSystemService;
    /// <summary>
    /// Repeated Watch calls with equal keys share one subject, so every subscriber to that key sees
    /// the same notifications.
    /// </summary>
    private readonly ConcurrentDictionary<WatchRequest, Subject<string>> watchSubjects = new();

    public BoygroupFileSystem(IFileSystemService fileSystemService)
    {
        this.fileSystemService = fileSystemService;
    }

    /// <summary>
    /// Pushes filePath to every watch whose directory and filter match, comparing
    /// case-insensitively. For example, a recursive watch on C:\proj accepts changes in C:\proj
    /// (equal directory) and C:\proj\sub (prefix C:\proj\), but not C:\project, because the prefix
    /// ends in a separator.
    /// </summary>
    internal void NotifyFileChanged(string filePath)
    {
        // GetDirectoryName yields null for a root path; the empty string then only matches a watch
        // whose directory is also empty.
        var changedDirectory = Path.GetDirectoryName(filePath) ?? string.Empty;
        var fileName = Path.GetFileName(filePath);

        // Enumerating a ConcurrentDictionary does not throw if Watch adds entries at the same
        // time, though a watch added mid-loop may or may not be seen.
        foreach (var w in watchSubjects)
        {
            var key = w.Key;

            // Check if this file is in the watched directory or its subdirectories
            if (key.IncludeSubdirectories)
            {
                if (!changedDirectory.StartsWith(key.DirectoryWithSeparator, StringComparison.OrdinalIgnoreCase) &&
                    !string.Equals(changedDirectory, key.Directory, StringComparison.OrdinalIgnoreCase))
                    continue;
            }
            else
            {
                if (!string.Equals(key.Directory, changedDirectory, StringComparison.OrdinalIgnoreCase))
                    continue;
            }

            // Check if the file matches the filter pattern
            if (!MatchesFilter(fileName, key.Filter))
                continue;

            // Exceptions from OnNext, including those thrown by subscribers, are swallowed so the
            // remaining watches are still notified.
            try
            {
                w.Value.OnNext(filePath);
            }
            catch (Exception)
            {
                // Subject might be disposed, just ignore
            }
        }

        // Null, empty, *.* and * accept any name. Anything else becomes an anchored regex where *
        // is any run of characters and ? is one character. For example, *.vl becomes ^.*\.vl$,
        // which matches a.VL but not a.vlx.
        bool MatchesFilter(string fileName, string filter)
        {
            if (string.IsNullOrEmpty(filter) || filter == "*.*" || filter == "*")
                return true;

            // Convert filter to regex (simple wildcard support)
            var pattern = "^" + Regex.Escape(filter)
                .Replace("\\*", ".*")  // Now * becomes .*
                .Replace("\\?", ".") + "$"; // Now ? becomes .

            return Regex.IsMatch(fileName, pattern, RegexOptions.IgnoreCase);
        }
    }

    public async ValueTask<string> CreateDirectoryAsync(string directoryPath) =>
        await fileSystemService.CreateDirectoryAsync(directoryPath);

    public ValueTask DeleteFileAsync(string filePath) => throw new NotSupportedException();

    /// <summary>
    /// The service returns the full list before anything is yielded, so enumeration starts only
    /// after the remote call completes.
    /// </summary>
    public async IAsyncEnumerable<string> EnumerateFilesAsync(string directory, string pattern, EnumerationOptions options)
    {
        var files = await fileSystemService.EnumerateFilesAsync(directory, pattern, options);
        foreach (var file in files)
            yield return file;
    }

    public async ValueTask<bool> FileExistsAsync(string filePath) =>
        await fileSystemService.FileExistsAsync(filePath);

    public async ValueTask<bool> DirectoryExistsAsync(string directoryPath) =>
        await fileSystemService.DirectoryExistsAsync(directoryPath);

    /// <summary>
    /// Only three mode and access pairs are accepted. Create with ReadWrite still yields the
    /// write-only BoygroupStream, whose CanRead is false.
    /// </summary>
    public ValueTask<Stream> OpenAsync(string filePath, FileStreamOptions options) => options.Mode switch
    {
        FileMode.Create when options.Access == FileAccess.Write =>
            OpenWriteAsync(filePath),
        FileMode.Create when options.Access == FileAccess.ReadWrite =>
            OpenWriteAsync(filePath), // Create file for read-write access
        FileMode.Open when options.Access == FileAccess.Read =>
            OpenReadAsync(filePath),
        _ => throw new NotSupportedException($"The combination of FileMode {options.Mode} and FileAccess {options.Access} is not supported.")
    };

    /// <summary>
    /// Passes the remote streaming result to FileSystemService.ReadAllBytesAsync and returns the
    /// stream it produces; the streaming result is disposed once that call has completed.
    /// </summary>
    public async ValueTask<Stream> OpenReadAsync(string filePath)
    {
        using var streamingResult = await fileSystemService.GetFileAsync(filePath);

        return await FileSystemService.ReadAllBytesAsync(streamingResult);
    }

    /// <summary>
    /// Each call opens a new client-streaming upload; the file path travels only in its first
    /// chunk.
    /// </summary>
    public async ValueTask<System.IO.Stream> OpenWriteAsync(string filePath) =>
        new BoygroupStream(await fileSystemService.WriteFileAsync(), filePath);

    public IObservable<string> Watch(string directory, string filter = "*.*", bool includeSubdirectories = false)
    {
        // Normalize directory path to ensure consistent separators
        var normalizedDirectory = directory.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);

        var key = new WatchRequest(normalizedDirectory, filter, includeSubdirectories);

        return watchSubjects.GetOrAdd(key, _ => new Subject<string>());
    }

    private record struct WatchRequest(string Directory, string Filter, bool IncludeSubdirectories)
    {
        public string DirectoryWithSeparator { get; } = Directory.EndsWith(Path.DirectorySeparatorChar)
            ? Directory
            : Directory + Path.DirectorySeparatorChar;
    }

    /// <summary>
    /// TotalSize is the running byte count after this write, not the length of this buffer.
    /// </summary>
    private record struct WriteRequest(MemoryOwner<byte> BufferOwner, int TotalSize);

    /// <summary>
    /// Write copies each buffer and queues it without waiting. A single background worker sends the
    /// queued buffers in order, and Dispose completes the queue and then waits for the upload.
    /// </summary>
    private sealed class BoygroupStream : System.IO.Stream
    {
        private readonly MagicOnion.ClientStreamingResult<Chunk, bool> clientStream;
        private readonly Channel<WriteRequest> writeChannel;
        private readonly Task writeWorker;
        private readonly string filePath;
        private int totalBytesWritten;
        private bool disposed;

        public BoygroupStream(MagicOnion.ClientStreamingResult<Chunk, bool> clientStream, string filePath)
        {
            this.clientStream = clientStream;
            this.filePath = filePath;
            // Unbounded, so Write never blocks for lack of space; the worker is the only reader,
            // while several threads may write.
            writeChannel = Channel.CreateUnbounded<WriteRequest>(new UnboundedChannelOptions
            {
                SingleReader = true,
                SingleWriter = false
            });
            writeWorker = Task.Run(ProcessWritesAsync);
        }

        private async Task ProcessWritesAsync()
        {
            var isFirst = true;

            await foreach (var request in writeChannel.Reader.ReadAllAsync())
            {
                // The pooled buffer is returned only after WriteAsync for its chunk has been
                // awaited.
                using var bufferOwner = request.BufferOwner;
                // Only the first chunk names the target file. For example, writes of 10 and 5
                // bytes send (10 bytes, total 10, path) and then (5 bytes, total 15).
                var chunk = isFirst
                    ? new Chunk(bufferOwner.Memory, request.TotalSize, filePath)
                    : new Chunk(bufferOwner.Memory, request.TotalSize);
                isFirst = false;

                await clientStream.RequestStream.WriteAsync(chunk);
            }

            // Reached once Dispose completes the channel. Completing the request stream lets the
            // server reply, and awaiting ResponseAsync raises any call failure in the worker.
            await clientStream.RequestStream.CompleteAsync();
            await clientStream.ResponseAsync;
        }

        public override bool CanRead => false;
        public override bool CanSeek => false;
        public override bool CanWrite => true;

        public override long Length => throw new NotSupportedException();

        public override long Position
        {
            // Counts bytes accepted by Write, which may not have been sent yet.
            get => totalBytesWritten;
            set => throw new NotSupportedException();
        }

        public override void Flush()
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && !disposed)
            {
                disposed = true;
                writeChannel.Writer.Complete();

                // Waits up to five seconds for the worker. If the worker finishes first, its
                // exception, if any, is rethrown here; otherwise Dispose returns while the upload
                // may still be running.
                if (Task.WaitAny([writeWorker, Task.Delay(TimeSpan.FromSeconds(5))]) == 0)
                {
                    // Propagate any exception from the worker
                    writeWorker.GetAwaiter().GetResult();
                }
            }

            base.Dispose(disposing);
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            throw new NotSupportedException();
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            throw new NotSupportedException();
        }

        public override void SetLength(long value)
        {
            throw new NotSupportedException();
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            if (count == 0) return;
            // A zero-length write returns before this check, so it succeeds even after Dispose.
            if (disposed) throw new ObjectDisposedException(nameof(BoygroupStream));

            // The data is copied because the caller may reuse buffer as soon as Write returns,
            // while sending happens later on the worker.
            var owner = MemoryOwner<byte>.Allocate(count);
            buffer.AsSpan(offset, count).CopyTo(owner.Span);

            totalBytesWritten += count;
            var request = new WriteRequest(owner, totalBytesWritten);

            // TryWrite fails only once the writer has been completed; the buffer is then released
            // here because the worker will never receive it.
            if (!writeChannel.Writer.TryWrite(request))
            {
                owner.Dispose();
                throw new InvalidOperationException("Failed to queue write request");
            }
        }
    }
}
