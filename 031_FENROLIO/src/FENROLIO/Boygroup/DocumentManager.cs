using System;
using System.Buffers;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Collections.Immutable;
using System.IO;
using System.Threading.Tasks;

using VL.Model;
using VL.Model.Internal;
using VL.UI.Forms;
using VL.Lang;
using System.Threading;
using Grpc.Core;
using VL.Core;
using System.Linq;
using MagicOnion;
using MagicOnion.Server;
using MessagePack;
using Document = VL.Model.Internal.Document;

namespace FENROLIO.Boygroup
{
    public sealed class DocumentManager
    {
        readonly SessionManager sessionManager;
        readonly string workingDirectory;

        /// <summary>
        /// Keys compare case-insensitively, so differently cased spellings of one path share a
        /// single baseline.
        /// </summary>
        readonly ConcurrentDictionary<string, (Document originalDocument, string hashCode)> baselineDocuments = 
            new (StringComparer.OrdinalIgnoreCase);

        ImmutableDictionary<string, string> normalizedSearchPaths = ImmutableDictionary<string, string>.Empty;

        internal DocumentManager(SessionManager sessionManager, string workingDirectory, bool isServer)
        {
            this.sessionManager = sessionManager;
            this.workingDirectory = BoygroupUtils.NormalizeWorkingDirectory(workingDirectory);

            // Fires during package / patch load from disc and after VL boygroup UI save 
            Document.DocumentDeserialized += Document_DocumentDeserialized;

            // Only the server re-baselines after runtime saves. Clients take baselines solely from
            // deserialization.
            if (isServer)
            {
                // Fires after a save operation done by runtime
                Document.DocumentSaved += Document_DocumentSaved;
            }
        }

        public string WorkingDirectory => workingDirectory;

        /// <summary>
        /// Checks if a document path is part of the current working directory and not a used package
        /// </summary>
        public bool IsPartOfWorkingSet(string filePath)
        {
            // Only care about documents inside the working directory
            if (!BoygroupUtils.IsPathInsideWorkingDirectory(workingDirectory, filePath))
                return false;

            // That are not part of packages, that might get re-compiled but are not part of the version controll
            var session = (DevEnvHost)this.sessionManager.Session;
            // A file under any package search path is excluded even though it lies inside the
            // working directory.
            foreach (var p in session.PackageProvider.SearchPaths)
            {
                var normalizedPath = GetNormalizedPath(p);
                if (BoygroupUtils.IsPathInsideWorkingDirectory(normalizedPath, filePath))
                    return false;
            }

            return true;
        }

        string GetNormalizedPath(string path)
        {
            // Optimize for Dictionary lookups (no casing in it)
            return ImmutableInterlocked.GetOrAdd(ref normalizedSearchPaths, path, p => BoygroupUtils.NormalizeWorkingDirectory(p));
        }

        /// <summary>
        /// Returns the baseline document if it is part of the working directory
        /// </summary>
        internal async ValueTask<Document?> GetOrLoadBaselineAsync(string filePath, string hash, IFileSystem fileSystem, Dictionary<string, uint>? idMap = null)
        {
            // Ignore files out of working dir or package dlls in working dir as they do not get changed
            if (!IsPartOfWorkingSet(filePath))
                return null;

            // Reload from disk when nothing is cached or the cached hash differs from the one the
            // client started with. The hash is checked again below, because the freshly loaded
            // file may still differ.
            if (!baselineDocuments.TryGetValue(filePath, out var document) || document.hashCode != hash)
            {
                using var stream = await fileSystem.OpenReadOrNullAsync(filePath);
                if (stream is null)
                    return null;

                // Deserialize triggers handler of Document_Deserialized => calculates hash => adds to baselineDocuments
                Document.DeserializeFrom(stream, filePath, idMap);

                // The deserialize handler is expected to have stored this entry. If the file is
                // not a .vl file, the indexer throws KeyNotFoundException.
                document = baselineDocuments[filePath];
            }

            // Server disk hash must match the hash client started with!
            if (document.hashCode != hash)
                return null;

            return document.originalDocument;
        }


        internal bool TryGetBaseline(string filePath, out Document document, out string hash)
        {
            if (baselineDocuments.TryGetValue(filePath, out var pair))
            {
                document = pair.originalDocument;
                hash = pair.hashCode;
                return true;
            }

            document = null;
            hash = null;
            return false;
        }

        private void Document_DocumentDeserialized(object sender, (Document Document, Stream Stream) e)
        {
            // On autosave event the tab path is not updated, use the stream instead
            var filePath = (e.Stream as FileStream)?.Name ?? e.Document.FilePath;

            // Only vl documents are interesting in our boygroup use case, no patch cache files
            if (!filePath.EndsWith(".vl", StringComparison.OrdinalIgnoreCase))
                return;

            // Skip files that are not part of our working directory
            if (!IsPartOfWorkingSet(filePath))
                return;

            HashAndUpdate(e.Document, e.Stream, filePath);
        }

