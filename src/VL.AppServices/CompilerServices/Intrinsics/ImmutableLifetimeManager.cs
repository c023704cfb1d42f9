using System;
using System.Collections.Generic;
using VL.Core;

namespace VL.AppServices.CompilerServices.Intrinsics
{
    /// <summary>
    /// The older generation's lifetime manager (a class; null stands for "no items yet"): keeps the
    /// states of a loop's iterations alive across updates, as <see cref="LifetimeManager"/> does.
    /// </summary>
    public sealed class ImmutableLifetimeManager : IDisposable
    {
        readonly LifetimeManager manager;

        public ImmutableLifetimeManager(List<object> items)
        {
            manager = new LifetimeManager(items ?? new List<object>());
        }

        public Iterator GetIterator(NodeContext nodeContext) => new Iterator(manager.GetIterator(nodeContext));

        public void Dispose() => manager.Dispose();

        public ref struct Iterator
        {
            LifetimeManager.Iterator iterator;

            public Iterator(LifetimeManager.Iterator iterator)
            {
                this.iterator = iterator;
            }

            public bool MoveNext<T>(out T item) where T : class => iterator.MoveNext(out item);

            public void Add(object item) => iterator.Add(item);

            public void Update(object item) => iterator.Update(item);

            /// <summary>Disposes the items not visited and gives the manager of the visited ones.</summary>
            public ImmutableLifetimeManager Commit() => new ImmutableLifetimeManager(iterator.Commit().Items);
        }
    }
}
