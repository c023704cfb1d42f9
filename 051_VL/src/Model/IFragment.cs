/*
 * Exposes a fragment's owning patch id plus its enabled and default flags.
 */
namespace VL.Model
{
    public interface IFragment : IElement
    {
        ElementId PatchId { get; }

        bool IsEnabled { get; }

        bool IsDefault { get; }
    }
}