        /// <summary>
        /// The saved file is read back as the new baseline, as on load and as the clients read it: the document in memory
        /// holds more than its file (debug modes, the bounds the view gives), which the diffs must carry as after a load.
        /// Its elements keep their identities (as a document's reload does), so the diffs match them.
        /// </summary>
        private void Document_DocumentSaved(object sender, (Document Document, Stream Stream) e)
        {
            var filePath = (e.Stream as FileStream)?.Name ?? e.Document.FilePath;
            if (!IsPartOfWorkingSet(filePath))
                return;

            var idMap = new Dictionary<string, uint>();
            foreach (VL.Model.Internal.Element element in ImmutableObjectGraph.RecursiveTypeExtensions.GetSelfAndDescendents(e.Document))
                if (element.SerializedId != null && !idMap.ContainsKey(element.SerializedId))
                    idMap.Add(element.SerializedId, element.Identity);

            e.Stream.Position = 0;
            // Raises DocumentDeserialized, whose handler stores the baseline with its hash.
            Document.DeserializeFrom(e.Stream, filePath, idMap);
        }

        private void HashAndUpdate(Document document, Stream stream, string filePath)
        {
            // Move to the beginning of the stream (seems to be at the end after DocumentSaved event)
            stream.Position = 0;
            var hashCode = BoygroupUtils.GetHashCode(stream);
            // A later deserialize or save of the same path replaces the baseline, so the entry
            // always reflects the last known disk content.
            baselineDocuments[filePath] = (document, hashCode);
        }
    }

    /// Note:
    /// The client calls File.ReadAllBytes()
    /// But the server can not access the file in the same way
    /// The server tracks if a baseline file changes in order to create incremental updates
    /// => must use language client/server api to read/write
    ///
    /// Whenever there is an update on the server live-coding the server can just call File.ReadAllBytes
    /// As the runtime is local to it the has full control

    public sealed class FileSystemService : ServiceBase<IFileSystemService>, IFileSystemService
    {
        readonly BoygroupContext context;
        readonly string workingDirectory;

        public FileSystemService(BoygroupContext context)
        {
            this.context = context;
            this.workingDirectory = context.WorkingDirectory;
        }

        public async UnaryResult<bool> FileExistsAsync(string filePath)
        {
            var absPath = ToAbsolutePath(filePath);

            var solution = ((DevEnvHost)context.Session).CurrentSolution;
            // Documents open in the current solution count as existing even when they are not yet
            // on disk.
            if (solution.DocumentMap.ContainsKey(absPath))
                return true;
 
            return System.IO.File.Exists(absPath);
        }

        public async UnaryResult<bool> DirectoryExistsAsync(string directoryPath)
        {
            return Directory.Exists(ToAbsolutePath(directoryPath));
        }

        public async UnaryResult<string> CreateDirectoryAsync(string directoryPath)
        {
            var absPath = ToAbsolutePath(directoryPath);
            Directory.CreateDirectory(absPath);
            return absPath;
        }

        public async Task<ServerStreamingResult<Chunk>> GetFileAsync(string filePath)
        {
            var absPath = ToAbsolutePath(filePath);
            var dst = GetServerStreamingContext<Chunk>();

            using var fileStream = File.OpenRead(absPath);
            return await WriteToAsync(fileStream, dst);
        }

        /// <summary>
        /// Writes a file from the client to the server
        /// </summary>
        public async Task<ClientStreamingResult<Chunk, bool>> WriteFileAsync()
        {
            var stream = GetClientStreamingContext<Chunk, bool>();
            string? localPath = null;
            FileStream? fileStream = null;

            try
            {
                await foreach (var chunk in stream.ReadAllAsync())
                {
                    // Only the first chunk names the target file, and later chunks are appended to
                    // the stream it opens. A stream with no chunks creates no file and still
                    // reports true.
                    if (localPath == null)
                    {
                        if (string.IsNullOrEmpty(chunk.FilePath))
                            throw new ArgumentException("First chunk must contain the file path");

                        localPath = ToAbsolutePath(chunk.FilePath);

                        var directory = Path.GetDirectoryName(localPath);
                        if (!string.IsNullOrEmpty(directory))
                            Directory.CreateDirectory(directory);

                        // File.Create truncates an existing file, so a partly sent upload leaves a
                        // shortened file behind.
                        fileStream = File.Create(localPath);
                    }

                    if (chunk.Data.Length > 0)
                        await fileStream.WriteAsync(chunk.Data);
                }

                return stream.Result(true);
            }
            finally
            {
                // The stream is disposed on success and on failure alike, so a failed upload never
                // keeps the file locked.
                fileStream?.Dispose();
            }
        }

        public async UnaryResult<string> GetHashCodeAsync(string filePath)
        {
            var absPath = ToAbsolutePath(filePath);

            // A missing file yields an empty string instead of an exception, and callers can treat
            // that as "no hash".
            if (!System.IO.File.Exists(absPath))
                return string.Empty;

            using var stream = File.OpenRead(absPath);
            return await BoygroupUtils.GetHashCodeAsync(stream);
        }

