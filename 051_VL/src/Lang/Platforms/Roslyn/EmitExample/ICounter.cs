/*
 * Describes a counter whose Up returns a new ICounter<T> rather than returning void.
 */
namespace VL.Lang.Platforms.Roslyn.EmitExample
{
    interface ICounter<T>
    {
        ICounter<T> Up();
    }
}
