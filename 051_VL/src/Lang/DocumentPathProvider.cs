/*
 * Works out base directories for the documents and packages of a VL session. The constructor fixes
 * AppBasePath once, from the location of the entry assembly. GetDocumentBasePath reads the
 * session's current solution on every call. It checks the loaded documents by serialized id first,
 * then the source maps of the compiled packages, and returns null when neither matches.
 * GetPackagePath looks the id up in the session's local packages.
 */
using System.IO;
using System.Reflection;
using VL.Core;
using VL.Model;

namespace VL.Lang
{
    /// <summary>
    /// A path provider for running documents
    /// </summary>
    sealed class DocumentPathProvider : IPathProvider
    {
        readonly VLSession Session;

        public DocumentPathProvider(VLSession session)
        {
            Session = session;
            // GetEntryAssembly can return null, for example when called from unmanaged code, so
            // the executing assembly's location is used instead.
            var appAssembly = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();
            AppBasePath  = Path.GetDirectoryName(appAssembly.Location);
        }

        public string AppBasePath { get; }

        public string? GetDocumentBasePath(UniqueId documentId)
        {
            var solution = Session.CurrentSolution;

            // Use the path of a loaded document if it matches the requested documentId
            var solutionId = documentId.DocumentId;

            foreach (var document in solution.Documents)
            {
                if (document.SerializedId == solutionId)
                    return Path.GetDirectoryName(document.FilePath);
            }

            // Otherwise see if the document is in one of the packages
            foreach (var package in solution.Compilation.CompiledPackages)
            {
                if (package.Sources.TryGetValue(solutionId, out var source))
                {
                    var sourceFilePath = Path.GetDirectoryName(package.FilePath);
                    // Package sources are relative to the package file's directory; a package at
                    // P/pkg with source sub/Doc.vl yields P/sub.
                    return Path.GetDirectoryName(Path.Combine(sourceFilePath, source));
                }
            }

            return null;
        }

        public string? GetPackagePath(string packageId)
        {
            if (Session.PackageProvider.LocalPackages.TryGetValue(packageId, out var packageInfo))
                return packageInfo.PackagePath;

            return null;
        }
    }
}
