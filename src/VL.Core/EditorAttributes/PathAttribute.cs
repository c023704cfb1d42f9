using System;

namespace VL.Core.EditorAttributes
{
    /// <summary>
    /// A path property: whether it names a directory, and the file filter of its file dialog.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter, AllowMultiple = false)]
    public sealed class PathAttribute : Attribute
    {
        public bool IsDirectory { get; set; }

        public string Filter { get; set; }
    }
}
