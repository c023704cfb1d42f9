using System.Collections.Concurrent;
using System.Collections.Generic;
using Microsoft.Build.Construction;

namespace VL.Core
{
    /// <summary>
    /// What a symbol source gets when an app is exported: the project file being written, its
    /// directory, storage shared by all projects of the solution, and the sources already exported
    /// (so each is exported once).
    /// </summary>
    public sealed class ExportContext
    {
        public ExportContext(ProjectRootElement project, string directory, ConcurrentDictionary<object, object> solutionWideStorage)
        {
            Project = project;
            Directory = directory;
            SolutionWideStorage = solutionWideStorage;
        }

        public ProjectRootElement Project { get; }

        public string Directory { get; }

        public ConcurrentDictionary<object, object> SolutionWideStorage { get; }

        public HashSet<object> Visited { get; } = new HashSet<object>();
    }
}
