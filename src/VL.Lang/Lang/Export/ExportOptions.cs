using System;
using System.Collections.Generic;

namespace VL.Lang.Export
{
    /// <summary>
    /// The settings of an app export (051's AppExporter reads and writes them in the document's
    /// .props file; SolutionBuilder and ProjectBuilder generate and build the solution by them).
    /// </summary>
    public class ExportOptions
    {
        public AssetBehavior AssetBehavior { get; set; }

        public bool CleanBuildDirectory { get; set; }

        public string OutputDirectory { get; set; }

        public RuntimeIdentifier RuntimeIdentifier { get; set; }

        /// <summary>
        /// Package sources written to the exported solution's NuGet.config besides the public feed.
        /// </summary>
        public IEnumerable<string> PackageSources { get; set; } = Array.Empty<string>();

        public bool IgnoreCompileErrors { get; set; }

        public bool IgnoreUnhandledExceptions { get; set; }

        public string ApplicationIcon { get; set; }

        public OutputType OutputType { get; set; }

        public PlatformTarget PlatformTarget { get; set; }

        /// <summary>
        /// The target framework of the exported projects: net48, the framework of the assemblies they reference (this tree
        /// builds every part for net48 and runs it under Mono; RuntimeIdentifier.TargetFramework names net8.0).
        /// </summary>
        public string TargetFramework => "net48";
    }
}
