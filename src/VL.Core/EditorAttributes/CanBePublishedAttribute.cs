using System;

namespace VL.Core.EditorAttributes
{
    /// <summary>
    /// Whether a property may be published (exposed to other programs, e.g. over the network).
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter, AllowMultiple = false)]
    public sealed class CanBePublishedAttribute : Attribute
    {
        public CanBePublishedAttribute(bool canBePublished)
        {
            CanBePublished = canBePublished;
        }

        public bool CanBePublished { get; }
    }
}
