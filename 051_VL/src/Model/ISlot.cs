/*
 * Read-only slot contract: a named, type-annotated element that holds a compile-time value.
 */
using VL.Core;

namespace VL.Model
{
    public interface ISlot : IElement, ITaggedInfo
    {
        string Name { get; }

        ITypeSymbolReference TypeAnnotation { get; }

        CompileTimeValue Value { get; }
    }
}
