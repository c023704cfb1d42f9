using System;

namespace VL.AppServices.CompilerServices
{
    /// <summary>
    /// Written into a compiled patch assembly (by the target compilation, one per document): the type holding the adaptive implementations (the document's adaptive pairs) it brings.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class AdaptiveImplementationsAttribute : Attribute
    {
        public AdaptiveImplementationsAttribute(Type type)
        {
            Type = type;
        }

        public Type Type { get; }
    }
}
