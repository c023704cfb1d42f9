/*
 * Checks the fixture group definition's entry list. A default group has an empty value and is
 * invalid. Entries keep first-insertion order and a duplicate is not added twice. A group is valid
 * only while its name is an entry, so removing the entry invalidates it.
 */
using DorneVex;
using Xunit;

namespace Libraries.Tests
{
    public class DorneVexTests
    {
        [Fact]
        public void FixtureGroupsKeepTheOrderTheyWereAddedIn()
        {
            var definition = FixtureGroupDefinition.Instance;
            var none = FixtureGroup.CreateDefault();
            Assert.Equal("", none.Value);
            Assert.False(none.IsValid());

            definition.AddEntry("Wash");
            definition.AddEntry("Beam");
            // The second "Wash" leaves the list at two entries.
            definition.AddEntry("Wash");

            Assert.Equal(new[] { "Wash", "Beam" }, definition.Entries);
            Assert.True(new FixtureGroup("Beam").IsValid());
            Assert.Equal(new FixtureGroup("Beam"), new FixtureGroup("Beam"));

            definition.RemoveEntry("Beam");
            Assert.False(new FixtureGroup("Beam").IsValid());
        }
    }
}
