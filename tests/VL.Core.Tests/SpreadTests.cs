/*
 * Tests that spreads change only by copy. ToSpread takes a snapshot that later builder adds do not
 * reach, and SetItem returns a new spread. A builder made from a previous spread returns that same
 * instance from Commit when the added items match it.
 */
using System;
using VL.Core.Utils;
using VL.Lib.Collections;
using Xunit;

namespace VL.Core.Tests
{
    public class SpreadTests
    {
        [Fact]
        public void BuilderMakesSpreadThatChangesOnlyByCopy()
        {
            var builder = new SpreadBuilder<int>();
            builder.Add(1);
            builder.AddRange(new[] { 2, 3 });
            var spread = builder.ToSpread();
            // This add happens after ToSpread, so the spread still holds 3 items.
            builder.Add(4);

            Assert.Equal(3, spread.Count);
            Assert.Equal(2, spread[1]);
            var changed = spread.SetItem(1, 20);
            Assert.Equal(2, spread[1]);
            Assert.Equal(new[] { 1, 20, 3 }, changed);
            // Index 3 is past the last item (Count 3) and throws.
            Assert.Throws<IndexOutOfRangeException>(() => spread[3]);
        }

        [Fact]
        public void CommitKeepsPreviousSpreadWhenItemsAreTheSame()
        {
            var previous = Spread.Create(1, 2);

            var same = CollectionBuilders.GetBuilder(previous, 2);
            same.Add(1);
            same.Add(2);
            // Items 1 and 2 match previous in order, so Commit returns previous itself instead of
            // a copy.
            Assert.Same(previous, same.Commit());

            var other = CollectionBuilders.GetBuilder(previous, 2);
            other.Add(1);
            other.Add(3);
            var result = other.Commit();
            Assert.NotSame(previous, result);
            Assert.Equal(new[] { 1, 3 }, result);
        }
    }
}
