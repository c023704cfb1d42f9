using System;

namespace VL.Core.EditorAttributes
{
    /// <summary>
    /// The default value of a property, kept encoded (text, or XML for values without a text form).
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter, AllowMultiple = false)]
    public sealed class DefaultAttribute : Attribute
    {
        public DefaultAttribute(string encodedValue)
        {
            EncodedValue = encodedValue;
        }

        public string EncodedValue { get; }

        public object GetValue(Type type, NodeContext nodeContext) => AttributeHelpers.DecodeValue(EncodedValue, type, nodeContext);

        public static Optional<string> ComputeEncodedValue(object value, NodeContext nodeContext, Type type)
        {
            if (value is null)
                return default;
            var content = nodeContext.AppHost.SerializationService.Serialize(nodeContext, value, type);
            return content?.ToString();
        }
    }
}
