using System;

namespace VL.AppServices.CompilerServices
{
    /// <summary>
    /// Written into a compiled patch assembly (by the target compilation, one per document): the type that looks up the adaptive nodes of its documents.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class AdaptiveNodeLookupAttribute : Attribute
    {
        public AdaptiveNodeLookupAttribute(Type type)
        {
            Type = type;
        }

        public Type Type { get; }
    }
}
