/*
 * Checks that a host's default value follows the type asked for: a type's [CreateDefault] factory,
 * the shared empty spread, an empty string, zero, or null for a class without one.
 */
using VL.Core.CompilerServices;
using VL.Lib.Collections;
using Xunit;

namespace VL.Core.Tests
{
    public class DefaultValueTests
    {
        public sealed class Counter
        {
            public int Start;

            [CreateDefault]
            public static Counter CreateDefault() => new Counter { Start = 5 };
        }

        [Fact]
        public void DefaultFollowsTheType()
        {
            using var host = new TestHost();

            Assert.Equal(5, host.GetDefaultValue<Counter>().Start);
            Assert.Same(Spread<int>.Empty, host.GetDefaultValue<Spread<int>>());
            Assert.Equal("", host.GetDefaultValue<string>());
            Assert.Equal(0f, host.GetDefaultValue<float>());
            // A class with no [CreateDefault] factory gets null.
            Assert.Null(host.GetDefaultValue<TestHost>());
        }
    }
}
