using System;

namespace VL.Core.EditorAttributes
{
    /// <summary>
    /// A tag on a property (properties are found by their tags).
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter, AllowMultiple = true)]
    public sealed class TagAttribute : Attribute
    {
        public TagAttribute(string tagLabel)
        {
            TagLabel = tagLabel;
        }

        public string TagLabel { get; }
    }
}
