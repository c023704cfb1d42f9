/*
 * Declares containers that return a child item by unique name and expose an ItemRenamed event.
 */
namespace VL.Core
{
    public interface IIDContainer : IIDItem
    {
        IIDItem this[string uniqueName] { get; }

        event NameChangedHandler ItemRenamed;
    }

    public interface IIDContainer<out T> : IIDItem, IIDContainer where T : IIDItem
    {
        T this[string name] { get; }
    }
}
