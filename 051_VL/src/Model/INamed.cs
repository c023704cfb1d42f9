/*
 * Minimal read-only contract for any model object that carries a string name.
 */
namespace VL.Model
{
    public interface INamed
    {
        string Name { get; }
    }
}
