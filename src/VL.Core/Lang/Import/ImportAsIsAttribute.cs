using System;

namespace VL.Core.Import
{
    /// <summary>
    /// Imports all public types of the assembly (or of Namespace and below) as they are.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = false)]
    public sealed class ImportAsIsAttribute : ImportAttribute
    {
        public string Namespace { get; set; }

        protected override string NamespacePrefix => Namespace;
    }
}
