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

        /// <summary>A value of the patch (a number, a time span …), kept as its invariant text.</summary>
        public MaxAttribute(object value) : this(System.Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture))
        {
        }

        public string EncodedValue { get; }

        public object GetValue(Type type) => AttributeHelpers.DecodeValue(EncodedValue, type, NodeContext.CurrentRoot);
    }
}
