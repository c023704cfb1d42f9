// Stand-in for Stride.Core.Serialization.DataSerializerGlobalAttribute and DataSerializerGenericMode
// (Stride.Core): declares on a factory class which serializer handles which data type.
using System;

namespace Stride.Core.Serialization
{
    public enum DataSerializerGenericMode
    {
        None,
        Type,
        GenericArguments,
        TypeAndGenericArguments,
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class DataSerializerGlobalAttribute : Attribute
    {
        public DataSerializerGlobalAttribute(Type serializerType, Type dataType = null, DataSerializerGenericMode mode = DataSerializerGenericMode.None, bool inherited = false, bool complexSerializer = false)
        {
            SerializerType = serializerType;
            DataType = dataType;
            Mode = mode;
            Inherited = inherited;
            ComplexSerializer = complexSerializer;
        }

        public Type SerializerType { get; }
        public Type DataType { get; }
        public DataSerializerGenericMode Mode { get; }
        public bool Inherited { get; }
        public bool ComplexSerializer { get; }
        public string Profile { get; set; } = "Default";
    }
}
