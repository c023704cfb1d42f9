/*
 * Defines a VL dynamic enum of fixture groups, where FixtureGroup values take their entries from
 * the FixtureGroupDefinition singleton.
 */
using System;
using VL.Lib.Collections;

namespace DorneVex
{
    public class FixtureGroupDefinition : ManualDynamicEnumDefinitionBase<FixtureGroupDefinition>
    {
        /// <summary>
        /// Hides the inherited Instance with a property typed as this definition, read from the
        /// generic base singleton.
        /// </summary>
        public new static FixtureGroupDefinition Instance => DynamicEnumDefinitionBase<FixtureGroupDefinition>.Instance;
        /// <summary>
        /// Returning false turns off alphabetical sorting of the entries.
        /// </summary>
        protected override bool AutoSortAlphabetically { get { return false; } }
    }

    [Serializable]
    public class FixtureGroup : DynamicEnumBase<FixtureGroup, FixtureGroupDefinition>
    {
        public FixtureGroup(string value) : base(value)
        {
        }

        public static FixtureGroup CreateDefault()
        {
            return DynamicEnumBase<FixtureGroup, FixtureGroupDefinition>.CreateDefaultBase("");
        }
    }
}
