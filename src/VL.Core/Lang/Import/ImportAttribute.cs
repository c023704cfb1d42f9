using System;

namespace VL.Core.Import
{
    /// <summary>
    /// Base of the assembly attributes that import .NET types as they are (without [ProcessNode] etc.):
    /// the category of an imported type is its namespace, with the imported namespace (prefix) replaced
    /// by Category when one is given.
    /// </summary>
    public abstract class ImportAttribute : Attribute
    {
        public string Category { get; set; }

        /// <summary>
        /// The leading part of the namespace that Category replaces (null: none).
        /// </summary>
        protected abstract string NamespacePrefix { get; }

        public string GetCategory(string @namespace)
        {
            var prefix = NamespacePrefix;
            var rest = @namespace;
            if (!string.IsNullOrEmpty(prefix))
            {
                if (rest != prefix && !rest.StartsWith(prefix + ".", StringComparison.Ordinal))
                    return @namespace;
                rest = rest.Substring(prefix.Length).TrimStart('.');
                if (string.IsNullOrEmpty(Category) && !(this is ImportTypeAttribute))
                    return @namespace;
            }
            if (string.IsNullOrEmpty(Category))
                return rest;
            return string.IsNullOrEmpty(rest) ? Category : Category + "." + rest;
        }
    }
}
