/*
 * A package counts as a VL package when it has a document file. The package for a file path is
 * resolved once through the session's package provider and cached, including null misses, in a
 * shared immutable dictionary.
 */
using System.Collections.Immutable;
using VL.Lang.Packages;


namespace VL.Model
{
    public static class PackageExtensions
    {
        public static bool IsVlPackage(this PackageInfo package) => package?.DocumentFile != null;

        static ImmutableDictionary<string, PackageInfo> FPackageForDocument = ImmutableDictionary<string, PackageInfo>.Empty;

        public static PackageInfo FindPackageForDocumentCached(this string filePath)
        {
            return ImmutableInterlocked.GetOrAdd(ref FPackageForDocument, filePath, a =>
            {
                if (VLSession.Instance.PackageProvider.TryGetPackageWithFile(a, out var package))
                    return package;

                return null;
            });
        }
    }
}
