using System;

namespace VL.Core.EditorAttributes
{
    /// <summary>
    /// The smallest value an editor lets a property take, kept as text.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter, AllowMultiple = false)]
    public sealed class MinAttribute : Attribute
    {
        public MinAttribute(string encodedValue)
        {
            EncodedValue = encodedValue;
        }

        /// <summary>A value of the patch (a number, a time span …), kept as its invariant text.</summary>
        public MinAttribute(object value) : this(System.Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture))
        {
        }

        public string EncodedValue { get; }

        public object GetValue(Type type) => AttributeHelpers.DecodeValue(EncodedValue, type, NodeContext.CurrentRoot);
    }
}
