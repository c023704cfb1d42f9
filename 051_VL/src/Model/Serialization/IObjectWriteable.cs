/*
 * Contract for objects that serialize themselves by writing into a supplied ObjectWriter.
 */
namespace VL.Model.Serialization
{
    public interface IObjectWriteable
    {
        void WriteTo(ObjectWriter writer);
    }
}