        /// <summary>
        /// Writes the stream from the left to the ServerStreamingContext based right.
        /// </summary>
        public static async Task<ServerStreamingResult<Chunk>> WriteToAsync(Stream src, ServerStreamingContext<Chunk> dst)
        {
            // Every chunk carries the full file length so the receiver can size or track progress.
            // The cast to int overflows for files of 2 GiB or more.
            int totalSize = (int)src.Length;

            // Double buffer that are reused for reading (no GC massacre)
            using var bufferOwnerA = MemoryPool<byte>.Shared.Rent(1 << 20); 
            using var bufferOwnerB = MemoryPool<byte>.Shared.Rent(1 << 20);
            Memory<byte> bufferA = bufferOwnerA.Memory;
            Memory<byte> bufferB = bufferOwnerB.Memory;

            int read = await src.ReadAsync(bufferA);
            // Each pass sends the chunk just filled while the next read fills the other buffer, so
            // one read is always in flight with one send. A read returning 0 ends the loop, so an
            // empty file sends no chunk at all.
            while (read > 0)
            {
                // Transmit the just completed µ-batch, 1 MiB payload at most
                var chunk = new Chunk(bufferA[..read], totalSize);

                // Initiate the NEXT disk read operation simultaneously while the previous chunk is sent
                // Start preloading the data that is sent in the next iteration
                // Note: We can’t await it because we must respect FIFO of data delivery
                var readTask = src.ReadAsync(bufferB);

                await dst.WriteAsync(chunk);

                // We must wait for all data to be read from disk before sending
                read = await readTask;

                (bufferB, bufferA) = (bufferA, bufferB);
            }

            return dst.Result();
        }        
        
        public static async Task<MemoryStream> ReadAllBytesAsync(ServerStreamingResult<Chunk> src, CancellationToken cancellationToken = default)
        {
            var ms = new MemoryStream();

            await foreach (var chunk in src.ResponseStream.ReadAllAsync(cancellationToken))
            {
                await ms.WriteAsync(chunk.Data, cancellationToken);
            }

            // The stream is rewound so callers can read from the start without seeking.
            ms.Position = 0;
            return ms;
        }

        public async UnaryResult<string[]> EnumerateFilesAsync(string directory, string searchPattern, EnumerationOptions options)
        {
            var absPath = ToAbsolutePath(directory);
            return Directory.EnumerateFiles(absPath, searchPattern, options).Select(ToRelativePath).ToArray();
        }

        string ToAbsolutePath(string filePath)
        {
            // Relative input resolves against the working directory and absolute input is kept as
            // is. Either way the result must pass the containment check, so "..\x" or "C:\x" is
            // rejected with ArgumentException.
            var absPath = Path.GetFullPath(filePath, workingDirectory);

            if (!IsInsideWorkingDirectory(absPath))
                throw new ArgumentException("File path is outside of working directory", nameof(filePath));

            return absPath;
        }

        private bool IsInsideWorkingDirectory(string absPath)
        {
            // A relative path that climbs out with ".." or stays rooted (another drive) lies
            // outside. Checking both separator kinds covers paths that mix '/' and '\'.
            var relative = Path.GetRelativePath(workingDirectory, absPath);
            if (Path.IsPathRooted(relative))
                return false;

            return relative != ".."
                && !relative.StartsWith(".." + Path.DirectorySeparatorChar, StringComparison.Ordinal)
                && !relative.StartsWith(".." + Path.AltDirectorySeparatorChar, StringComparison.Ordinal);
        }

        string ToRelativePath(string localPath)
        {
            return BoygroupUtils.ToRelativePath(workingDirectory, localPath);
        }
    }

    [MessagePackObject]
    public record ModelUpdate(
        [property: Key(0)] SolutionUpdateKind UpdateKind,
        [property: Key(1)] ImmutableArray<DocumentState> ChangedDocuments);

    [MessagePackObject]
    public record DocumentState(
        [property: Key(0)] string FilePath,
        [property: Key(1)] string Hash,
        [property: Key(2)] bool IsRoot,
        // Note before the diffs were object the base for polymorphism but it makes life so much easier by just having rich data
        [property: Key(3)] ImmutableArray<ElementDiffRaw> Diffs);

    [MessagePackObject]
    public record ElementDiffRaw(
        [property: Key(0)] DiffType Type,
        [property: Key(1)] ImmutableList<string> Path,
        [property: Key(2)] string NewElementAsXml,
        [property: Key(3)] List<string> ChangedProperties,
        [property: Key(4)] ImmutableArray<string> NewChildOrder);

    [MessagePackObject]
    public record PadEvent(
        [property: Key(0)] string FilePath,
        [property: Key(1)] string PadId,
        [property: Key(2)] object Value,
        [property: Key(3)] bool IsBang,
        [property: Key(4)] bool IsDown);
}
