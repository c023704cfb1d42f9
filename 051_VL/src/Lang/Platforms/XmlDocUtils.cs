/*
 * Finds the XML documentation file for an assembly. It looks next to the assembly first, then in
 * the .NET reference packs of the first instance that MSBuildLocator reports.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Build.Locator;

namespace VL.Lang.Platforms
{
    static class XmlDocUtils
    {
        /// <summary>
        /// For libs/Foo.dll this looks for Foo.xml in libs first. Because the directories are
        /// produced lazily, the SDK query runs only when that file is missing. The result is null
        /// if no directory has the file.
        /// </summary>
        public static string? GetXmlDocFile(string path)
        {
            var xmlFileName = Path.ChangeExtension(Path.GetFileName(path), ".xml");
            foreach (var dir in DocuLookupDirs(path))
            {
                var xmlFile = Path.Combine(dir, xmlFileName);
                if (File.Exists(xmlFile))
                    return xmlFile;
            }
            return null;
        }

        public static IEnumerable<string> DocuLookupDirs(string assemblyFileName)
        {
            // 1) Lookup in same folder
            yield return Path.GetDirectoryName(assemblyFileName);

            // 2) Lookup in .NET reference packs
            var dotnetSdk = MSBuildLocator.QueryVisualStudioInstances(VisualStudioInstanceQueryOptions.Default).FirstOrDefault();
            if (dotnetSdk is null)
                yield break;

            // Resolves two levels up from MSBuildPath, so <dotnet>/sdk/<version> becomes <dotnet>.
            var dotnetFolder = Path.GetFullPath(Path.Combine("..", ".."), dotnetSdk.MSBuildPath);

            var refsFolder = Path.Combine(dotnetFolder, "packs", "Microsoft.NETCore.App.Ref");
            if (Directory.Exists(refsFolder))
            {
                // Only the first folder matching the major and minor version is used, for example
                // 8.0.* for version 8.0.
                foreach (var dir in Directory.EnumerateDirectories(refsFolder, $"{dotnetSdk.Version.Major}.{dotnetSdk.Version.Minor}.*"))
                {
                    yield return Path.Combine(dir, "ref", "net8.0");
                    break;
                }
            }

            refsFolder = Path.Combine(dotnetFolder, "packs", "Microsoft.WindowsDesktop.App.Ref");
            if (Directory.Exists(refsFolder))
            {
                foreach (var dir in Directory.EnumerateDirectories(refsFolder, $"{dotnetSdk.Version.Major}.{dotnetSdk.Version.Minor}.*"))
                {
                    yield return Path.Combine(dir, "ref", "net8.0");
                    break;
                }
            }
        }
    }
}
