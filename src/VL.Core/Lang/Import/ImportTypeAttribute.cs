using System;

namespace VL.Core.Import
{
    /// <summary>
    /// Imports one type as it is, optionally under another name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ImportTypeAttribute : ImportAttribute
    {
        public ImportTypeAttribute(Type type)
        {
            Type = type;
        }

        public Type Type { get; }

        public string Name { get; set; }

        /// <summary>
        /// Leading part of the type's namespace left out of its category.
        /// </summary>
        public string NamespacePrefixToStrip { get; set; }

        /// <summary>
        /// The compiler's symbol of the type (set when the compiler reads the attribute).
        /// </summary>
        public object OriginalTypeSymbol { get; set; }

        protected override string NamespacePrefix => NamespacePrefixToStrip;
    }
}
