using System;

namespace VL.Core.CompilerServices
{
    /// <summary>
    /// Put on an assembly compiled from VL documents: the hash of the sources it was compiled from
    /// (to tell whether it is up to date), the documents' paths relative to the project document and
    /// their ids (the same order in both arrays).
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = false, Inherited = false)]
    public sealed class SourcesAttribute : Attribute
    {
        public SourcesAttribute(string hash, string[] documentPaths, string[] documentIds)
        {
            Hash = hash;
            DocumentPaths = documentPaths;
            DocumentIds = documentIds;
        }

        public string Hash { get; }

        public string[] DocumentPaths { get; }

        public string[] DocumentIds { get; }
    }
}
