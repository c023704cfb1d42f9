/*
 * Two independent read-only contracts, one exposing an integer horizontal offset and one a
 * vertical offset.
 */
namespace VL.Model
{
    public interface IHasXOffset
    {
        int XOffset { get; }
    }

    public interface IHasYOffset
    {
        int YOffset { get; }
    }
}
