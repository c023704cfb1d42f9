// Stand-in for ImmutableObjectGraph's ImmutableDeque (package not served): the spine handed to the
// lookup-table fixup, read from head (the top of the stack it was made from) to tail.
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

namespace ImmutableObjectGraph
{
    public sealed class ImmutableDeque<T> : IEnumerable<T>
    {
        private readonly ImmutableList<T> items;

        internal ImmutableDeque(ImmutableList<T> items) => this.items = items;

        public static ImmutableDeque<T> Empty { get; } = new ImmutableDeque<T>(ImmutableList<T>.Empty);

        public bool IsEmpty => items.IsEmpty;

        public T PeekHead() => items[0];

        public T PeekTail() => items[items.Count - 1];

        public ImmutableDeque<T> DequeueHead() => new ImmutableDeque<T>(items.RemoveAt(0));

        public ImmutableDeque<T> EnqueueTail(T value) => new ImmutableDeque<T>(items.Add(value));

        public IEnumerator<T> GetEnumerator() => items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public static class ImmutableDeque
    {
        public static ImmutableDeque<T> Create<T>(ImmutableStack<T> stack) => new ImmutableDeque<T>(ImmutableList.CreateRange(stack));
    }
}
