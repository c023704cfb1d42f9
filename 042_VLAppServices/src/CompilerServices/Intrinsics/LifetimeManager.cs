using System.Runtime.CompilerServices;
using VL.Core;

namespace VL.AppServices.CompilerServices.Intrinsics;

// Allows to maintain the lifetime of a dynamic number of items
public readonly record struct LifetimeManager(List<object> Items) : IDisposable
{
    /// <summary>
    /// A default instance has no list, and Dispose then does nothing.
    /// </summary>
    public bool IsDefault => Items == null;

    public void Dispose()
    {
        if (IsDefault)
            return;
        
        foreach (var item in Items)
        {
            TryDispose(item);
        }
        // Cleared after disposing, so copies that share this list do not dispose the items again.
        Items.Clear();
    }

    /// <summary>
    /// Provides update methods
    /// </summary>
    public Iterator GetIterator(NodeContext nodeContext) => new Iterator(this, nodeContext);

    /// <summary>
    /// Creates a new lifetime owner that excludes any non committed deleted items.
    /// </summary>
    /// <param name="iterator"></param>
    public readonly LifetimeManager CommitIterator(ref Iterator iterator) => iterator.Commit();

    public ref struct Iterator
    {
        private readonly LifetimeManager LifetimeManager;
        private readonly NodeContext Context;
        private List<object> Items;
        private int Index;

        public Iterator(LifetimeManager lifetimeManager, NodeContext nodeContext)
        {
            LifetimeManager = lifetimeManager;
            Context = nodeContext;
            Items = lifetimeManager.Items;
            Index = -1;
        }

        void EnsurePrivateCopy()
        {
            // Only the first write copies, because afterwards Items no longer refers to the
            // manager's list. In a mutable context writes go straight into the shared list.
            if (Context.IsImmutable && Items == LifetimeManager.Items)
            {
                // Create a private copy of the list to ensure no other global computation affected
                Items = new List<object>(LifetimeManager.Items.Capacity);
                Items.AddRange(LifetimeManager.Items);
            }
        }

        public bool MoveNext<T>(out T item) where T : class
        {
            if (++Index < Items.Count)
            {
                item = CompilationHelper.Restore<T>(Items[Index], Context);
                return true;
            }
            item = null;
            return false;
        }

        /// <summary>
        /// Takes ownership on any added item which means it will be disposed when the iterator is.
        /// </summary>
        /// <param name="item"></param>
        public void Add(object item)
        {
            EnsurePrivateCopy();
            Items.Add(item);
        }

        /// <summary>
        /// Takes ownership on the updated item which means it will be disposed when the iterator is.
        /// </summary>
        public void Update(object item)
        {
            // Needs a preceding MoveNext that returned true. Items are compared by reference, and
            // the replaced item is not disposed.
            var found = Items[Index];
            if (item != found)
            {
                EnsurePrivateCopy();
                Items[Index] = item;
            }
        }

        /// <summary>
        /// It removes the current item and also disposes it immediately.
        /// </summary>
        public void Remove()
        {
            // Stepping Index back makes the next MoveNext land on the item that moved into this
            // slot.
            var index = Index--;
            EnsurePrivateCopy();
            var item = Items[index];
            Items.RemoveAt(index);
            TryDispose(item);
        }

        public LifetimeManager Commit()
        {
            var numNotVisitedItems = 0;
            // Everything after the last visited index counts as deleted. For example, with 5 items
            // and Index 2, items 3 and 4 are disposed and removed.
            for (var i = Index + 1; i < Items.Count; i++)
            {
                if (Items[i] is IDisposable disposable)
                    disposable.Dispose();
                ++numNotVisitedItems;
            }
            if (numNotVisitedItems > 0)
            {
                EnsurePrivateCopy();
                Items.RemoveRange(Items.Count - numNotVisitedItems, numNotVisitedItems);
            }
            
            // Holds the private copy if one was made, otherwise the same list as before.
            return new LifetimeManager(Items);
        }
    }

    static void TryDispose(object item)
    {
        if (item is IDisposable disposable)
            disposable.Dispose();
    }
}
