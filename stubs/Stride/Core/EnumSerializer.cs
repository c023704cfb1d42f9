// Stand-in for Stride.Core.Serialization.Serializers.EnumSerializer<T> (Stride.Core): the serializer
// type that factories register for their enums (nothing here serializes through it).
namespace Stride.Core.Serialization.Serializers
{
    public class EnumSerializer<T> where T : struct
    {
    }
}
