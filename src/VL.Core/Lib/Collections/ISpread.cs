using System;
using System.Collections;

namespace VL.Lib.Collections
{
    /// <summary>
    /// A spread whose item type is known only at run time.
    /// </summary>
    public interface ISpread : IEnumerable
    {
        Type ElementType { get; }

        int Count { get; }

        object GetItem(int index);

        ISpreadBuilder ToBuilder();
    }

    /// <summary>
    /// A spread builder whose item type is known only at run time.
    /// </summary>
    public interface ISpreadBuilder
    {
        int Count { get; }

        void Add(object item);

        ISpread ToSpread();
    }
}
