using System;

namespace VL.Core.EditorAttributes
{
    /// <summary>
    /// The largest value an editor lets a property take, kept as text.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter, AllowMultiple = false)]
    public sealed class MaxAttribute : Attribute
    {
        public MaxAttribute(string encodedValue)
        {
            EncodedValue = encodedValue;
        }

        public string EncodedValue { get; }

        public object GetValue(Type type) => AttributeHelpers.DecodeValue(EncodedValue, type, NodeContext.CurrentRoot);
    }
}
