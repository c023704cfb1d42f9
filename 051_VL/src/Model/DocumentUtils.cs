using Microsoft.CodeAnalysis;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.IO;
using System.Linq;
using System.Runtime.Caching;
using System.Security.Cryptography;
using System.Xml;
using VL.Lang;
using System.Text.Json;
using static VL.Lang.XmlUtils;

namespace VL.Model
{
    class DocumentUtils
    {
        private static readonly ObjectCache s_pathInfoCache = new MemoryCache("PathInfo");

        public static bool Exists(string file) => GetPathInfo(file).Exists;

        public static bool IsReadOnly(string file) => GetPathInfo(file).IsReadOnly;

        /// <summary>
        /// Results are cached per path and dropped when the file changes, so repeated checks avoid
        /// disk access.
        /// </summary>
        static PathInfo GetPathInfo(string file)
        {
            if (!(s_pathInfoCache[file] is PathInfo pathInfo))
            {
                // Mono's HostFileChangeMonitor refuses a path whose folder does not exist (so a boygroup client's
                // \\host\boygroup\ documents on Linux): no file lies there.
                if (!Directory.Exists(Path.GetDirectoryName(file)))
                    return new PathInfo(false, false);

                var policy = new CacheItemPolicy
                {
                    ChangeMonitors =
                    {
                        new HostFileChangeMonitor(new[] { file })
                    }
                };

                var exists = File.Exists(file);
                // Read-only is only checked when the file exists; a missing file is never
                // read-only.
                var isReadOnly = exists && (File.GetAttributes(file) & FileAttributes.ReadOnly) != 0;                
                pathInfo = new PathInfo(exists, isReadOnly);

                s_pathInfoCache.Set(file, pathInfo, policy);
            }
            return pathInfo;
        }

        private record PathInfo(bool Exists, bool IsReadOnly);

        /// <summary>
        /// Computes a hash from the file and all its project dependencies
        /// </summary>
        public static string GetHash(FileInfo document)
        {
            var queue = new Queue<FileInfo>();
            var processed = new HashSet<string>();
            var hashBytes = new List<byte>();
            using (var md5Hash = MD5.Create())
            {
                queue.Enqueue(document);

                while (queue.Count > 0)
                {
                    var nextDoc = queue.Dequeue();
                    if (processed.Add(nextDoc.FullName) && nextDoc.Exists)
                    {
                        using (var stream = File.OpenRead(nextDoc.FullName))
                        {
                            // the hash of the file
                            hashBytes.AddRange(md5Hash.ComputeHash(stream));

                            // use the same stream to compute the hash of dependencies
                            stream.Position = 0;
                            using (var reader = XmlReader.Create(stream))
                            {
                                while (reader.TryRead())
                                {
                                    if (reader.NodeType == XmlNodeType.Element)
                                    {
                                        // Steps into the root element so its children are read;
                                        // other elements are skipped whole.
                                        if (reader.Name == nameof(Document))
                                            continue;

                                        if (reader.Name == nameof(DocumentDependency))
                                        {
                                            if (reader.MoveToAttribute("Location"))
                                            {
                                                var location = reader.Value;
                                                var fullLocation = GetFilePath(nextDoc.DirectoryName, location);
                                                if (fullLocation != null && File.Exists(fullLocation))
                                                queue.Enqueue(new FileInfo(fullLocation));
                                            }
                                        }
                                        else
                                            reader.Skip();
                                    }
                                }
                            }
                        }
                    }
                }

                return Convert.ToBase64String(md5Hash.ComputeHash(hashBytes.ToArray()));
            }
        }

        /// <summary>
        /// Combines the base path with the location and returns the full location path. Will return null if location is not a valid path.
        /// </summary>
        public static string GetFilePath(string basePath, string location)
        {
            // Locations use '/' and are turned into the platform separator.
            if (Path.DirectorySeparatorChar != '/')
                location = location.Replace('/', Path.DirectorySeparatorChar);

            // Authored by humans and located on that machins
            if (location.StartsWith("."))
            {
                // Not 100% sure if this is able to handle errors - therefore try catch
                try
                {
                    return Path.GetFullPath(Path.Combine(basePath, location));
                }
                catch (Exception)
                {
                    return null;
                }
            }
            // Custom path?
            else
                return location;
        }
    }
}
