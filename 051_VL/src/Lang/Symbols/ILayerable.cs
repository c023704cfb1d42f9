/*
 * Symbol that can be assigned a Layer and exposes its style-defining layer.
 */
namespace VL.Lang.Symbols
{
    public interface ILayerable
    {
        Layer Layer { get; set; }

        Layer StyleDefiningLayer { get; }
    }
}
