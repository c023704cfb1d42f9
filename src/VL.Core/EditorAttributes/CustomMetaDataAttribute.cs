using System;

namespace VL.Core.EditorAttributes
{
    /// <summary>
    /// A key and value of any meaning attached to a property.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter, AllowMultiple = true)]
    public sealed class CustomMetaDataAttribute : Attribute
    {
        public CustomMetaDataAttribute(string key, string value)
        {
            Key = key;
            Value = value;
        }

        public string Key { get; }

        public string Value { get; }
    }
}
