using System;

namespace VL.Core.Import
{
    /// <summary>
    /// Imports the public types of one namespace (and the namespaces below it) as they are.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ImportNamespaceAttribute : ImportAttribute
    {
        public ImportNamespaceAttribute(string @namespace)
        {
            Namespace = @namespace;
        }

        public string Namespace { get; }

        protected override string NamespacePrefix => Namespace;
    }
}
